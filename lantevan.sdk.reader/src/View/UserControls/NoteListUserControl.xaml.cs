/*
 * Drives a note list panel: it loads a book and chapter's notes into its view model, filters them
 * by keyword, highlights matches and raises callbacks when the user adds, opens or closes notes.
 * IniNoteData stores the book and chapter ids that RefreshNoteData later reloads with and that
 * closing passes to NoteSyncManager. Closing, whether by button, CloseNoteList or an expired
 * token, goes through btnClose_Click, which hides the control and starts note sync. UpdateList and
 * RemoveModelById keep NoteList and NoteAllList in step by ResourceID.
 */
using SELMELIO.Controls;
using SELMELIO.Windows;
using lantevan.sdk.reader.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using System.Windows.Documents;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using SELMELIO.LantevanUtility;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// NoteListUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class NoteListUserControl : UserControl
    {
        /// <summary>
        /// Shared state for every handler here; it is the DataContext, so bindings read its Keyword
        /// and lists, and its TextbookId and ChapterId are reused on refresh and close.
        /// </summary>
        NoteListViewModel noteListViewModel = new NoteListViewModel();

        /// <summary>
        /// Receives an empty string for a new note, or the resource model ID of a double-clicked
        /// note.
        /// </summary>
        public Action<string> OnClickAddNote;
        public Action OnClickClose;

        public NoteListUserControl()
        {
            InitializeComponent();
            this.DataContext = noteListViewModel;
        }
        public void IniNoteData(string bookId, string chapterId)
        {
            // An empty bookId leaves the earlier ids and list untouched; otherwise the keyword is
            // cleared first so no earlier search text carries over into the new load.
            if (string.IsNullOrEmpty(bookId)) return;
            noteListViewModel.Keyword = "";
            noteListViewModel.TextbookId = bookId;
            noteListViewModel.ChapterId = chapterId;
            noteListViewModel.InitNote(bookId, chapterId);
        }

        internal void CloseNoteList()
        {
            noteListViewModel.Keyword = "";
            btnClose_Click(null, null);
        }

        public void RefreshNoteData(bool isSaveSuccess)
        {
            // A failed save changes nothing; with an invalid token the panel is closed
            // synchronously on the UI thread instead of refreshing.
            if (!isSaveSuccess) return;
            if (SdkConstants.IsTokenInvalid)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                Dispatcher.Invoke(new Action(() =>
                {
                    btnClose_Click(null, null);

                }), null);
                return;
            }
            //通知保存笔记，成功之后，刷新笔记列表
            if (isSaveSuccess)
            {
                // Queued rather than run inline, so the token is checked again when the action
                // actually runs; if still valid, the keyword is reset and notes reload for the
                // stored book and chapter before the toast shows.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (SdkConstants.IsTokenInvalid)
                    {
                        SELMELIO.Logs.LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                        btnClose_Click(null, null);
                        return;
                    }
                    noteListViewModel.Keyword = "";
                    noteListViewModel.InitNote(noteListViewModel.TextbookId, noteListViewModel.ChapterId);
                    ToastWin.GetToaster(toastTarget, true).ShowInfo(new ToastInfo
                    {
                        Content = "保存成功",
                        IconType = ToastMessageIconType.Success
                    });
                }));
            }
        }

        /// <summary>
        /// Also reached with null arguments from CloseNoteList and RefreshNoteData; sync starts for
        /// whatever book id was last stored.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            OnClickClose?.Invoke();
            lantevan.sdk.reader.ViewModel.NoteSyncManager.Instance.Start(noteListViewModel.TextbookId);
        }

        private void btnAddNote_Click(object sender, RoutedEventArgs e)
        {
            OnClickAddNote?.Invoke("");
        }


        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            noteListViewModel.Search();
            // Highlighting uses the Keyword as it stands after Search; an empty keyword skips
            // highlighting.
            HighlighterKeyWords(noteListViewModel.Keyword, noteList);
        }

        internal void UpdateList(NoteViewModel model)
        {
            // Adds the note to both lists only when NoteList has no note with the same ResourceID,
            // so repeated calls don't duplicate it there; NoteAllList is not checked on its own.
            IEnumerable<NoteViewModel> lists = noteListViewModel.NoteList.Where(m => m.ResourceID == model.ResourceID);
            if (lists == null || lists.Count() == 0)
            {
                noteListViewModel.NoteList.Add(model);
                noteListViewModel.NoteAllList.Add(model);
            }
        }

        /// <summary>
        /// Depth-first walk: each matching child is yielded before its own descendants, and
        /// children that don't match are still searched.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        private void HighlighterKeyWords(string keyWord, DependencyObject depObj)
        {
            if (string.IsNullOrEmpty(keyWord)) return;
            // Waits 100 ms off the UI thread, then edits the TextBlocks through the Dispatcher,
            // since their Inlines can only be changed on the thread that owns them. Regex.Escape
            // makes the keyword match literally, ignoring case.
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(100);
                Regex res = new Regex(Regex.Escape(keyWord), RegexOptions.IgnoreCase);
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    List<TextBlock> listTb = SELMELIO.Utilities.VisualHelper.GetChildObjects<TextBlock>(depObj);

                    foreach (var tb in listTb)
                    {
                        //只对Tag="1"的TextBlock对外显示的内容进行高亮
                        if (tb.Tag == null || tb.Tag.ToString() != "1") continue;
                        // Split returns one more piece than there are matches: text "Note note"
                        // with keyword "note" gives "", " ", "", so two highlighted runs go
                        // between the three pieces.
                        string[] sArray = res.Split(tb.Text);
                        string sKeyText = tb.Text;
                        if (sArray != null && sArray.Length > 1)
                        {
                            //创建新的Run控件
                            tb.Inlines.Clear();
                            for (int i = 0; i < sArray.Length - 1; i++)
                            {
                                string sText = sArray[i];
                                tb.Inlines.Add(sText);
                                Run run = new Run(sKeyText.Substring(tb.Text.Length, keyWord.Length)) { Background = Brushes.Red };
                                tb.Inlines.Add(run);
                            }
                            tb.Inlines.Add(sArray[sArray.Length - 1]);
                        }
                    }
                }), null);
            });
        }
        private void rootCG_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A ClickCount of 2 or more is a double-click; the source element's DataContext is the
            // clicked note, and any other source is ignored.
            if (e.ClickCount >= 2 && e.Source is FrameworkElement)
            {
                FrameworkElement kn = e.Source as FrameworkElement;

                if (kn.DataContext is NoteViewModel)
                {
                    NoteViewModel nvModel = kn.DataContext as NoteViewModel;

                    OnClickAddNote?.Invoke(nvModel.UserResourceModel.ID);
                }
            }
        }

        internal void RemoveModelById(string resid)
        {
            // Only the first note with the id is removed from each list; the break ends the loop
            // at once, so enumeration never resumes over the changed collection.
            foreach (var item in noteListViewModel.NoteList)
            {
                if (item.ResourceID == resid)
                {
                    noteListViewModel.NoteList.Remove(item);
                    break;
                }
            }

            foreach (var item in noteListViewModel.NoteAllList)
            {
                if (item.ResourceID == resid)
                {
                    noteListViewModel.NoteAllList.Remove(item);
                    break;
                }
            }
        }
    }
}
