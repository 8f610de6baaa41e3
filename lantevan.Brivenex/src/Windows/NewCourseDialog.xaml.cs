/*
 * Collects a course name and a textbook chapter selection, and accepts only when both are present.
 * The chapter picker fills the shared Answer with ids through ChaptersSelectedEvent and with names
 * through SetBookChapterInfoCallBack. SetChapterInfo lets a caller prefill Answer before showing
 * the dialog. Callers read CourseName and Answer after a true result.
 */
using SELMELIO.Windows;
using lantevan.Brivenex.Models;
using lantevan.sdk.reader.View;
using System;
using System.Collections.Generic;
using System.Windows;
using SELMELIO.Logs;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// NewCourseDialog.xaml 的交互逻辑
    /// </summary>
    public partial class NewCourseDialog : Window
    {    
        public NewCourseDialog()
        {
            InitializeComponent();
        }

        public ChaptersInfo Answer { get; set; } = new ChaptersInfo();
        public string CourseName { get { return CourseNameTb.Text; } }
        private void BtnOK_OnClick(object sender, RoutedEventArgs e)
        {
            // Both conditions share one message. An empty name or an empty Answer rejects OK and
            // keeps the dialog open.
            if (string.IsNullOrEmpty(CourseName) || Answer.IsEmpty)
            {
                CustomMessageBox.Info("请选择教材章节并输入课件名称。", "确认", "取消", this);
                return;
            }
            DialogResult = true;
        }
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Btn_selectChapter_OnClick(object sender, RoutedEventArgs e)
        {
            string bookId = Answer.BookId;
            // Reopening the picker preselects the book and the first chosen chapter. For example,
            // ids ["c1","c2"] give "c1", and no ids give an empty string.
            string chapterId = Answer.ChaptersId != null && Answer.ChaptersId.Count > 0 ? Answer.ChaptersId[0] : string.Empty;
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
                tb_chapterInfo.Text = Answer.Names;
            };
            selectChapterWin.ShowDialog();
        }

        void _selectChapterWin_ChaptersSelectedEvent(string strBookId, List<string> chapterIDs)
        {
            try
            {
                Answer.BookId = strBookId;
                // Null becomes an empty list, so the Count checks here don't throw. Failures are
                // only logged.
                Answer.ChaptersId = chapterIDs ?? new List<string>();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("依据章节刷新资源(RefreshUserResesByChapters)出错：" + ex);
            }
        }
        /// <summary>
        /// 设置章节信息
        /// </summary>
        public void SetChapterInfo(ChaptersInfo chaoterInfo)
        {
            if (chaoterInfo == null)
            {
                return;
            }
            // Copied into the existing Answer. The chapter name and label change only when the
            // input has at least one chapter id, so a book-only input leaves the label as it was.
            Answer.BookId = chaoterInfo.BookId;
            Answer.ChaptersId = chaoterInfo.ChaptersId ?? new List<string>();
            Answer.BookName = chaoterInfo.BookName;
            if (Answer.ChaptersId.Count > 0)
            {
                Answer.ChapterName = chaoterInfo.ChapterName;
                tb_chapterInfo.Text = Answer.Names;
            }
        }
    }
}
