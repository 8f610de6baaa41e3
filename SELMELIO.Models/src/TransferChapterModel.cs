/*
 * Describes one chapter transfer record, mapped column by column to the chapters_download table
 * and to JSON keys of the same names. Three string keys (user, textbook, chapter) are each marked
 * as required with a length limit, and an integer state goes with them. The list type lets bound
 * views follow whole records being added or removed.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    /// <summary>
    /// 章节上传(传输)
    /// </summary>
    [Table("chapters_download")]
    public class TransferChapterModel : BaseModel
    {
        #region 属性

        private string mUserID;
        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("user_id"), Column("user_id"), MaxLength(32), NotNull]
        public string UserID
        {
            get { return this.mUserID; }
            set { this.mUserID = value; }
        }

        private string mTextBookId;
        /// <summary>
        /// 课本ID
        /// </summary>
        [JsonProperty("textbook_id"), Column("textbook_id"), MaxLength(20), NotNull]
        public string TextBookId
        {
            get { return this.mTextBookId; }
            set { this.mTextBookId = value; }
        }

        private string mChapterId;
        /// <summary>
        /// 章节ID
        /// </summary>
        [JsonProperty("chapter_id"), Column("chapter_id"), MaxLength(20), NotNull]
        public string ChapterId
        {
            get { return this.mChapterId; }
            set { this.mChapterId = value; }
        }

        /// <summary>
        /// Kept as a plain int with no enum or range check, so whatever value the database or JSON
        /// holds is stored unchanged.
        /// </summary>
        private int mTransState;
        /// <summary>
        /// 状态 0：等待; 1: 下载中; 2: 已下载;9: 未下载;10: 删除中 ;-1: 下载失败 
        /// </summary>
        [JsonProperty("trans_state"), Column("trans_state")]
        public int TransState
        {
            get { return this.mTransState; }
            set { this.mTransState = value; }
        }


        #endregion
    }



    /// <summary>
    /// ObservableCollection reports only adds, removes and moves, while the model's setters are
    /// plain assignments that raise no change notice of their own.
    /// </summary>
    public class TransferChapterModelList : System.Collections.ObjectModel.ObservableCollection<TransferChapterModel>
    {
    }
}
