using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 书签列表: the user's bookmarks in a book. The current page can be added once (named as
    /// typed, or after its page); a bookmark opens its page; a deleted bookmark is flagged so the
    /// next bookmark sync removes it on the server too.
    /// </summary>
    public partial class TextbookMarks : Window
    {
        private readonly BookMarkParamter mParamter;
        private readonly BookmarkDataAccess mBookmarkDA = new BookmarkDataAccess();
        private readonly ObservableCollection<BookMarkModel> mMarks = new ObservableCollection<BookMarkModel>();

        public TextbookMarks(BookMarkParamter bookmarkParamter)
        {
            InitializeComponent();
            mParamter = bookmarkParamter;
            dgBookmark.ItemsSource = mMarks;
        }

        public GotoPage GotoPagePageCallBack { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (var mark in (mBookmarkDA.GetBookMarkByTbid(mParamter.BookID, mParamter.UserID, 0) ?? new BookMarkModelList()).OrderBy(m => m.PageNum))
                {
                    mMarks.Add(mark);
                }
                btnAdd.IsEnabled = mMarks.All(m => m.PageNum != mParamter.PageNum);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var mark = new BookMarkModel
                {
                    ID = Guid.NewGuid().ToString("N"),
                    TbID = mParamter.BookID,
                    UsreID = mParamter.UserID,
                    PageNum = mParamter.PageNum,
                    FileName = mParamter.PdfFileName,
                    MarkName = string.IsNullOrWhiteSpace(txtName.Text) ? string.Format("第{0}页", mParamter.PageNum) : txtName.Text.Trim(),
                    LastModifyTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE)
                };
                mBookmarkDA.InsertBookMarks(new List<BookMarkModel> { mark });
                mMarks.Add(mark);
                btnAdd.IsEnabled = false;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("添加书签失败：" + ex);
            }
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            var mark = dgBookmark.SelectedItem as BookMarkModel;
            if (mark == null)
            {
                return;
            }
            mBookmarkDA.UpdateBookmarkDelFlg(mark.ID, 1, DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE));
            mMarks.Remove(mark);
            btnAdd.IsEnabled = mMarks.All(m => m.PageNum != mParamter.PageNum);
        }

        private void dgBookmark_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var mark = dgBookmark.SelectedItem as BookMarkModel;
            if (mark == null)
            {
                return;
            }
            GotoPagePageCallBack?.Invoke(mark.PageNum);
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
