/*
 * Paged, searchable list of the user's notes for one textbook, backed by a BookNoteListViewModel
 * that is also the DataContext. Every load goes through InitNote with the view model's TextbookId
 * and ChapterId. The pager calls ChangePage, and the view model calls SetPagingData back to update
 * the pager. A search reloads from page 1 across all chapters and then highlights matches in the
 * rendered list, and a double-click opens a note in the reader.
 */
using SELMELIO.Controls;
using SELMELIO.Enums;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.ViewModel;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.ViewModel;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 课本笔记列表
    /// </summary>
    public partial class TextbookNoteListUserControl : UserControl
    {
        #region fields

        public Action CloseNoteListAction;

        BookNoteListViewModel noteListViewModel = new BookNoteListViewModel();
        #endregion

        #region ctor
        public TextbookNoteListUserControl()
        {
            InitializeComponent();
            this.DataContext = noteListViewModel;
            this.ucPagingControl.Visibility = Visibility.Visible;
            //定义页码改变调用方法
            this.ucPagingControl.PageIndexChanngedCallBack = new PageIndexChannged(ChangePage);
            noteListViewModel.SetPagingControlCallBack = new BookNoteListViewModel.SetPagingControl(SetPagingData);
            // Subscribes to the static UpdateListAction so a note change elsewhere reloads the
            // page currently shown; resId is not used.
            NoteUserControl.UpdateListAction += UpdateList;
        }
        private void UpdateList(bool isNeedUpdate, string resId)
        {
            if (isNeedUpdate)
            {
                ChangePage(noteListViewModel.CurPageNum);
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// 翻页
        /// </summary>
        /// <param name="nPagNum"></param>
        private void ChangePage(int nPagNum)
        {           
            // Only the page number changes; TextbookId, ChapterId and Keyword stay as the last
            // load or search left them.
            noteListViewModel.CurPageNum = nPagNum;
            noteListViewModel.InitNote(noteListViewModel.TextbookId, noteListViewModel.ChapterId);
        }
        private void SetPagingData()
        {
            // Posted to the Dispatcher so the view model may call it from any thread; any error
            // while updating the pager is swallowed.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    this.ucPagingControl.TotalPages = noteListViewModel.TotlePage;
                    this.ucPagingControl.CurrentPage = noteListViewModel.CurPageNum;
                    this.ucPagingControl.SetbuttonColor();
                    //分页显示
                    if (noteListViewModel.TotlePage > 0)
                    {
                        this.ucPagingControl.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        // With TotlePage at 0 the pager is collapsed.
                        this.ucPagingControl.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                catch
                {

                }
            }));
        }

        internal void ShowNoteList(string bookId)
        {

            IniNoteData(bookId);
           
        }

        public void IniNoteData(string bookId, string chapterId = "")
        {
            // An empty bookId leaves the current list untouched. Otherwise page, keyword and
            // chapter are reset before loading, so a new book starts at page 1 with no search.
            if (string.IsNullOrEmpty(bookId)) return;

            noteListViewModel.CurPageNum = 1;
            noteListViewModel.Keyword = "";
            noteListViewModel.TextbookId = bookId;
            noteListViewModel.ChapterId = chapterId;
            noteListViewModel.InitNote(bookId, chapterId);
        }

        private void btnBookMenu_Click(object sender, RoutedEventArgs e)
        {
            NoteChapterWindow window = new NoteChapterWindow(noteListViewModel.TextbookId);
            window.Owner = BaseBookReader.Instance.mTextbookOverlay;
            // A true dialog result applies the chosen chapter; CurPageNum is not reset here, so
            // the reload keeps the current page number.
            if (window.ShowDialog().Value)
            {
                noteListViewModel.ChapterId = window.ChapterId;
                noteListViewModel.InitNote(noteListViewModel.TextbookId, noteListViewModel.ChapterId);
            }
        }

        private void rootCG_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only double-clicks count, and only on an element whose DataContext is a
            // NoteViewModel; the note opens by its UserResourceModel ID.
            if (e.ClickCount < 2) return;
            if (!(e.Source is FrameworkElement)) return;
            FrameworkElement fe = e.Source as FrameworkElement;
            if (!(fe.DataContext is NoteViewModel)) return;

            var vm = fe.DataContext as NoteViewModel;

            BaseBookReader.Instance.OpenNote(vm.UserResourceModel.ID);
        }
        #endregion

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.noteListViewModel.TextbookId)) return;
            // A search covers all chapters from page 1, using whatever Keyword currently holds.
            noteListViewModel.CurPageNum = 1;
            noteListViewModel.ChapterId = string.Empty;
            noteListViewModel.InitNote(noteListViewModel.TextbookId, noteListViewModel.ChapterId);
            HighlighterKeyWords(noteListViewModel.Keyword, this.noteList);
        }

        private void HighlighterKeyWords(string keyWord, DependencyObject depObj)
        {
            if (string.IsNullOrEmpty(keyWord)) return;
            // Waits 100 ms on a worker thread so the list has time to render the reloaded notes,
            // then rewrites their TextBlocks on the UI thread.
            Task.Factory.StartNew(() =>
            {
                //带时间等待、保证高亮显示
                Thread.Sleep(100);
                // The keyword is escaped, so it matches literally and without regard to case.
                Regex regex = new Regex(Regex.Escape(keyWord), RegexOptions.IgnoreCase);
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    var textBlocks = VisualHelper.GetChildObjects<TextBlock>(depObj);
                    foreach (var t in textBlocks)
                    {
                        // Only TextBlocks tagged "1" are touched; text with no match splits into a
                        // single piece and is left as it is.
                        if (t.Tag == null || t.Tag.ToString() != "1") continue;
                        string[] strArr = regex.Split(t.Text);
                        //保存原始文本
                        string s = t.Text;

                        if (strArr == null || strArr.Length <= 1) continue;
                        t.Inlines.Clear();
                        for (int i = 0; i < strArr.Length - 1; i++)
                        {
                            var key = strArr[i];
                            t.Inlines.Add(key);
                            //按原文大小写高亮
                            Run run = new Run(s.Substring(t.Text.Length, keyWord.Length));
                            run.Background = Brushes.Red;
                            t.Inlines.Add(run);
                        }
                        t.Inlines.Add(strArr[strArr.Length - 1]);
                    }

                }));
            });
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless a host has assigned the close action.
            if (CloseNoteListAction != null)
            {
                CloseNoteListAction();
            }
        }
    }
}
