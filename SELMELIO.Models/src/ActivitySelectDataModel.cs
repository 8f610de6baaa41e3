namespace SELMELIO.Models
{
    /// <summary>
    /// 选题活动数据模型
    /// </summary>
    public class ActivitySelectDataModel
    {
        /// <summary>
        /// 点击选题时传的 res_id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("res_id")]
        public string Resid { get; set; }
        /// <summary>
        /// 选题名称
        /// </summary>
        [Newtonsoft.Json.JsonProperty("res_name")]
        public string ResName { get; set; }
        /// <summary>
        /// 选题创建者名称
        /// </summary>
        [Newtonsoft.Json.JsonProperty("s_creator")]
        public string CreatorName { get; set; }
        /// <summary>
        /// 选题创建时间
        /// </summary>
        [Newtonsoft.Json.JsonProperty("s_create_time")]
        public string CreatorTime { get; set; }
    }
}
