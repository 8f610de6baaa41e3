/*
 * Holds one resource record as Newtonsoft reads it from JSON, and an envelope that pairs that
 * record with a result code. Each property is bound to a snake_case key by its JsonProperty
 * attribute, so a property can be renamed without changing the JSON it reads, but the key strings
 * must match the payload exactly.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// Only Year (int) and FileSize (long) are numeric; every other field is a string, even where
    /// it holds a code or an ID. A non-numeric JSON value for either numeric key makes Newtonsoft
    /// fail deserialization. A missing key leaves the property at its default: null for strings and
    /// 0 for numbers.
    /// </summary>
    public class RJCloudResourceModel
    {
        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty("id")]
        public string Id {get;set;}

        /// <summary>
        /// TB_ID
        /// </summary>
        [JsonProperty("tb_id")]
        public string TbId { get; set; }

        /// <summary>
        /// 关键字
        /// </summary>
        [JsonProperty("keywords")]
        public string Keywords { get; set; }

        //摘要
        [JsonProperty("resume")]
        public string Resume { get; set; }


        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        //年份
        [JsonProperty("year")]
        public int Year { get; set; }


        //电子文件类型
        [JsonProperty("dzwjlx")]
        public string Dzwjlx { get; set; }


        //电子文件类型名称，以逗号间隔
        [JsonProperty("dzwjlx_name")]
        public string DzwjlxName { get; set; }


        //资源类型
        [JsonProperty("zylx")]
        public string Zylx { get; set; }

        //资源类型名称，以逗号间隔
        [JsonProperty("zylx_name")]
        public string ZylxName { get; set; }

        //用户类型
        [JsonProperty("yhlx")]
        public string Yhlx { get; set; }

        //媒体格式
        [JsonProperty("mtgslx")]
        public string Mtgslx { get; set; }

        //来源APP
        [JsonProperty("source_app")]
        public string SourceApp { get; set; }

        //原始的分类树编码ori_tree_code
        [JsonProperty("ori_tree_code")]
        public string OriTreeCode { get; set; }

        //原始的分类树名称ori_tree_name
        [JsonProperty("ori_tree_name")]
        public string OriTreeName { get; set; }

        //学习资源的编码（学段）
        [JsonProperty("s_edu_code")]
        public string SEduCode { get; set; }

        //文件路径
        [JsonProperty("file_path")]
        public string FilePath { get; set; }

        //文件格式
        [JsonProperty("file_format")]
        public string FileFormat { get; set; }

        //文件大小
        [JsonProperty("file_size")]
        public long FileSize { get; set; }

        //文件MD5
        [JsonProperty("file_md5")]
        public string FileMd5 { get; set; }

        //文件加密类型
        [JsonProperty("file_ecry_type")]
        public string EcryType { get; set; }

        //额外分享类型ID
        [JsonProperty("ex_zynrlx")]
        public string ExZynrlID { get; set; }

        //额外分享类型Name
        [JsonProperty("ex_zynrlx_name")]
        public string ExZynrlName { get; set; }

        //生产者
        [JsonProperty("producer")]
        public string Producer { get; set; }

    }
    /// <summary>
    /// Envelope for a single-resource response.
    /// </summary>
    public class RJCloudResourceJsonModel
    {

        /// <summary>
        /// Uses the same _APP_RESULT_OPT_CODE key as the other result wrappers, typed as a string
        /// here.
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Result
        {
            get;set;
        }

        /// <summary>
        /// ResInfo stays null when the payload has no res_info key or sets it to null.
        /// </summary>
        [JsonProperty("res_info")]
        public RJCloudResourceModel ResInfo { get; set; }
    }
}
