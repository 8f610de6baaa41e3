/*
 * Follows the same pattern as ShareResGroupModel but reads the selection from "t_to_g_id" and has
 * no separate "id" field. Its properties notify through BaseModel, and IsChecked is derived
 * whenever IsGroupChecked is assigned.
 */
using SELMELIO.Models;
using Newtonsoft.Json;
using System;

namespace SELMELIO.ZalreMex.Model
{
    public class ShareTbGroupModel : BaseModel
    {
        private string id;
        private string name;
        private string isGroupChecked;
        private bool isChecked;

        /// <summary>
        /// 组长选择的资源ID
        /// </summary>
        [JsonProperty("g_id")]
        public string Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged(() => Id); }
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
        [JsonProperty("t_to_g_id")]
        public string IsGroupChecked
        {
            get { return isGroupChecked; }
            set
            {
                isGroupChecked = value;
                OnPropertyChanged(() => IsGroupChecked);

                // A non-empty "t_to_g_id" ticks the entry and null or empty unticks it.
                // IsChecked's notification fires after IsGroupChecked's own notification.
                if (String.IsNullOrEmpty(IsGroupChecked))
                    IsChecked = false;
                else
                    IsChecked = true;
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged(() => IsChecked); }
        }
    }
}
