/*
 * Describes a device record marked for the "devices" table and exchanged as JSON. Each of these
 * values is kept in a public m-prefixed field and exposed through a property that carries its
 * column name, JSON key and length limits. The properties only return and assign those fields, so
 * writing either the field or the property changes the same value. The object-store settings at
 * the end carry none of these attributes. DeviceModelList gathers devices into an observable list.
 */
using SELMELIO.Attributes;
using SELMELIO.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
    [Table("devices")]
    public class DeviceModel : BaseModel
    {
        public string mId;
        public string mName;
        public string mHost;
        public int mPort;
        public string mRootUrl;
        public string mPwd;
        public int mState;
        public int mType;
        public int mServiceType;
        public string mUser;
        public DeviceFlags mDevFlag;

        /// <summary>
        /// JsonProperty fixes the JSON key to "id", so renaming this C# property does not change
        /// the serialized output.
        /// </summary>
        [JsonProperty("id")]
        [MaxLength(32)]
        [NotNull]
        [Column("id")]
        public string Id { get { return mId; } set { mId = value; } }

        [MaxLength(200)]
        [NotNull]
        [JsonProperty("name")]
        [Column("name")]
        public string Name { get { return mName; } set { mName = value; } }


        [NotNull]
        [Column("host")]
        [MaxLength(50)]
        [JsonProperty("host")]
        public string Host { get { return mHost; } set { mHost = value; } }

        [JsonProperty("port")]
        [Column("port")]
        public int Port { get { return mPort; } set { mPort = value; } }  

        [Column("root_url")]
        [JsonProperty ("root_url")]
        [MaxLength(128)]
        public string RootUrl { get { return mRootUrl; } set { mRootUrl = value; } }

        [Column("user")]
        [JsonProperty("user")]
        [MaxLength(50)]
        public string User { get { return mUser; } set { mUser = value; } }

        [Column("pwd")]
        [JsonProperty("pwd")]
        [MaxLength(50)]
        public string Pwd { get { return mPwd; } set { mPwd = value; } }

        [Column("s_state")]
        [JsonProperty("s_state")]
        public int State { get { return mState; } set { mState = value; } }

        //设备类型
        [Column("s_type")]
        [JsonProperty("s_type")]
        [NotNull]
        public int Type { get { return mType; } set { mType = value; } }

        //服务类型
        [Column("service_type")]
        [JsonProperty("service_type")]
        [NotNull]
        public int ServiceType { get { return mServiceType; } set { mServiceType = value; } }

        [JsonProperty("device_flag")]
        [NotNull]
        [Column("device_flag")]
        public DeviceFlags DevFlag { get { return mDevFlag; } set { mDevFlag = value; } }

        /// <summary>
        /// Unlike the members above, these five auto-properties have no Column or JsonProperty
        /// attribute, so Json.NET writes them under their C# names.
        /// </summary>
        public string EndPoint { get; set; }

        public string AccessKeyId { get; set; }

        public string AccessKeySecret { get; set; }

        public string Bucket { get; set; }

        public string BucketAcl { get; set; }

    }

    /// <summary>
    /// ObservableCollection raises CollectionChanged on add, remove and clear, which lets bound
    /// views follow the device list.
    /// </summary>
    public class DeviceModelList : ObservableCollection<DeviceModel>
    {

    }
}
