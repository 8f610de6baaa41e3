/*
 * Holds the id, modify time and "ex3" fields of UpdateCommentCardUserResourceModel under the same
 * JSON keys, without any of its file fields. Each string defaults to "", so omitted values
 * serialize as empty strings.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// Model class.
    /// </summary>
    public class UpdateStateCommentCardUserResourceModel
    {
        #region Fields
        private string id = string.Empty;

        private string modifyTime = string.Empty;

        private string ex3 = string.Empty;
        #endregion

        #region Properties
        [JsonProperty("id")]
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Plain string; no date format is checked.
        /// </summary>
        [JsonProperty("s_modify_time")]
        public string ModifyTime
        {
            get { return modifyTime; }
            set { modifyTime = value; }
        }

        [JsonProperty("ex3")]
        public string Ex3
        {
            get { return ex3; }
            set { ex3 = value; }
        }
        #endregion
    }
}
