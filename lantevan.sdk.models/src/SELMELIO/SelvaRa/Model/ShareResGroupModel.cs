/*
 * Holds one group entry read from a share-range reply. The g_id, name and r_to_g_id keys come from
 * one reply shape and the id key from another, so the fields of the shape not returned stay null.
 */
using Newtonsoft.Json;
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 共享资源分组Model,根据rangeType 读取返回的json. pageModel轻应用的需求
    /// </summary>
    public class ShareResGroupModel : BaseModel
    {
        // rangeType 为2：所有好友；3：好友分组
        // 后面2个属性名物理模型没变.

        #region "rangeType =2 返回的属性"
        [JsonProperty("g_id")]
        public string GroupID { set; get; }
        [JsonProperty("name")]
        public string Name { set; get; }
        [JsonProperty("r_to_g_id")]
        public string IsGroupChecked { set; get; }      
        #endregion

        #region "rangeType = 3 返回的属性"
        /// <summary>
        /// Read from the plain id key, while GroupID reads g_id.
        /// </summary>
        [JsonProperty("id")]
        public string GroupRaiseID { set; get; }       
        #endregion
        // 列表是否被选中
        // 去服务器请求的参数。仅保存在客户端，整个分组下所有项目是否被选中
        public bool IsChecked { get; set; }
    }
}
