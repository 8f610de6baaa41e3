using Newtonsoft.Json;
using SELMELIO.Models;

namespace lantevan.Brivenex.Models
{
    /// <summary>
    /// 课件共享到的群组: a group of the platform (id and name as GroupInfoModel sends them) with the
    /// way the courseware is shared with it.
    /// </summary>
    public class SharedGroupInfoModel : GroupInfoModel
    {
        private bool _isChecked;

        public SharedGroupInfoModel()
        {
        }

        public SharedGroupInfoModel(GroupInfoModel group)
        {
            GroupID = group.GroupID;
            GroupName = group.GroupName;
            IsEmpty = group.IsEmpty;
        }

        /// <summary>
        /// 共享方式
        /// </summary>
        [JsonProperty("shareGourp")]
        public ShareGourpType ShareGourp { get; set; }

        /// <summary>
        /// 选中
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged(() => IsChecked);
            }
        }

        /// <summary>
        /// 可编辑
        /// </summary>
        [JsonIgnore]
        public bool IsEditAvailable { get; set; } = true;
    }
}
