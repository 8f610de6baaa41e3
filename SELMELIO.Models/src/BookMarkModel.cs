/*
 * Describes one bookmark both as a record of the bookmark table and as a JSON object, so each
 * persisted property carries a Column name, with a length or default limit, and a matching
 * JsonProperty name. Values live in private fields, and most setters store them silently; bound
 * views see changes only for ReadonlyMark and SortNum, which raise PropertyChanged through
 * BaseModel. PageNumInfo, ReadonlyMark and SortNum are skipped by JSON and have no Column
 * attribute, so they hold view state only.
 */
using SELMELIO.Attributes;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using System.Windows;

namespace SELMELIO.Models
{
    [Table("bookmark")]
    public class BookMarkModel : BaseModel
    {
        private string mID;
        private string mTbID;
        private int mPageNum;
        private string mMarkName;
        private string mPageNumInfo;
        private string mFileName;
        private string mUsreID;
        private string mLastModifyTime;
        private int mDelFlg;

        /// <summary>
        /// Starts true, so a new bookmark counts as read-only until a caller clears the flag.
        /// </summary>
        private bool bReadonlyMark = true;    //只读标志
        private int sortUbum;

        [Column("id"), MaxLength(40)]
        [JsonProperty("id")]
        public string ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
            }
        }

        [Column("tb_id"), MaxLength(20)]
        [JsonProperty("tb_id")]
        public string TbID
        {
            get
            {
                return mTbID;
            }
            set
            {
                mTbID = value;
            }
        }

        /// <summary>
        /// With Default(0) and an int field, an unset page number reads as 0.
        /// </summary>
        [Column("page_num"), Default(0)]
        [JsonProperty("page_num")]
        public int PageNum
        {
            get
            {
                return mPageNum;
            }
            set
            {
                mPageNum = value;
            }
        }

        [Column("mark_name"), MaxLength(100)]
        [JsonProperty("mark_name")]
        public string MarkName
        {
            get
            {
                return mMarkName;
            }
            set
            {
                mMarkName = value;
            }
        }

        [Column("filename"), MaxLength(100)]
        [JsonProperty("filename")]
        public string FileName
        {
            get
            {
                return mFileName;
            }
            set
            {
                mFileName = value;
            }
        }

        /// <summary>
        /// Holds display text for the page and is neither mapped to a column nor serialized.
        /// </summary>
        [JsonIgnore]
        public string PageNumInfo
        {
            get
            {
                return mPageNumInfo;
            }
            set
            {
                mPageNumInfo = value;
            }
        }

        [Column("userid"), MaxLength(32)]
        [JsonProperty("userid")]
        public string UsreID
        {
            get
            {
                return mUsreID;
            }
            set
            {
                mUsreID = value;
            }
        }

        [Column("last_modify_time"), MaxLength(32)]
        [JsonProperty("last_modify_time")]
        public string LastModifyTime
        {
            get
            {
                return mLastModifyTime;
            }
            set
            {
                mLastModifyTime = value;
            }
        }

        /// <summary>
        /// Stored as an int column that defaults to 0; the code here gives no meaning to other
        /// values.
        /// </summary>
        [Column("delflg"), Default(0)]
        [JsonProperty("delflg")]
        public int DelFlg
        {
            get
            {
                return mDelFlg;
            }
            set
            {
                mDelFlg = value;
            }
        }

        [JsonIgnore]
        public bool ReadonlyMark
        {
            get
            {
                return bReadonlyMark;
            }
            set
            {
                this.bReadonlyMark = value;
                // The parameterless call lets CallerMemberName supply "ReadonlyMark"; the event
                // fires on every set, even when the value is unchanged, unlike
                // BaseModel.ChkAndSet.
                OnPropertyChanged();
            }
        }

        [JsonIgnore]
        public int SortNum
        {
            get
            {
                return this.sortUbum;
            }
            set
            {
                this.sortUbum = value;
                // CallerMemberName supplies "SortNum" here, and the event fires even when the same
                // number is set again.
                OnPropertyChanged();
            }
        }
    }
}
