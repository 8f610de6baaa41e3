using System;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    /// <summary>
    /// 分页控件: first, previous, next and last page; a change of page is handed to
    /// PageIndexChanngedCallBack with the new page number (from 1).
    /// </summary>
    public partial class DataPagingUserControl : UserControl
    {
        private int mTotalPages;
        private int mCurrentPage = 1;

        public DataPagingUserControl()
        {
            InitializeComponent();
            SetbuttonColor();
        }

        public PageIndexChannged PageIndexChanngedCallBack { get; set; }

        public int TotalPages
        {
            get { return mTotalPages; }
            set
            {
                // A negative total counts as no pages.
                mTotalPages = Math.Max(0, value);
                SetbuttonColor();
            }
        }

        public int CurrentPage
        {
            get { return mCurrentPage; }
            set
            {
                // Never below 1, but not capped at TotalPages; GoTo does that check.
                mCurrentPage = Math.Max(1, value);
                SetbuttonColor();
            }
        }

        /// <summary>
        /// 显示当前页，并按当前页启用或禁用各按钮
        /// </summary>
        public void SetbuttonColor()
        {
            // With no pages it shows 0/0 rather than 1/0.
            txtPage.Text = string.Format("{0}/{1}", mTotalPages == 0 ? 0 : mCurrentPage, mTotalPages);
            btnFirst.IsEnabled = btnPrev.IsEnabled = mCurrentPage > 1;
            // Next and last stay disabled while TotalPages is 0.
            btnNext.IsEnabled = btnLast.IsEnabled = mCurrentPage < mTotalPages;
        }

        /// <summary>
        /// 设置当前页（不触发翻页）
        /// </summary>
        public void RessetPageNum(int pageNum)
        {
            // Goes through the property, so it clamps and updates the buttons but never calls the
            // callback.
            CurrentPage = pageNum;
        }

        private void GoTo(int pageNum)
        {
            // Out of range or the same page is ignored, so the callback fires only on a real
            // change.
            if (pageNum < 1 || pageNum > mTotalPages || pageNum == mCurrentPage)
            {
                return;
            }
            CurrentPage = pageNum;
            PageIndexChanngedCallBack?.Invoke(pageNum);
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
