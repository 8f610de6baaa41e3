/*
 * Maps one note to the "textbook_note" table through the attribute set on each property, and to
 * JSON under the snake_case names given by JsonProperty. Every setter stores the value in its
 * backing field, then calls OnPropertyChanged with the property name so bound views can refresh.
 * PageNumInfo has no Column or JsonProperty attribute and no storage of its own. It shows PageNum
 * as text and, when set, parses text back into PageNum.
 */
using Newtonsoft.Json;
using SELMELIO.Enums;
using System;
using SELMELIO.Attributes;

namespace SELMELIO.Models
{
    [Table("textbook_note")]
    public class NoteModel : BaseModel
    {
        #region 成员变量

        /// <summary>
        /// Nullable, so an instance can carry no id at all, even though the attributes declare the
        /// column primary key, unique and not null.
        /// </summary>
        Int32? mID;

        string mTbId;

        Int32 mPageNum;

        string mFileName;

        string mTitle;

        string mContent;

        string mUserID;

        string mLastModifyTime;

        /// <summary>
        /// Written only by the PageNumInfo getter as a cache; the setter goes straight to PageNum
        /// and never touches it.
        /// </summary>
        string mPageNumInfo;

        #endregion

        #region 属性

        [NotNull]
        [PrimaryKey]
        [Column("id")]
        [Unique]
        [JsonProperty("id")]
        public Int32? ID
        {
            get { return mID; }
            set
            {
                mID = value;
                OnPropertyChanged("ID");
            }
        }

        [Column("tb_id")]
        [MaxLength(20)]
        [NotNull]
        [JsonProperty("tb_id")]
        public string TbId
        {
            get { return mTbId; }
            set
            {
                mTbId = value;
                OnPropertyChanged("TbId");
            }
        }

        [NotNull]
        [DefaultAttribute(0)]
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

        [Column("filename")]
        [MaxLength(100)]
        [JsonProperty("filename")]
        public string FileName
        {
            get { return mFileName; }
            set
            {
                mFileName = value;
                OnPropertyChanged("FileName");
            }
        }

        [Column("title")]
        [MaxLength(50)]
        [JsonProperty("title")]
        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
                OnPropertyChanged("Title");
            }
        }

        [Column("content")]
        [JsonProperty("content")]
        public string Content
        {
            get { return mContent; }
            set
            {
                mContent = value;
                OnPropertyChanged("Content");
            }
        }

        [Column("userid")]
        [JsonProperty("userid")]
        [MaxLength(32)]
        public string UserID
        {
            get { return mUserID; }
            set
            {
                mUserID = value;
                OnPropertyChanged("UserID");
            }
        }

        [Column("last_modify_time")]
        [JsonProperty("last_modify_time")]
        [MaxLength(32)]
        public string LastModifyTime
        {
            get { return mLastModifyTime; }
            set
            {
                mLastModifyTime = value;
                OnPropertyChanged("LastModifyTime");
            }
        }

        public string PageNumInfo
        {
            get
            {
                // Rebuilt on every read so it cannot lag behind PageNum, e.g. PageNum 12 gives
                // "p12".
                mPageNumInfo = "p" + PageNum.ToString();
                return mPageNumInfo;
            }
            set
            {
                // Drops the first character and parses the rest, e.g. "p12" sets PageNum to 12. A
                // null value, an empty string or non-numeric text after the first character throws
                // instead of setting anything.
                PageNum = Convert.ToInt32(value.Substring(1));
                // The PageNum setter has already raised "PageNum"; this second notice lets
                // bindings on the text form reread it.
                OnPropertyChanged("PageNumInfo");
            }
        }

        #endregion
    }
}
