using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using lantevan.sdk.models;
using System.Collections.ObjectModel;

namespace lantevan.sdk.models.LessonData
{
    /// <summary>
    /// 课件的主体数据
    /// [Removed] v1.1.0.1 @2015/6/19 14:17:47 [For] 统一 Course 和 Card 的数据结构，使资源管理模块可以统一处理 Courseware 和 Card 数据
    /// </summary>
    public class CoursewareMainData : BasicCourseInfo
    {
        /// <summary>
        /// 课件所在封面Id
        /// </summary>
        public string TextbookId { get; set; }

        /// <summary>
        /// 课件所在的章Id
        /// </summary>
        public string ChapterId { get; set; }        

        /// <summary>
        /// Setter raises CourseWareResources change only when a different collection instance is
        /// assigned; adding or removing groups inside the same collection does not raise it here.
        /// </summary>
        private ObservableCollection<CoursewarePageGroup> mCourseWareResources = new ObservableCollection<CoursewarePageGroup>();
        /// <summary>
        /// 课件的页面集合
        /// </summary>
        public ObservableCollection<CoursewarePageGroup> CourseWareResources { get { return mCourseWareResources; } set { if (value == mCourseWareResources) return; mCourseWareResources = value; RaisePropertyChanged("CourseWareResources"); } } 

        #region Json Ignore

        /// <summary>
        /// 获取所有页面对象
        /// [For] Statement View 统计展示课件，对每一页显示其提交状态。
        /// </summary>
        [JsonIgnore]
        public IEnumerable<CoursewarePageData> Pages
        {
            get
            {
                // Flattens every group's Pages in group order. Throws if CourseWareResources is
                // null or any group's Pages is null; an empty collection yields no pages.
                return CourseWareResources.Select(p => p.Pages).SelectMany(p => p);
            }
        }

        /// <summary>
        /// 共有多少页
        /// </summary>
        [JsonIgnore]
        public int Count { get { return CourseWareResources.Select(p => p.Pages.Count).Sum(); } }

        /// <summary>
        /// 拥有多少卡片
        /// </summary>
        [JsonIgnore]
        public int CardCount { get { return CourseWareResources.Select(p => p.CardPages.Count()).Sum(); } }

        /// <summary>
        /// 拥有多少嵌入资源
        /// </summary>
        [JsonIgnore]
        public int EmbedResCount { get { return CourseWareResources.Select(p => p.EmbedPages.Count()).Sum(); } }

        /// <summary>
        /// 生成自己的副本对象
        /// [修改内页后可利用 DeepClone() 新建一个副本进行课件保存，从而达到更换课件 Guid (修改页共享问题) 的目的]
        /// [Created] v1.1.0.1 @2015/4/22 17:03:13
        /// </summary>
        /// <returns>一个副本对象，需要最后一步手动使用 CourseFileIO 到课件最终路径</returns>
        public CoursewareMainData DeepClone()
        {
            // Same result as NewOne(): the page groups are rebuilt through a JSON round trip, so
            // the copy shares no group or page objects with this instance.
            return NewOne();
        }
        
        /// <summary>
        /// 创建一个新的自己
        /// [该方法不会对内页中的PageId，ModifyTime字段进行自动变更 CreateTime 字段也不会变化
        /// 使用完后可以保存课件到不同的目录中以达到更换 Guid 的目的]
        /// [Added] v1.1.0.1 [On] 2015 05 12
        /// </summary>
        /// <returns></returns>
        public CoursewareMainData NewOne()
        {
            // UserId is not copied, and neither are the audit counters, since they are JsonIgnore
            // and start at zero. Group and page members marked JsonIgnore, such as IsSelected, are
            // also lost in the JSON round trip.
            return new CoursewareMainData
            {
                CreateTime = this.CreateTime,
                ModifyTime = this.ModifyTime,
                Title = this.Title,
                Id = this.Id,
                TextbookId = this.TextbookId,
                ChapterId = this.ChapterId,
                CourseWareResources = JsonConvert.DeserializeObject<ObservableCollection<CoursewarePageGroup>>(JsonConvert.SerializeObject(this.CourseWareResources))
            };
        }        

        /// <summary>
        /// The four audit counters are never derived from Pages here; callers set them, and each
        /// raises a change only when its value actually differs.
        /// </summary>
        private int auditedCount;
        /// <summary>
        /// [Added] v0.9.7 [On] 2015 03 07
        /// 已审核数量
        /// </summary>
        [JsonIgnore]
        public int AuditedCount { get { return auditedCount; } set { if (value == auditedCount) return; auditedCount = value; RaisePropertyChanged("AuditedCount"); } }

        private int unAuditCount;
        /// <summary>
        /// [Added] v0.9.7 [On] 2015 03 07
        /// 未审核数量
        /// </summary>
        [JsonIgnore]
        public int UnAuditCount { get { return unAuditCount; } set { if (value == unAuditCount) return; unAuditCount = value; RaisePropertyChanged("UnAuditCount"); } }

        /// <summary>
        /// TotalCount is set separately from Count, which recomputes the page total from the groups
        /// on every read.
        /// </summary>
        private int totalCount;
        /// <summary>
        /// [Added] v0.9.7 [On] 2015 03 07
        /// 总页数
        /// </summary>
        [JsonIgnore]
        public int TotalCount { get { return totalCount; } set { if (value == totalCount) return; totalCount = value; RaisePropertyChanged("TotalCount"); } }

        private int noPassCount;
        /// <summary>
        /// [Added] v0.9.7 [On] 2015 03 07
        /// 不通过数量
        /// </summary>
        [JsonIgnore]
        public int NoPassCount { get { return noPassCount; } set { if (value == noPassCount) return; noPassCount = value; RaisePropertyChanged("NoPassCount"); } }

        #endregion
    }
}
