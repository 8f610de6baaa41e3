/*
 * Holds the fields sent when committing a course resource, and Json.NET maps each property to a
 * JSON key. The getters and setters only read and write their private backing fields.
 */
namespace SELMELIO.Models
{
    /// <summary>
    /// 课程资源提交model
    /// </summary>
    public class CourseResCommitModel
    {
        private  string mId;
        private string mResLyId;
        private string mRemarks;
        private string mResLxType;

        /// <summary>
        /// 资源ID
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id
        {
            get { return mId; }
            set { mId = value; }
        }

        /// <summary>
        /// 资源来源ID
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type")]
        public string ResLyId
        {
            // The resource source ID is written under the JSON key "type", not under a key named
            // after the property, so the receiving side sees it as "type".
            get { return mResLyId; }
            set { mResLyId = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Newtonsoft.Json.JsonProperty("remarks")]
        public string Remarks
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }
        /// <summary>
        /// 资类型
        /// </summary>
        [Newtonsoft.Json.JsonProperty("res_lx_type")]
        public string ResLxType
        {
            get { return mResLxType; }
            set { mResLxType = value; }
        }

        /// <summary>
        /// FromType is an auto-property, so it has no named backing field, and it maps to
        /// "fromType" with the same camelCase spelling.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fromType")]
        public string FromType { get; set; }
    }
}
