using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using SELMELIO.Logs;
using lantevan.sdk.reader.View;
using lantevan.Brivenex.Models;

namespace lantevan.Brivenex.UserControls
{
    /// <summary>
    /// 选择教材章节按钮: shows the chosen book and chapter (Info) and picks another among the
    /// activated books.
    /// </summary>
    public partial class TextbookSelectChapterButton
    {
        public static readonly DependencyProperty InfoProperty = DependencyProperty.Register(
            "Info",
            typeof(ChaptersInfo),
            typeof(TextbookSelectChapterButton),
            new FrameworkPropertyMetadata(new ChaptersInfo(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault) { DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        public TextbookSelectChapterButton()
        {
            InitializeComponent();
        }

        public ChaptersInfo Info
        {
            get => (ChaptersInfo)GetValue(InfoProperty);
            set => SetValue(InfoProperty, value);
        }

        /// <summary>
        /// The picker's owner; the button's window when not set.
        /// </summary>
        public Window Owner { get; set; }

        /// <summary>
        /// The picker works on a copy; a confirmed pick becomes a new Info, so a bound filter sees
        /// the change.
        /// </summary>
        private void BtnSelectChapter_OnClick(object sender, RoutedEventArgs e)
        {
            var info = (Info ?? new ChaptersInfo()).DeepClone();
            var dlg = new TextbookSelectChapter(info.BookId, info.ChaptersId.FirstOrDefault(), false, false)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Owner ?? Window.GetWindow(this),
                IsMustSelectBook = true,
                IsShowActivedBooks = true,
                ActivedBooksId = NbParameters.Instance.ActivatedBooksIdList
            };
            dlg.ChaptersSelectedEvent += (strBookId, chapterIDs) =>
            {
                try
                {
                    info.BookId = strBookId;
                    info.ChaptersId = chapterIDs ?? new List<string>();
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("选择章节出错：" + ex);
                }
            };
            dlg.SetBookChapterInfoCallBack = tupleInfo =>
            {
                info.BookName = tupleInfo.Item2;
                info.ChapterName = tupleInfo.Item4;
            };
            if (dlg.ShowDialog() != true) return;
            Info = info;
        }
    }
}
