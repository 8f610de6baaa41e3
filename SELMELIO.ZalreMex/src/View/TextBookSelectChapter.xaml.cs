/*
 * A WPF dialog lets the user pick a textbook, and optionally one of its chapters, then hands the
 * choice back to whoever opened it. The constructor only stores the initial ids and flags;
 * creating the view model and wiring the selection handlers are deferred to Init. The filter combo
 * boxes re-filter the book list and clear the chapter, and a book change reloads the chapter list.
 * A tree selection sets the view model's chapter. On OK the selection is checked, optionally
 * confirmed, then passed to the callback and the event before the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Windows;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// TextBookSelectChapter.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookSelectChapter : Window
    {
        /// <summary>
        /// Stays null until Init runs on the dispatcher; every handler that Init wires reads it.
        /// </summary>
        private TextBookSelectChapterViewModel mSelkectChapterVM = null;
        private string mInitTbid = "";
        private string mInitChapterid = "";
        /// <summary>
        /// When true, OK asks the user to confirm before anything is passed back.
        /// </summary>
        private bool mIsChangedKeywords = false;
        /// <summary>
        /// When true, OK requires both a book and a chapter; otherwise a book alone is enough.
        /// </summary>
        private bool mSelectChapterFlg = false;

        private SetBookChapterInfo _SetBookChapterInfoCallBack;
        /// <summary>
        /// 回传书、章节信息的函数对象
        /// </summary>
        public SetBookChapterInfo SetBookChapterInfoCallBack
        {
            get
            {
                return _SetBookChapterInfoCallBack;
            }
            set
            {
                _SetBookChapterInfoCallBack = value;
            }
        }

        /// <summary>
        /// Raised on OK with the book id and the selected chapter's id list, which is null when no
        /// chapter is selected.
        /// </summary>
        public event ChapterSelectedHandle ChaptersSelectedEvent;

        public TextBookSelectChapter(string strTbid, string strChapterid, bool bisChanged = false, bool selectChapterFlg = false)
        {
            InitializeComponent();
            this.mInitTbid = strTbid;
            this.mInitChapterid = strChapterid;
            this.mIsChangedKeywords = bisChanged;
            this.mSelectChapterFlg = selectChapterFlg;

            // Init is queued at Loaded priority, so it runs after the constructor returns. An
            // exception is logged rather than rethrown, which leaves the window open without a
            // DataContext.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(delegate
            {
                try
                {
                    Init();
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("选择书目：加载界面操作出现异常。 " + ex.ToString());
                }
            }));
        }

        /// <summary>
        /// 初始化函数
        /// </summary>
        private void Init()
        {
            mSelkectChapterVM = new TextBookSelectChapterViewModel();
            this.DataContext = mSelkectChapterVM;

            // The initial ids are loaded before the handlers below are attached. Selection changes
            // raised during loading therefore do not re-filter the books or clear the chapter.
            mSelkectChapterVM.InitData(mInitTbid, mInitChapterid);

            comBoxXD.SelectionChanged += new SelectionChangedEventHandler(XDComboBox_SelectionChanged);
            comBoxXK.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
            comBoxLY.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);

            lstSelectBook.SelectionChanged += this.lstSelectBook_SelectionChanged;
            lstSelectBook.ScrollIntoView(lstSelectBook.SelectedItem);
        }

        /// <summary>
        /// 下拉列表框项目变化时，重新刷新目录数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                mSelkectChapterVM.FilterTextBookData();
                // Clearing after re-filtering keeps a chapter chosen under the old filter from
                // surviving into the new book list.
                mSelkectChapterVM.ClearChapterInfo();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 下拉列表框项目变化时，重新刷新目录数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XDComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                mSelkectChapterVM.FilterTextBookData();
                mSelkectChapterVM.ClearChapterInfo();
                // The comBoxXK items are rebuilt from the comBoxXD choice. Setting index 0 raises
                // comBoxXK's SelectionChanged if the selection changes, which re-filters the books
                // a second time.
                string strSelectedXD = mSelkectChapterVM.SelectXD.Id;
                mSelkectChapterVM.RefreshOnlyXKsByXD(strSelectedXD);
                comBoxXK.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 加载图书工程时选择图书工程，要更新对应的目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstSelectBook_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Runs on every book change and passes an empty string, not mInitChapterid, which
                // is used only by InitData.
                mSelkectChapterVM.SetChapterList("");
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        #region 关闭、关闭按钮事件
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The flag chooses the check: with it, both a book and a chapter must be selected;
            // without it, only a book.
            if (mSelectChapterFlg)
            {
                if (mSelkectChapterVM.SelectBookInfo == null || mSelkectChapterVM.SelectChapterInfo == null)
                {
                    CustomMessageBox.Info("请先选择图书及章节信息", "提示", "", this);
                    return;
                }
            }
            else
            {
                if (mSelkectChapterVM.SelectBookInfo == null)
                {
                    CustomMessageBox.Info("请先选择图书信息", "提示", "", this);
                    return;
                }
            }

            //SelectBook存在，代表选择图书工程，SelectChapter错存在代表选择章节
            if (mIsChangedKeywords)
            {
                if (!CustomMessageBox.Question("保存新知检查词操作已经完成，关闭“选择图书目录页面”？\n若点击【是】，将会关闭【选择图书目录】，视频检查工程将会切换到新选择的图书目录", "", "", this))
                {
                    return;
                }
            }

            if (this.SetBookChapterInfoCallBack != null)
            {
                // With no chapter selected, the callback gets (bookId, bookName, "", "", "").
                ChaptersModel _SectionTemp = mSelkectChapterVM.SelectChapterInfo;
                //存在，则取选择的章节信息；不存在，则赋值为空
                string chapterId = _SectionTemp == null ? string.Empty : mSelkectChapterVM.SelectChapterInfo.ID;
                string chapterName = _SectionTemp == null ? string.Empty : mSelkectChapterVM.SelectChapterInfo.Name;
                string keyWords = _SectionTemp == null ? string.Empty : mSelkectChapterVM.SelectChapterInfo.Keywords;

                // Order of the items: book id, book name, chapter id, chapter name, chapter
                // keywords.
                Tuple<string, string, string, string, string> tp = Tuple.Create(mSelkectChapterVM.SelectBookInfo.Id, mSelkectChapterVM.SelectBookInfo.Name, chapterId, chapterName, keyWords);
                this.SetBookChapterInfoCallBack.Invoke(tp);
            }

            ChaptersModel selectModel = mSelkectChapterVM.SelectChapterInfo;
            if (ChaptersSelectedEvent != null)
            {
                System.Collections.Generic.List<string> listChapterId = null;
                if (selectModel != null)
                {
                    // Only a selected chapter yields ids; otherwise the event receives a null
                    // list.
                    listChapterId = mSelkectChapterVM.GetSelectedChapterAndChildIDs(selectModel);
                }

                // The null check above already guards this, so the null-conditional call adds
                // nothing.
                ChaptersSelectedEvent?.Invoke(mSelkectChapterVM.SelectBookInfo.Id, listChapterId);
            }

            this.Close();
        }
        #endregion

        //节点切换
        private void treeSelectChapter_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A selected item that is not a ChaptersModel makes the cast yield null, which clears
            // the chapter selection.
            mSelkectChapterVM.SelectChapterInfo = e.NewValue as ChaptersModel;
        }
        private void TreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            var item = sender as TreeViewItem;
            if (item != null)
            {
                item.BringIntoView();
                // Marking the event handled stops it bubbling to ancestor TreeViewItems, so only
                // the newly selected item is scrolled into view.
                e.Handled = true;
            }
        }

        private void Window_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking it handled stops WPF from moving the window when a touch manipulation
            // reaches its boundary.
            e.Handled = true;
        }

        private void comBoxXD_DropDownOpened(object sender, EventArgs e)
        {
            // Topmost is kept only while the drop-down is open and is reset when it closes.
            this.Topmost = true;
        }

        private void comBoxXD_DropDownClosed(object sender, EventArgs e)
        {
            this.Topmost = false;
        }
    }
}
