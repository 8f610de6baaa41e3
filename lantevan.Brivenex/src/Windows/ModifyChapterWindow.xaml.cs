/*
 * Shows the given chapter text and lets the user replace it by picking a chapter. The picker's
 * event and callback write ids and names into Answer. OK accepts without any check, so Answer can
 * still be empty if nothing was picked.
 */
using System;
using System.Windows;
using lantevan.Brivenex.Models;
using lantevan.sdk.reader.View;
using System.Collections.Generic;
using SELMELIO.Logs;
using SELMELIO.Windows;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// 编辑章节信息窗口
    /// </summary>
    public partial class ModifyChapterWindow : Window
    {
        public ChaptersInfo Answer { get; set; }=new ChaptersInfo();
        public ModifyChapterWindow(string chapterInfo)
        {
            InitializeComponent();
            txtAnswer.Text = chapterInfo;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        private void BtnSelectedChapter_OnClick(object sender, RoutedEventArgs e)
        {
            // The picker opens with no preselected book or chapter, whatever Answer already holds.
            string bookId = string.Empty;
            string chapterId = string.Empty;
            TextbookSelectChapter selectChapterWin = new TextbookSelectChapter(bookId, chapterId)
            {
                Owner = this,
                IsShowActivedBooks = true,
                ActivedBooksId = NbParameters.Instance.ActivatedBooksIdList,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            selectChapterWin.ChaptersSelectedEvent += _selectChapterWin_ChaptersSelectedEvent;
            selectChapterWin.SetBookChapterInfoCallBack = tupleInfo =>
            {
                Answer.BookName = tupleInfo.Item2;
                Answer.ChapterName = tupleInfo.Item4;
                // Overwrites the text passed to the constructor.
                txtAnswer.Text = Answer.Names;
            };
            selectChapterWin.ShowDialog();
        }
        void _selectChapterWin_ChaptersSelectedEvent(string strBookId, List<string> chapterIDs)
        {
            try
            {
                Answer.BookId = strBookId;
                // A null id list becomes an empty one. Exceptions are logged, not passed back to
                // the picker.
                Answer.ChaptersId = chapterIDs ?? new List<string>();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("依据章节刷新资源(RefreshUserResesByChapters)出错：" + ex);
            }
        }
    }
}
