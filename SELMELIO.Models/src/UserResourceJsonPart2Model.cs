/*
 * Holds a reduced resource record with only an id, a modify time and a title under their JSON
 * keys. Each field defaults to "", so missing keys serialize or remain as empty strings.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// Model class.
    /// </summary>
    public class UserResourceJsonPart2Model
    {
        #region Fields
        private string id = string.Empty;

        private string modifyTime = string.Empty;

        private string title = string.Empty;
        #endregion

        #region Properties
        [JsonProperty("id")]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Uses the same "s_modify_time" key as the other partial and update models.
        /// </summary>
        [JsonProperty("s_modify_time")]
        public string ModifyTime
        {
            get { return modifyTime; }
            set { modifyTime = value; }
        }

        [JsonProperty("title")]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        #endregion
    }
}
