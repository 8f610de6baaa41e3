/*
 * Describes one course record that is mapped two ways: the Table and Column attributes tie it to
 * the course_package table, while the JsonProperty names tie it to the JSON form. The two mappings
 * differ per property. The resource list travels in JSON as res_info, whereas the res_info column
 * is filled from the ResInfo string, which JSON ignores. PreviewCount, JxsjNum and SkzyNum carry
 * JSON names but no column, while IsSelected and NewAddCourse have neither. Clone builds a
 * separate course that holds its own resource collection.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using SELMELIO.Utilities;
using SELMELIO.Attributes;


namespace SELMELIO.Models
{
    /// <summary>
    /// 课程实体
    /// </summary>
    [Table("course_package")]
    public class CourseModel:BaseModel
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        [Column("id")]
        public string Id { get; set; }

        /// <summary>
        /// 课程标题
        /// </summary>
        [Column("title")]
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// 学段学科ID
        /// </summary>
        [JsonProperty(PropertyName = "tb_id")]
        [Column("tb_id")]
        public string Tbid { get; set; }


        /// <summary>
        /// 学段学科
        /// </summary>
        [Column("tb_name")]
        [JsonProperty(PropertyName = "tb_name")]
        public string TbName { get; set; }

        /// <summary>
        /// 知识点ID
        /// </summary>
        [JsonProperty(PropertyName = "ori_tree_code")]
        [Column("ori_tree_code")]
        public string ChapterId { get; set; }


        /// <summary>
        /// 知识点
        /// </summary>
        [Column("ori_tree_name")]
        [JsonProperty(PropertyName = "ori_tree_name")]
        public string ChapterName { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [JsonProperty(PropertyName = "s_state")]
        [Column("s_state")]
        public int State { get; set; }

        /// <summary>
        /// 课程类型
        /// </summary>
        [DefaultAttribute(0)]
        [JsonProperty(PropertyName = "course_type")]
        [Column("course_type")]
        public int CourseType { get; set; }

        /// <summary>
        /// 行政区划
        /// </summary>
        [Column("range_type")]
        [Default("0")]
        [JsonProperty(PropertyName = "range_type")]
        public string RangeType { get; set; }

        /// <summary>
        /// 课程来源，没有的课程默认是0
        /// </summary>
        [Default("0")]
        [Column("course_source")]
        [JsonProperty(PropertyName = "course_source")]
        public int CourseSource { get; set; }

        /// <summary>
        /// 学校ID
        /// </summary>
        [JsonProperty(PropertyName = "sch_id")]
        [Column("sch_id")]
        public string SchoolId { get; set; }

        /// <summary>
        /// 学校名称
        /// </summary>
        [Column("sch_name")]
        [JsonProperty(PropertyName = "sch_name")]
        public string ShoolName { get; set; }

        /// <summary>
        /// 分布式AIOServer的分组
        /// </summary>

        [JsonProperty(PropertyName = "group_ids")]
        [Column("group_ids")]
        public string GroupIds { get; set; }

        /// <summary>
        /// 引用数
        /// </summary>
        [JsonProperty(PropertyName = "quote_numb")]
        [Column("quote_numb")]
        public int QuoteCount { get; set; }

        /// <summary>
        /// 预览资源数
        /// </summary>
        [JsonProperty(PropertyName = "view_numb")]
        public int PreviewCount { get; set; }

        /// <summary>
        /// 资源数量
        /// </summary>
        [JsonProperty(PropertyName = "res_count")]
        [Column("res_count")]
        public int ResCount { get; set; }

        /// <summary>
        /// 资源信息
        /// </summary>
        [JsonProperty(PropertyName = "res_info")]
        public ObservableCollection<CourseResModel> ResLst { get; set; }

        /// <summary>
        /// 资源信息 序列化字符串 仅仅传给服务端使用
        /// </summary>
        [JsonIgnore]
        [Column("res_info")]
        public string ResInfo { get; set; }

        /// <summary>
        /// 创建者ID
        /// </summary>
        [JsonProperty(PropertyName = "s_creator")]
        [Column("s_creator")]
        public string Creator { get; set; }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        [Column("s_creator_name")]
        [JsonProperty(PropertyName = "s_creator_name")]
        public string CreatorName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Column("s_create_time")]
        [JsonProperty(PropertyName = "s_create_time")]
        public string CreateTime { get; set; }

        /// <summary>
        /// 修改者ID
        /// </summary>
        [Column("s_modifier")]
        [JsonProperty(PropertyName = "s_modifier")]
        public string Modifier { get; set; }

        /// <summary>
        /// 修改者姓名
        /// </summary>
        [Column("s_modifier_name")]
        [JsonProperty(PropertyName = "s_modifier_name")]
        public string ModifierName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [JsonProperty(PropertyName = "s_modify_time")]
        [Column("s_modify_time")]
        public string ModifyTime { get; set; }

        /// <summary>
        /// 教学设计数
        /// </summary>
        [JsonProperty(PropertyName = "jxsjNum")]
        public int JxsjNum { get; set; }

        /// <summary>
        /// 授课资源数
        /// </summary>
        [JsonProperty(PropertyName = "skzyNum")]
        public int SkzyNum { get; set; }

        /// <summary>
        /// 提取教材章节信息
        /// </summary>
        public string BookChapterInfo { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get; set; }

        /// <summary>
        /// 是否新增的课程 给服务器传值，让服务器知道是修改或者新增
        /// </summary>
        [JsonIgnore]
        public bool NewAddCourse { get; set; }

        /// <summary>
        /// 是否启用拼音字体
        /// </summary>
        public bool IsUsePinyinFont { get; set; }

        /// <summary>
        /// 资源类型列表
        /// </summary>
        public ObservableCollection<MetaModel> ResLxLst { get; set; }

        /// <summary>
        /// 选择的资源类型
        /// </summary>
        public MetaModel SelectResLx { get; set; }

        /// <summary>
        /// 克隆一个新的课程
        /// </summary>
        /// <returns></returns>
        public CourseModel Clone()
        {
            // Properties are assigned one by one rather than by a memberwise copy, so a property
            // added to this class is not carried into clones unless it is also assigned here.
            CourseModel course = new CourseModel();

            course.ChapterId = this.ChapterId;
            course.ChapterName = this.ChapterName;
            course.CourseType = this.CourseType;
            course.CreateTime = this.CreateTime;
            course.Creator = this.Creator;
            course.CreatorName = this.CreatorName;
            course.CreateTime = this.CreateTime;
            course.GroupIds = this.GroupIds;
            // The clone keeps the same Id as the source, so both still refer to the same course
            // record.
            course.Id = this.Id;
            // Selection state is copied as well, so a clone of a selected course starts out
            // selected.
            course.IsSelected = this.IsSelected;
            course.Modifier = this.Modifier;
            course.ModifierName = this.ModifierName;
            course.ModifyTime = this.ModifyTime;
            // PreviewCount has no column mapping, but it is still copied, so the JSON-only count
            // survives cloning.
            course.PreviewCount = this.PreviewCount;
            course.QuoteCount = this.QuoteCount;
            course.ResCount = this.ResCount;

            // A null ResLst stays null in the clone rather than becoming an empty collection. An
            // empty ResLst gives the clone a new empty collection. For example, a source with
            // three resources gives a clone whose own collection holds three entries.
            if (this.ResLst != null)
            {
                // A new collection is created instead of sharing the source's instance, so adding
                // or removing entries on the clone leaves the source's list untouched.
                course.ResLst = new ObservableCollection<CourseResModel>();
                foreach (CourseResModel item in this.ResLst)
                {
                    // Each entry comes from calling that item's Clone, not from adding the source
                    // item itself, so how separate the entries are depends on
                    // CourseResModel.Clone.
                    course.ResLst.Add(item.Clone());
                }
            }

            course.SchoolId = this.SchoolId;
            course.ShoolName = this.ShoolName;
            course.State = this.State;
            course.Tbid = this.Tbid;
            course.TbName = this.TbName;
            course.Title = this.Title;
            course.RangeType = this.RangeType;
            // RangeType and CourseSource are copied as they stand, including a value of 0 or a
            // null string, with nothing substituted.
            course.CourseSource = this.CourseSource;

            // BookChapterInfo and IsUsePinyinFont have no column mapping but are still copied.
            // ResInfo, the serialized resource string behind the res_info column, is not copied,
            // so a clone's ResInfo is null until it is set again.
            course.BookChapterInfo = this.BookChapterInfo;

            course.IsUsePinyinFont = this.IsUsePinyinFont;

            // The returned clone keeps defaults for everything left unassigned: NewAddCourse is
            // false, JxsjNum and SkzyNum are 0, and ResInfo, ResLxLst and SelectResLx are null.
            return course;
        }
    }
}
