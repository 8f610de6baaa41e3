/*
 * Maps one row of the "operate_records" table and its JSON form. The row holds a string id of up
 * to 64 characters, a user id of up to 32, an operation type of up to 16 and an integer Num. Each
 * setter stores its field and then raises OnPropertyChanged with the property name, like the other
 * models here.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;
using SELMELIO.Enums;
using System;

namespace SELMELIO.Models
{
    [Table("operate_records")]
    public class OperateRecordModel : BaseModel
    {
        #region 成员变量

        /// <summary>
        /// A string rather than the nullable integer NoteModel uses, and it carries no PrimaryKey
        /// or Unique attribute.
        /// </summary>
        String mID;

        String mUserID;

        String mType;

        /// <summary>
        /// A plain int with no NotNull attribute; an instance whose Num is never set holds 0.
        /// </summary>
        Int32 mNum;

        #endregion

        #region 属性
        /// <summary>
        /// id
        /// </summary>
        [MaxLength(64)]
        [NotNull]
        [Column("id")]
        [JsonProperty("id")]
        public String ID
        {
            get { return mID; }
            set
            {
                mID = value;
                OnPropertyChanged("ID");
            }
        }
        /// <summary>
        /// 设备id
        /// </summary>
        [NotNull]
        [MaxLength(32)]
        [Column("userid")]
        [JsonProperty("userid")]
        public String UserID
        {
            get { return mUserID; }
            set
            {
                mUserID = value;
                OnPropertyChanged("UserID");
            }
        }
        /// <summary>
        /// 操作类型
        /// </summary>
        [MaxLength(16)]
        [Column("type")]
        [JsonProperty("type")]
        public String Type
        {
            get { return mType; }
            set
            {
                mType = value;
                OnPropertyChanged("Type");
            }
        }
        /// <summary>
        /// 操作对象的id
        /// </summary>
        [Column("num")]
        [JsonProperty("num")]
        public int Num {
            get { return mNum; }
            set
            {
                mNum = value;
                OnPropertyChanged("Num");
            }
        }

        #endregion
    }
}
