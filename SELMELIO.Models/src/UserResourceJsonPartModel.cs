/*
 * Holds the smallest reduced resource record, with only an id, a modify time and a tree path under
 * "ori_tree_pos". Every field defaults to "", and UserResourceJsonPart3Model has all three fields
 * under the same JSON keys.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// Model class.
    /// </summary>
    public class UserResourceJsonPartModel
    {
        #region Fields
        private string id = string.Empty;

        private string modifyTime = string.Empty;

        private string oriTreePos = string.Empty;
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

        //【教学单元】目录路径
        [JsonProperty("ori_tree_pos")]
        public string OriTreePos
        {
            // Kept as one string; no splitting into path segments happens here.
            get { return oriTreePos; }
            set { oriTreePos = value; }
        }
        #endregion
    }
}
