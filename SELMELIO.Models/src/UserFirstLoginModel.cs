/*
 * Maps the userfirstlogin table, keyed by user id, and records when that user registered.
 */
namespace SELMELIO.Models
{
    using System;
    using SELMELIO.Attributes;

    /// <summary>
    /// 用户首次登录信息表
    /// </summary>
    [Table("userfirstlogin")]
    public class UserFirstLoginModel
    {
        /// <summary>
        /// 用户id
        /// </summary>
        [NotNull]
        [MaxLength(64)]
        [PrimaryKey]
        [Column("user_id")]
        public String UserId
        {
            get;set;
        }

        /// <summary>
        /// 注册日期
        /// </summary>
        [MaxLength(32)]
        [Column("register_time")]
        public String RegisterTime
        {
            // The register time is kept as text of at most 32 characters, and the code sets no
            // format for it.
            get;set;
        }
    }
}
