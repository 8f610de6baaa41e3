/*
 * Adapts the textbook transfer model for downloaded books handled locally. The ID and Name
 * overrides only change their JSON keys to "ctree_id" and "ctree_name", while the base class keeps
 * the values.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 已下载教材本地操作所用model
    /// </summary>
    public class DownloadedBookModel : TransferTextbookModel
    {
        /// <summary>
        /// 目录id
        /// </summary>
        [JsonProperty("ctree_id")]
        public override string ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }
        /// <summary>
        /// 目录名称
        /// </summary>
        [JsonProperty("ctree_name")]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
    }
}
