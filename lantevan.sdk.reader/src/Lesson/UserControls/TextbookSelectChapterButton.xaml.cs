/*
 * Button that opens a chapter selection dialog for the book and first chapter in Info, then writes
 * the chosen book and chapters back to Info. Edits go to a deep clone, and Info is reassigned with
 * that clone, so bindings see a new object.
 */
using System;
using System.Linq;
using System.Windows;
using SELMELIO.Logs;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.View;

namespace lantevan.sdk.reader.Lesson.UserControls
{
    public partial class TextbookSelectChapterButton
    {
        public static readonly DependencyProperty InfoProperty = DependencyProperty.Register(
            "Info",
            typeof(ChaptersInfo),
            typeof(TextbookSelectChapterButton),
            new PropertyMetadata(new ChaptersInfo()));

        public TextbookSelectChapterButton()
        {
            InitializeComponent();
        }

        public ChaptersInfo Info
        {
            get => (ChaptersInfo) GetValue(InfoProperty);

            set => SetValue(InfoProperty, value);
        }

        public bool IsOwnerMain { get; set; }

        private void BtnSelectChapter_OnClick(object sender, RoutedEventArgs e)
        {
            var info = Info.DeepClone();
            bool isRest = true;
            // The owner is an open TextbookOverlay if there is one, otherwise the main window.
            // IsOwnerMain forces the main window and turns off Topmost.
            Window owner = Application.Current.Windows.OfType<TextbookOverlay>().FirstOrDefault() ?? Application.Current.MainWindow;
            var dlg = new TextbookSelectChapter(Info.BookId, Info.ChaptersId.FirstOrDefault(), false, false)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                IsMustSelectBook = true,
                IsShowActivedBooks = false
            };
            dlg.Owner = IsOwnerMain ? Application.Current.MainWindow : owner;
            dlg.Topmost = !IsOwnerMain;
            dlg.ChaptersSelectedEvent += (strBookId, chapterIDs) =>
            {
                try
                {
                    info.BookId = strBookId;
                    info.ChaptersId = chapterIDs ?? new System.Collections.Generic.List<string>();
                    Info = info;
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("依据章节刷新资源(RefreshUserResesByChapters)出错：" + ex);
                }
            };
            dlg.SetBookChapterInfoCallBack = (tupleInfo) =>
            {
                // Records that the dialog supplied book and chapter names. If it never does, an
                // accepted dialog resets Info to an empty ChaptersInfo below.
                isRest = false;
                info.BookName = tupleInfo.Item2;
                info.ChapterName = tupleInfo.Item4;
            };
            // A dialog not closed with true leaves Info as it is, including any value the
            // selection event already assigned.
            if (dlg.ShowDialog() != true) return;
            if (isRest)
            {
                Info = new ChaptersInfo();
            }
        }
    }
}
