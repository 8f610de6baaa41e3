using System;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 分页控件: first, previous, next and last page. A change of page is handed, with the new page
    /// number (from 1), to PageIndexChanngedCallBack and to ucClick (the journal list's name).
    /// </summary>
    public partial class DataPagingUserControl : UserControl
    {
        private int mTotalPages;
        private int mCurrentPage = 1;
        private bool mClickEnable = true;

        public DataPagingUserControl()
        {
            InitializeComponent();
            SetbuttonColor();
        }

        public PageIndexChannged PageIndexChanngedCallBack { get; set; }

        public event PageIndexChannged ucClick;

        public int TotalPages
        {
            get { return mTotalPages; }
            set
            {
                mTotalPages = Math.Max(0, value);
                SetbuttonColor();
            }
        }

        public int CurrentPage
        {
            get { return mCurrentPage; }
            set
            {
                mCurrentPage = Math.Max(1, value);
                SetbuttonColor();
            }
        }

        /// <summary>The page count, under the journal list's name.</summary>
        public int PageCount
        {
            get { return TotalPages; }
            set { TotalPages = value; }
        }

        /// <summary>The current page, under the journal list's name.</summary>
        public int SelectPage
        {
            get { return CurrentPage; }
            set { CurrentPage = value; }
        }

        /// <summary>False while a page loads: no button turns the page.</summary>
        public bool ucClickEnable
        {
            get { return mClickEnable; }
            set
            {
                mClickEnable = value;
                SetbuttonColor();
            }
        }

        /// <summary>
        /// 显示当前页，并按当前页启用或禁用各按钮
        /// </summary>
        public void SetbuttonColor()
        {
            txtPage.Text = string.Format("{0}/{1}", mTotalPages == 0 ? 0 : mCurrentPage, mTotalPages);
            btnFirst.IsEnabled = btnPrev.IsEnabled = mClickEnable && mCurrentPage > 1;
            btnNext.IsEnabled = btnLast.IsEnabled = mClickEnable && mCurrentPage < mTotalPages;
        }

        private void GoTo(int pageNum)
        {
            if (!mClickEnable || pageNum < 1 || pageNum > mTotalPages || pageNum == mCurrentPage)
            {
                return;
            }
            CurrentPage = pageNum;
            PageIndexChanngedCallBack?.Invoke(pageNum);
            ucClick?.Invoke(pageNum);
        }

        private void btnFirst_Click(object sender, RoutedEventArgs e)
        {
            GoTo(1);
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            GoTo(mCurrentPage - 1);
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            GoTo(mCurrentPage + 1);
        }

        private void btnLast_Click(object sender, RoutedEventArgs e)
        {
            GoTo(mTotalPages);
        }
    }
}
