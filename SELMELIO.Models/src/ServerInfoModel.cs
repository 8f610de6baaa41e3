/*
 * Holds one tenant's server record, mapped to the serverinfo table and to JSON: tenant id, tenant
 * name, expiry time and a bool tenant-type flag, on top of the BaseModel members. IsSelected
 * records a selection made in the interface.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;
using System;

namespace SELMELIO.Models
{
    /// <summary>
    /// 服务器信息
    /// </summary>
    [Table("serverinfo")]
    public class ServerInfoModel : BaseModel
    {
        #region 私有变量

        /// <summary>
        /// 租户id(+)
        /// </summary>
        private string mTenantId;

        /// <summary>
        /// 租户name(+)
        /// </summary>
        private string mTenantName;
        
        /// <summary>
        /// 界面选择的服务器
        /// </summary>
        private bool mIsSelected;

        #endregion

        #region 属性

        /// <summary>
        /// 租户id(+)
        /// </summary>
        [JsonProperty("tenantId")]
        [Column("tenantId")]
        public string TenantId
        {
            // The getter and setter only pass the backing field through, with no validation or
            // trimming, so null or empty ids are stored exactly as given.
            get { return mTenantId; }
            set { mTenantId = value; }
        }

        /// <summary>
        /// 租户name(+)
        /// </summary>
        [Column("tenantName")]
        [JsonProperty("tenantName")]
        public string TenantName
        {
            get { return mTenantName; }
            set { mTenantName = value; }
        }

        /// <summary>
        /// 到期时间
        /// </summary>
        [Column("serverEndTime")]
        [JsonProperty("serverEndTime")]
        public DateTime ServerEndTime { get; set; }

        /// <summary>
        /// 测试/付费租户标记
        /// </summary>
        [Column("tenantType")]
        [JsonProperty("tenantType")]
        public bool TenantType { get; set; }

        /// <summary>
        /// 界面选择的服务器
        /// </summary>
        [JsonIgnore]
        public bool IsSelected
        {
            // JsonIgnore keeps this flag out of JSON in both directions, so the selection lives
            // only in this field.
            get { return mIsSelected; }
            set { mIsSelected = value; }
        }

        #endregion
    }
}
