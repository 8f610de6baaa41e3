/*
 * Collects a course name, a PPT file path and a textbook chapter selection, and accepts only when
 * all three are present. The chapter picker writes ids into the shared Answer through
 * ChaptersSelectedEvent and names through SetBookChapterInfoCallBack, and a caller can prefill
 * Answer with SetChapterInfo. A file path is stored only after PPTCommand.CheckFile accepts it.
 * Callers read CourseName, PptFullPath and Answer after a true result.
 */
using SELMELIO.Controls;
using lantevan.Brivenex.Commands;
using lantevan.Brivenex.Models;
using lantevan.sdk.reader.View;
using lantevan.sdk.utility.OfficeFile;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using SELMELIO.Logs;
using SELMELIO.Windows;
using Microsoft.Win32;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// CreateCourseByPptDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CreateCourseByPptDialog : Window
    {
        /// <summary>
        /// The chapter handlers and SetChapterInfo fill this instance in place. It starts non-null,
        /// so they never see null.
        /// </summary>
        public ChaptersInfo Answer { get; set; }=new ChaptersInfo();
        public CreateCourseByPptDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 课件名称
        /// </summary>
        public string CourseName { get { return CourseNameTb.Text; } }

        /// <summary>
        /// ppt文件路径
        /// </summary>
        public string PptFullPath { get { return tb_PptFileInfo.Text; } }

        private void BtnOK_OnClick(object sender, RoutedEventArgs e)
        {
            // This check runs first. With no file chosen the path is empty, File.Exists returns
            // false, and the file message shows even if the name and chapter are also missing.
            if (!File.Exists(PptFullPath))
            {
                CustomMessageBox.Info("请选择PPT文件。", "确认", "取消", this);
                return;
            }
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
            // Preselects the first chosen chapter. Ids ["c1","c2"] give "c1", and a null or empty
            // list gives an empty string.
            string chapterId = Answer.ChaptersId != null && Answer.ChaptersId.Count > 0 ? Answer.ChaptersId[0] : string.Empty;
            TextbookSelectChapter selectChapterWin = new TextbookSelectChapter(bookId, chapterId)
            {
                Owner = this,
                IsShowActivedBooks = true,
                ActivedBooksId = NbParameters.Instance.ActivatedBooksIdList,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // A new picker is built on each click, so this subscription does not pile up on one
            // instance.
            selectChapterWin.ChaptersSelectedEvent += _selectChapterWin_ChaptersSelectedEvent;
            selectChapterWin.SetBookChapterInfoCallBack = tupleInfo =>
            {
                // Only the second and fourth tuple items are used. The label is refreshed from
                // Answer after both names are set.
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
                // A null id list becomes an empty one, so the Count checks in this class don't
                // throw.
                Answer.ChaptersId = chapterIDs ?? new List<string>();
            }
            catch (Exception ex)
            {
                // Logged rather than rethrown, so a failure here does not propagate into the
                // picker that raised the event.
                LogHelper.Instance.Error("依据章节刷新资源(RefreshUserResesByChapters)出错：" + ex);
            }
        }

        private void Btn_selectFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog importPptDialog = new OpenFileDialog
            {
                Title = "导入演示文档",
                Filter = "演示文档|*.pptx;*.ppt"
            };
            if (!importPptDialog.ShowDialog().GetValueOrDefault())
            {
                return;
            }
            var pptCommand = new PPTCommand();
            // The path is kept only if the check passes. A rejected file leaves any earlier path
            // in place.
            if (pptCommand.CheckFile(importPptDialog.FileName, 100, true))
            {
                tb_PptFileInfo.Text = importPptDialog.FileName;
            }
            else
            {
                CustomMessageBox.Info("您上传的文件超过限制,请调整再上传", "确认", "", this);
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
            // Fields are copied into the existing Answer rather than replacing it. The chapter
            // name and label change only when at least one chapter id exists, so a book-only input
            // leaves the label as it was.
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
