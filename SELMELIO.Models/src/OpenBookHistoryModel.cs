/*
 * Maps one row of the "textbook_open_history" table and its JSON form. The row holds a book id, a
 * page number, a file name, a layout code, a user id, a resource switch and a time kept as text.
 * Each setter stores its field and then raises OnPropertyChanged with the property name. No
 * property carries a PrimaryKey or Unique attribute.
 */
using Newtonsoft.Json;
using System;
using SELMELIO.Attributes;
using SELMELIO.Enums;

namespace SELMELIO.Models
{
    [Table("textbook_open_history")]
    public class OpenBookHistoryModel : BaseModel
    {

        #region 成员变量

        String mTbID;

        Int32 mPageNum;

        String mFileName;

        /// <summary>
        /// One-character string per MaxLength(1), while its Default attribute is given as the
        /// integer 2.
        /// </summary>
        String mSheetLayout;

        /// <summary>
        /// Serialized and stored under "userid" even though the property is spelled UsreID, so
        /// renaming the property does not change the column or JSON key.
        /// </summary>
        String mUsreID;

        /// <summary>
        /// Declared with Default(1) in the attributes, while a new instance holds false until set.
        /// </summary>
        Boolean mResSwitch;

        String mLastTime;


        #endregion

        #region 属性

        [NotNull]
        [MaxLength(20)]
        [Column("tb_id")]
        [JsonProperty("tb_id")]
        public String TbID
        {
            get { return mTbID; }
            set
            {
                mTbID = value;
                OnPropertyChanged("TbID");
            }
        }

        /// <summary>
        /// Default is the short C# form of the DefaultAttribute that NoteModel writes out in full.
        /// </summary>
        [NotNull]
        [Default(0)]
        [Column("page_num")]
        [JsonProperty("page_num")]
        public Int32 PageNum
        {
            get { return mPageNum; }
            set
            {
                mPageNum = value;
                OnPropertyChanged("PageNum");
            }
        }

        /// <summary>
        /// Capped at 20 characters here, while NoteModel allows 100 for its filename column.
        /// </summary>
        [NotNull]
        [MaxLength(20)]
        [Column("filename")]
        [JsonProperty("filename")]
        public String FileName
        {
            get { return mFileName; }
            set
            {
                mFileName = value;
                OnPropertyChanged("FileName");
            }
        }

        [NotNull]
        [Default(2)]
        [MaxLength(1)]
        [Column("sheet_layout")]
        [JsonProperty("sheet_layout")]
        public String SheetLayout
        {
            get { return mSheetLayout; }
            set
            {
                mSheetLayout = value;
                OnPropertyChanged("SheetLayout");
            }
        }

        [NotNull]
        [MaxLength(32)]
        [Column("userid")]
        [JsonProperty("userid")]
        public String UsreID
        {
            get { return mUsreID; }
            set
            {
                mUsreID = value;
                OnPropertyChanged("UsreID");
            }
        }

        [NotNull]
        [Default(1)]
        [Column("res_switch")]
        [JsonProperty("res_switch")]
        public Boolean ResSwitch
        {
            get { return mResSwitch; }
            set
            {
                mResSwitch = value;
                OnPropertyChanged("ResSwitch");
            }
        }

        /// <summary>
        /// Kept as a string of at most 32 characters, so this class never parses or compares it as
        /// a time.
        /// </summary>
        [NotNull]
        [Column("last_time")]
        [MaxLength(32)]
        [JsonProperty("last_time")]
        public String LastTime
        {
            get { return mLastTime; }
            set
            {
                mLastTime = value;
                OnPropertyChanged("LastTime");
            }
        }

        #endregion
    }
}
