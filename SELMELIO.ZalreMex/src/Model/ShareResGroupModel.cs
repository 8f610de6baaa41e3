/*
 * Holds one group entry read from JSON via Newtonsoft key names, and raises change notifications
 * through BaseModel's OnPropertyChanged so bound views refresh. Assigning IsGroupChecked also sets
 * IsChecked, so a group with a stored selection arrives already ticked.
 */
using SELMELIO.Models;
using Newtonsoft.Json;
using System;

namespace SELMELIO.ZalreMex.Model
{
    public class ShareResGroupModel : BaseModel
    {
        private string groupID;
        private string name;
        private string isGroupChecked;
        private bool isChecked;
        private string groupRaiseID;

        /// <summary>
        /// 组长选择的资源ID
        /// </summary>
        [JsonProperty("g_id")]
        public string GroupID
        {
            get { return groupID; }
            set { groupID = value; OnPropertyChanged(() => GroupID); }
        }

        /// <summary>
        /// 组名
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged(() => Name); }
        }

        /// <summary>
        /// 已选择的共享资源ID
        /// </summary>
        [JsonProperty("r_to_g_id")]
        public string IsGroupChecked
        {
            get { return isGroupChecked; }
            set
            {
                isGroupChecked = value;
                OnPropertyChanged(() => IsGroupChecked);

                // Null or empty means unchecked and any other string means checked; for example,
                // "r_to_g_id": "" leaves the row unticked. The link runs one way only, because
                // setting IsChecked directly never changes IsGroupChecked.
                if (String.IsNullOrEmpty(IsGroupChecked))
                    IsChecked = false;
                else
                    IsChecked = true;
            }
        }

        /// <summary>
        /// CheckBox选择得到的共享资源ID
        /// </summary>
        [JsonProperty("id")]
        public string GroupRaiseID
        {
            get { return groupRaiseID; }
            // Unlike the other setters here, this one raises no change notification, so a view
            // bound to GroupRaiseID won't update if it changes after binding.
            set { groupRaiseID = value; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged(() => IsChecked); }
        }
    }

}
