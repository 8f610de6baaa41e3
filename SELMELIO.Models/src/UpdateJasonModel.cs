/*
 * Shape of the upgrade-package JSON reply: Newtonsoft fills Result from the _APP_RESULT_OPT_CODE
 * key and UpdateInfo from the updatepack object.
 */
namespace SELMELIO.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// 升级包json数据
    /// </summary>
    public class UpdateJasonModel
    {
        /// <summary>
        /// 解析结果
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public int Result
        {
            get;set;
        }

        /// <summary>
        /// 升级包信息
        /// </summary>
        [JsonProperty("updatepack")]
        public UpdateModel UpdateInfo 
        {
            get;set;
        }
    }
}
