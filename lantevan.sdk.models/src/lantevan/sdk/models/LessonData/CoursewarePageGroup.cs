/*
 * Holds a named group of courseware pages with a generated hex id. Changes to the name and the
 * expanded state raise change notifications. CardPages and EmbedPages split Pages by
 * PreviewResourceType into complementary sets, and CoursewareMainData sums them per group.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace lantevan.sdk.models.LessonData
{
    /// <summary>
    /// 课件页的组
    /// [Added] v1.1.0.1;   On 2015-6-19 15:21:57;  [For] 将课件页数据做成组的形式，而不是单独某个页
    /// </summary>
    public class CoursewarePageGroup : NotificationObject
    {
        /// <summary>
        /// 组ID
        /// </summary>
        public string Id { get; set; } = System.Guid.NewGuid().ToString("n");

        /// <summary>
        /// The setter returns early on an equal value, so assigning the same name raises no
        /// PropertyChanged.
        /// </summary>
        private string _groupName;
        /// <summary>
        /// 组名称
        /// </summary>
        public string GroupName { get { return _groupName; } set { if (value == _groupName) return; _groupName = value; RaisePropertyChanged("GroupName"); } }

        /// <summary>
        /// 页数据
        /// </summary>
        public ObservableCollection<CoursewarePageData> Pages { get; set; } = new ObservableCollection<CoursewarePageData>();

        #region Json Ignore

        private bool _isSelected;
        /// <summary>
        /// 用于界面交互，组合展开 或者 折叠 的状态
        /// </summary>
        [JsonIgnore]
        public bool IsSelected { get { return _isSelected; }  set { if (value == _isSelected) return; _isSelected = value; RaisePropertyChanged("IsSelected"); } }

        /// <summary>
        /// 卡片页数据集合
        /// </summary>
        [JsonIgnore]
        public IEnumerable<CoursewarePageData> CardPages
        {
            get
            {
                // The Where is lazy and re-runs on every enumeration, so it always reflects the
                // current Pages contents; it yields null, not an empty sequence, when Pages is
                // null.
                return Pages == null ? null : Pages.Where(p => p.PreviewResourceType == PreviewResource.Card);
            }
        }

        /// <summary>
        /// 嵌入资源集合
        /// </summary>
        [JsonIgnore]
        public IEnumerable<CoursewarePageData> EmbedPages
        {
            get
            {
                // This is the exact complement of CardPages: a group of 5 pages with 2 cards gives
                // 3 embedded pages here.
                return Pages == null ? null : Pages.Where(p => p.PreviewResourceType != PreviewResource.Card);
            }
        } 
        
        #endregion        
    }
}
