/*
 * Carries the data for updating one resource record's file, which is its id, path, size, MD5 and
 * modify time, plus "ex3", each mapped to a snake_case JSON key. Strings default to "" and the
 * size defaults to 0, so serializing an instance with nothing set writes those values rather than
 * nulls.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// Model class.
    /// </summary>
    public class UpdateCommentCardUserResourceModel
    {
        #region Fields
        private string id = string.Empty;

        private string filePath = string.Empty;

        /// <summary>
        /// A long, so sizes beyond the 32-bit int range still fit in "file_size".
        /// </summary>
        private long fileSize = 0L;

        /// <summary>
        /// No hashing happens here; the field holds whatever string the caller assigns.
        /// </summary>
        private string fileMd5 = string.Empty;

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

        [JsonProperty("file_path")]
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        [JsonProperty("file_size")]
        public long FileSize
        {
            get { return fileSize; }
            set { fileSize = value; }
        }

        [JsonProperty("file_md5")]
        public string FileMd5
        {
            get { return fileMd5; }
            set { fileMd5 = value; }
        }

        /// <summary>
        /// Stored as a plain string with no date parsing or format check.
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
