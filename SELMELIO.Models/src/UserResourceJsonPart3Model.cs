/*
 * Holds a reduced resource record with an id, a modify time, the "ori_tree_pos", "ori_tree_code"
 * and "ori_tree_name" tree fields, and keywords. It covers every field of
 * UserResourceJsonPartModel under the same keys and adds code, name and keywords. All fields
 * default to "", so a payload that omits a key leaves an empty string.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// Model class.
    /// </summary>
    public class UserResourceJsonPart3Model
    {
        #region Fields
        private string id = string.Empty;

        private string modifyTime = string.Empty;

        private string oriTreePos = string.Empty;

        private string oriTreeCode = string.Empty;

        private string oriTreeName = string.Empty;

        private string keywords = string.Empty;
        #endregion

        #region Properties
        [JsonProperty("id")]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        [JsonProperty("s_modify_time")]
        public string ModifyTime
        {
            get { return modifyTime; }
            set { modifyTime = value; }
        }

        [JsonProperty("ori_tree_pos")]
        public string OriTreePos
        {
            get { return oriTreePos; }
            set { oriTreePos = value; }
        }

        /// <summary>
        /// Same "ori_tree_code" key that BothSideUserResourceJsonModel reads as ChapterID.
        /// </summary>
        [JsonProperty("ori_tree_code")]
        public string OriTreeCode
        {
            get { return oriTreeCode; }
            set { oriTreeCode = value; }
        }

        [JsonProperty("ori_tree_name")]
        public string OriTreeName
        {
            get { return oriTreeName; }
            set { oriTreeName = value; }
        }

        //【课件】关键词。用于课件对知识点目录的候补
        [JsonProperty("keywords")]
        public string Keywords
        {
            // Holds whatever string arrives under "keywords", with no splitting or parsing here.
            get { return keywords; }
            set { keywords = value; }
        }
        #endregion
    }
}
