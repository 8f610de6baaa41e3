/*
 * Describes one user both as a JSON payload and as a row of the "users" table. JsonProperty
 * attributes set the wire names, and Column, PrimaryKey, MaxLength, NotNull and Default attributes
 * set the storage mapping. Some properties carry only a JSON name, such as the device data, the
 * message and the nested authorization info. Others carry only a column, such as the flattened
 * authorization fields. UserModelList exposes users as an ObservableCollection, so adding or
 * removing users raises collection-change notifications.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SELMELIO.Attributes;
using SELMELIO.Utilities;

namespace SELMELIO.Models
{
	[Table("users")]
    public class UserModel : BaseModel
    {
        /// <summary>
        /// The primary key is required and at most 32 characters long.
        /// </summary>
        [JsonProperty(PropertyName = "user_id")]
        [Column("user_id")]
        [PrimaryKey]
        [MaxLength(32)]
        [NotNull]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "reg_name")]
        [Column("reg_name")]
        [MaxLength(50)]
        [NotNull]
        public string RegName { get; set; }

        [JsonProperty(PropertyName = "pwd")]
        [Column("pwd")]
        [MaxLength(50)]
        public string Pwd { get; set; }

        [JsonProperty(PropertyName = "name")]
        [Column("name")]
        [MaxLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// The JSON key "mobile" and the column "phone" differ, and the 11-character limit applies
        /// to the column.
        /// </summary>
        [JsonProperty(PropertyName = "mobile")]
        [Column("phone")]
        [MaxLength(11)]
        public string Phone { get; set; }

        [JsonProperty(PropertyName = "email")]
        [Column("email")]
        [MaxLength(50)]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "photo")]
        [Column("photo")]
        [MaxLength(200)]
        public string UserPhoto { get; set; }

        /// <summary>
        /// Both properties are Int32, so a key missing from the JSON leaves them at 0.
        /// </summary>
        [JsonProperty(PropertyName = "random_code")]
        [Column("random_code")]
        public Int32 RandomCode { get; set; }

        [JsonProperty(PropertyName = "s_state")]
        [Column("s_state")]
        public Int32 State { get; set; }

        [JsonProperty(PropertyName = "client")]
        [Column("client")]
        [MaxLength(50)]
        public string Client { get; set; }

        [JsonProperty(PropertyName = "platform")]
        [Column("platform")]
        [MaxLength(50)]
        public string Platform { get; set; }

        [JsonProperty(PropertyName = "nickname")]
        [Column("nickname")]
        [MaxLength(50)]
        public string Nickname { get; set; }

        [JsonProperty(PropertyName = "org_id")]
        [Column("org_id")]
        [MaxLength(32)]
        public string OrgId { get; set; }

        /// <summary>
        /// OrgIDs is a separate 200-character field from the single 32-character OrgId, and no
        /// relation between the two is enforced here.
        /// </summary>
        [JsonProperty(PropertyName = "org_ids")]
        [Column("org_ids")]
        [MaxLength(200)]
        public string OrgIDs { get; set; }

        [JsonProperty(PropertyName = "org_name")]
        [Column("org_name")]
        [MaxLength(50)]
        public string OrgName { get; set; }

        [JsonProperty(PropertyName = "s_status")]
        [Column("s_status")]
        [MaxLength(8)]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "deviceBean")]
        public DeviceModel DeviceBean { get; set; }

        [JsonProperty(PropertyName = "msg")]
        public string Msg { get; set; }

        /// <summary>
        /// Devices arrive as a list of lists, so each outer entry is itself a group of DeviceModel
        /// values.
        /// </summary>
        [JsonProperty(PropertyName = "list_dev")]
        public List<List<DeviceModel>> ListDevArr { get; set; }

        /// <summary>
        /// A02 is declared as the column default.
        /// </summary>
        [JsonProperty(PropertyName = "user_type")]
        [Column("user_type")]
        [Default("A02")]
        public string UserType { get; set; }

        [JsonProperty(PropertyName = "s_type")]
        public string UserAuthority { get; set; }

        /// <summary>
        /// 验证状态（如身份已变更，须重新登录）
        /// </summary>
        [JsonProperty(PropertyName = "is_verify")]
        [Column("is_verify")]
        public string IsVerify { get; set; }

        [JsonProperty(PropertyName = "userAuthorizationInfo")]
        public UserAuthorizeModel UserAuthorizeInfo { get; set; }

        /// <summary>
        /// This uses the same JSON keys as UserAuthorizeModel ("subjectIds", "periodId"), but here
        /// they are stored in the columns xkids and xdid.
        /// </summary>
        [JsonProperty(PropertyName = "subjectIds")]
        [Column("xkids")]
        public string XkIds { get; set; }

        [JsonProperty(PropertyName = "periodId")]
        [Column("xdid")]
        public string XDId { get; set; }

        /// <summary>
        /// AllPowerVersion and the following columns have no JsonProperty, so under Newtonsoft.Json
        /// defaults they are written under their own property names.
        /// </summary>
        [Column("allPowerVersion")]
        public int AllPowerVersion { get; set; }

        [Column("useapp")]
        public bool UseApp { get; set; }

        [Column("authorizexds")]
        public string AuthorizeXDs { get; set; }

        [Column("authorizexks")]
        public string AuthorizeXKs { get; set; }

        [Column("authorizePublishers")]
        public string AuthorizePublishers { get; set; }

        [Column("authorizeBooks")]
        public string AuthorizeBooks { get; set; }
		/// <summary>
		/// 租户ID
		/// </summary>
		[Column("tenantId")]
		[JsonProperty(PropertyName = "tenantId")]
		public string UserTenantId { get; set; }


		/// <summary>
		/// JcToken and ResetPwd exist only on the JSON side and have no column mapping.
		/// </summary>
		[JsonProperty(PropertyName = "jcToken")]
        public string JcToken { get; set; }

        [JsonProperty(PropertyName = "restPassword")]
        public string ResetPwd { get; set; }

    }

    public class UserModelList:ObservableCollection<UserModel>
    {

    }
}
