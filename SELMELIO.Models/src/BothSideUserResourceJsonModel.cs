/*
 * Maps one JSON payload through Json.NET attributes, pairing a list of UserResourceModel items
 * under "resultList" with a page total and id/name strings for both the "tbid"/"tbname" keys and a
 * chapter stored under the "ori_tree_code"/"ori_tree_name" keys. Every string field starts as an
 * empty string, so a payload that omits one of those keys leaves "" rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 双边资源数据
    /// </summary>
    public class BothSideUserResourceJsonModel
    {
        #region Fields
        // 用户资源集合
        private List<UserResourceModel> userResourcesList;

        // 总分页数
        private string totalPage = string.Empty;

        // 双边ID
        private string tbID = string.Empty;

        // 双边名称
        private string tbName = string.Empty;

        // 章节ID
        private string chapterID = string.Empty;

        // 章节名称
        private string chapterName = string.Empty;
        #endregion

        #region Properties
        /// <summary>
        /// 用户资源集合
        /// </summary>
        [JsonProperty("resultList")]
        public List<UserResourceModel> UserResourcesList
        {
            // Unlike the string fields, the list has no initializer and stays null until a value
            // is assigned or deserialized.
            get { return userResourcesList; }
            set { userResourcesList = value; }
        }

        /// <summary>
        /// 总分页数
        /// </summary>
        [JsonProperty("totalPage")]
        public string TotalPage
        {
            // Kept as a string here, while UserResourceJsonModel reads its page total as an int;
            // no numeric parsing happens in this class.
            get { return totalPage; }
            set { totalPage = value; }
        }

        /// <summary>
        /// 双边ID
        /// </summary>
        [JsonProperty("tbid")]
        public string TbID
        {
            get { return tbID; }
            set { tbID = value; }
        }

        /// <summary>
        /// 双边名称
        /// </summary>
        [JsonProperty("tbname")]
        public string TbName
        {
            get { return tbName; }
            set { tbName = value; }
        }

        /// <summary>
        /// 章节ID
        /// </summary>
        [JsonProperty("ori_tree_code")]
        public string ChapterID
        {
            // Reads the same "ori_tree_code" key that UserResourceJsonPart3Model exposes as
            // OriTreeCode.
            get { return chapterID; }
            set { chapterID = value; }
        }

        /// <summary>
        /// 章节名称
        /// </summary>
        [JsonProperty("ori_tree_name")]
        public string ChapterName
        {
            get { return chapterName; }
            set { chapterName = value; }
        }
        #endregion
    }
}
