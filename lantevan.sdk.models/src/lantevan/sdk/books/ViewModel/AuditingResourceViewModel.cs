/*
 * Holds the paging and sort state of a resource audit list, plus the current page of
 * AuditModelList entries. Every property only reads or assigns its private field. Nothing here
 * computes the total pages, checks CurPageNum against TotlePage, or keeps the sort flags
 * exclusive, so callers must keep them consistent. SetPagingControlCallBack only stores a
 * delegate, and this class never calls it.
 */
namespace lantevan.sdk.books.ViewModel
{
    using SELMELIO.Models;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 资源审核ViewModel
    /// </summary>
    public class AuditingResourceViewModel : BaseModel
    {
        /// <summary>
        /// The title, time and size sort directions are each a separate pair of booleans, and a
        /// setter never clears its partner, so both flags of a pair can be true at the same time.
        /// </summary>
        private bool mTitleSortAsc;

        private bool mTitleSortDesc;

        /// <summary>
        /// 页数
        /// </summary>
        private int mCurPageNum;

        /// <summary>
        /// The value is static readonly, so every instance shares the page size of 20 and it cannot
        /// change after the type is initialized.
        /// </summary>
        public static readonly int PAGESIZE = 20;

        /// <summary>
        /// Starts at 0 and is set only from outside, with no link to PAGESIZE or to the length of
        /// the list.
        /// </summary>
        private int mTotlePage;

        private bool mShowNoDataMessage;

        /// <summary>
        /// Backs SetPagingControlCallBack and stays null until assigned, so code that invokes it
        /// must check for null first.
        /// </summary>
        private Action callback;

        private bool mTimeSortAsc;

        private bool mTimeSortDesc;

        private bool mSizeSortAsc;

        private bool mSizeSortDesc;

        /// <summary>
        /// Null until assigned, and the property returns this same list reference, so changes made
        /// through it alter the view model's contents.
        /// </summary>
        private List<SELMELIO.Models.AuditModelList> mAuditModelList;

        /// <summary>
        /// 第几页
        /// </summary>
        public int CurPageNum
        {
            get
            {
                return this.mCurPageNum;
            }

            // Accepts any int, including 0 or negative values, without checking it against
            // TotlePage.
            set
            {
                this.mCurPageNum = value;
            }
        }
        /// <summary>
        /// 是否显示没有数据提示信息
        /// </summary>
        public bool ShowNoDataMessage
        {
            get
            {
                return this.mShowNoDataMessage;
            }

            set
            {
                this.mShowNoDataMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets SetPagingControlCallBack
        /// </summary>
        public Action SetPagingControlCallBack
        {
            get
            {
                return this.callback;
            }

            set
            {
                this.callback = value;
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotlePage
        {
            get
            {
                return this.mTotlePage;
            }

            set
            {
                this.mTotlePage = value;
            }
        }

        /// <summary>
        /// 审核标题升序
        /// </summary>
        public bool TitleSortAsc
        {
            get
            {
                return mTitleSortAsc;
            }

            set
            {
                this.mTitleSortAsc = value;
            }
        }

        /// <summary>
        /// 审核标题降序
        /// </summary>
        public bool TitleSortDesc
        {
            get
            {
                return mTitleSortDesc;
            }

            set
            {
                this.mTitleSortDesc = value;
            }
        }

        /// <summary>
        /// 时间升序
        /// </summary>
        public bool TimeSortAsc
        {
            get
            {
                return this.mTimeSortAsc;
            }

            set
            {
                this.mTimeSortAsc = value;
            }
        }

        /// <summary>
        /// 时间降序
        /// </summary>
        public bool TimeSortDesc
        {
            get
            {
                return this.mTimeSortDesc;
            }

            set
            {
                this.mTimeSortDesc = value;
            }
        }

        /// <summary>
        /// 大小升序
        /// </summary>
        public bool SizeSortAsc
        {
            get
            {
                return this.mSizeSortAsc;
            }

            set
            {
                this.mSizeSortAsc = value;
            }
        }

        /// <summary>
        /// 大小降序
        /// </summary>
        public bool SizeSortDesc
        {
            get
            {
                return this.mSizeSortDesc;
            }

            set
            {
                this.mSizeSortDesc = value;
            }
        }

        public List<AuditModelList> AuditModelList
        {
            get
            {
                return mAuditModelList;
            }

            set
            {
                mAuditModelList = value;
            }
        }
    }
}
