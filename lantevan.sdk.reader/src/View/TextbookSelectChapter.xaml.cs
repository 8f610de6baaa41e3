using System;
using System.Collections.Generic;
using System.Windows;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Windows;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 选择图书目录: picks a book and one of its chapters. The choice goes back through
    /// SetBookChapterInfoCallBack (book id and name, chapter id, name and keywords) and
    /// ChaptersSelectedEvent (the book and the chapter with the chapters below it).
    /// </summary>
    public partial class TextbookSelectChapter : Window
    {
        private readonly TextbookSelectChapterViewModel mSelectChapterVM = new TextbookSelectChapterViewModel();
        private readonly string mInitTbid;
        private readonly string mInitChapterid;
        private readonly bool mIsChangedKeywords;
        private readonly bool mSelectChapterFlg;
        private bool mIsModal;

        /// <param name="bisChanged">the keywords were changed (confirm before they are replaced)</param>
        /// <param name="selectChapterFlg">a chapter must be chosen</param>
        public TextbookSelectChapter(string strTbid, string strChapterid, bool bisChanged = false, bool selectChapterFlg = false)
        {
            InitializeComponent();
            mInitTbid = strTbid;
            mInitChapterid = strChapterid;
            mIsChangedKeywords = bisChanged;
            mSelectChapterFlg = selectChapterFlg;
            DataContext = mSelectChapterVM;
            Loaded += TextbookSelectChapter_Loaded;
        }

        /// <summary>
        /// 回传书、章节信息的函数对象
        /// </summary>
        public SetBookChapterInfo SetBookChapterInfoCallBack { get; set; }

        public event ChapterSelectedHandle ChaptersSelectedEvent;

        /// <summary>
        /// A book must be chosen (a chapter too when the window was made to pick one).
        /// </summary>
        public bool IsMustSelectBook { get; set; }

        /// <summary>
        /// Only the books the user has activated are offered.
        /// </summary>
        public bool IsShowActivedBooks { get; set; } = true;

        public new bool? ShowDialog()
        {
            mIsModal = true;
            return base.ShowDialog();
        }

        private void TextbookSelectChapter_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                mSelectChapterVM.InitData(mInitTbid, mInitChapterid, IsShowActivedBooks, null);
                lstSelectBook.ScrollIntoView(lstSelectBook.SelectedItem);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("选择书目：加载界面操作出现异常。 " + ex);
            }
        }

        private void treeSelectChapter_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            mSelectChapterVM.SelectChapterInfo = e.NewValue as ChaptersModel;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var book = mSelectChapterVM.SelectBookInfo;
            var chapter = mSelectChapterVM.SelectChapterInfo;
            if (mSelectChapterFlg && (book == null || chapter == null))
            {
                CustomMessageBox.Info("请先选择图书及章节信息", owner: this);
                return;
            }
            if (IsMustSelectBook && book == null)
            {
                CustomMessageBox.Info("请先选择图书信息", owner: this);
                return;
            }
            if (mIsChangedKeywords && !CustomMessageBox.Question("新知检查词已修改，切换到新选择的图书目录吗？", "是", "否", this))
            {
                return;
            }

            if (book != null)
            {
                SetBookChapterInfoCallBack?.Invoke(Tuple.Create(book.Id, book.Name, chapter?.ID ?? string.Empty, chapter?.Name ?? string.Empty, chapter?.Keywords ?? string.Empty));
                List<string> chapterIds = chapter == null ? null : mSelectChapterVM.GetSelectedChapterAndChildIDs(chapter);
                ChaptersSelectedEvent?.Invoke(book.Id, chapterIds);
            }

            if (mIsModal)
            {
                DialogResult = true;
            }
            Close();
        }
    }
}
