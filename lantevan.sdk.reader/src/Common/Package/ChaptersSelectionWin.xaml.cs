/*
 * Lets the user tick chapters of one textbook for export and shows how many are ticked. On load it
 * fetches the flat chapter list on a worker thread, first from local data access and, if that
 * yields nothing, from a web request, and pre-checks the chapter matching the constructor's
 * chapterId. The list is then linked into a tree by parent ID, top-level chapters become the
 * DataContext, checked chapters are disabled, and SelectCount is recomputed, again after each
 * node-title click. Export closes with DialogResult true; the other button closes without setting
 * it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace lantevan.sdk.reader.Common.Package
{
    /// <summary>
    /// ChaptersSelectionWin.xaml 的交互逻辑
    /// </summary>
    public partial class ChaptersSelectionWin : Window
    {
        // Using a DependencyProperty as the backing store for SelectCount.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectCountProperty
            = DependencyProperty.Register("SelectCount", typeof(int), typeof(ChaptersSelectionWin), new PropertyMetadata(0));

        // Using a DependencyProperty as the backing store for SelectedSize.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedSizeProperty
            = DependencyProperty.Register("SelectedSize", typeof(string), typeof(ChaptersSelectionWin), new PropertyMetadata(""));




        /// <summary>
        /// Turns the web response text into a ChaptersResultModel in GetChaptersData.
        /// </summary>
        private JsonHelper mJsHelper = new JsonHelper();
        /// <summary>
        /// Holds only top-level chapters, those with an empty or "0" PId, and becomes the
        /// DataContext once filled.
        /// </summary>
        private ObservableCollection<ChaptersModel> tvList = new ObservableCollection<ChaptersModel>();

        //当前传递进来需要选中后置灰的章节Id
        private string mTbId;
        /// <summary>
        /// Compared with ChaptersModel.ID in InitDataAsync; if nothing matches, no chapter starts
        /// checked or disabled.
        /// </summary>
        private string mChapterId;

        /// <summary>
        /// The whole flat list at every level, null until Window_Loaded assigns it;
        /// SetExportButtonState counts over it.
        /// </summary>
        public ChaptersModelList ChaptersTree { get; set; }

        public string TbId
        {
            get { return mTbId; }
        }

        internal string BookGen { get; set; }

        /// <summary>
        /// 选中的章节数量
        /// </summary>
        public int SelectCount
        {
            get { return (int)GetValue(SelectCountProperty); }
            set { SetValue(SelectCountProperty, value); }
        }

        //选中的总节点大小
        public string SelectedSize
        {
            get { return (string)GetValue(SelectedSizeProperty); }
            set { SetValue(SelectedSizeProperty, value); }
        }

        public ObservableCollection<ChaptersModel> TvList
        {
            get { return tvList; }
            set { tvList = value; }
        }

        #region Public Method
        /// <summary>
        /// Only stores the IDs; all loading waits for Window_Loaded so the constructor stays quick.
        /// </summary>
        public ChaptersSelectionWin(string tbId, string chapterId)
        {
            InitializeComponent();

            mTbId = tbId;
            mChapterId = chapterId;
        }
        #endregion

        #region private Method
        /// <summary>
        /// DragMove throws unless the left button is down, hence the check before calling it.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Being async void, any exception would escape to the dispatcher, so everything is caught
        /// here: it is logged, a message is shown and the window closes. ChaptersTree must be set
        /// before SetExportButtonState, which counts over it, and SetEnableState must run after the
        /// pre-check so that chapter ends up disabled.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var chapterTuple = await InitDataAsync();
                var result = chapterTuple.Item1;
                var dataSource = chapterTuple.Item2;

                ChaptersTree = dataSource;

                InitTreeData(dataSource);

                SetEnableState(dataSource);

                SetExportButtonState();

                if (!result)
                {
                    MessageBus.Default.Send<ToastInfo>(new ToastInfo()
                    {
                        Content = "抱歉，您没有该书籍的下载权限!",
                        IconType = ToastMessageIconType.Error
                    }, SdkConstants.MESSAGEBUS_TOKEN_BOOKCENTER);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                CustomMessageBox.Info("章节列表获取失败，请稍后尝试!");
                this.Close();
            }
        }

        /// <summary>
        /// Counts only IsChecked == true, so false and null both count as unticked; disabled
        /// pre-checked chapters are included. Example: three ticked chapters out of ten, one of
        /// them nested, give SelectCount 3.
        /// </summary>
        private void SetExportButtonState()
        {
            int selcount = ChaptersTree.Count(item => item.IsChecked == true);

            SelectCount = selcount;
        }

        /// <summary>
        /// The lambda runs on a worker thread and replaces result, which is read after the await.
        /// If the lambda throws, the await rethrows into Window_Loaded's catch.
        /// </summary>
        private async Task<Tuple<bool, ChaptersModelList>> InitDataAsync()
        {
            Tuple<bool, ChaptersModelList> result = Tuple.Create<bool, ChaptersModelList>(true, new ChaptersModelList());

            await TaskEx.Run(() =>
            {
                ChaptersModelList sortedChapters = new ChaptersDataAccess().GetChaptersByTbId(mTbId);
                if (sortedChapters == null || sortedChapters.Count == 0)
                {
                    // A null web result becomes an empty list, so the lookup below never runs on
                    // null.
                    sortedChapters = GetChaptersData(mTbId) ?? new ChaptersModelList();
                }

                // Only the first chapter with a matching ID is checked.
                ChaptersModel chapterMdl = sortedChapters.FirstOrDefault(item => item.ID == mChapterId);
                if (chapterMdl != null)
                {
                    chapterMdl.IsChecked = true;
                }

                result = Tuple.Create<bool, ChaptersModelList>(true, sortedChapters);
            });

            return result;
        }

        /// <summary>
        /// A chapter whose PId names an ID missing from the list is neither added to TvList nor
        /// given a ParentChapter. Items are appended without clearing TvList, so a second call
        /// would duplicate the roots.
        /// </summary>
        private void InitTreeData(ChaptersModelList sortedContentChapters)
        {
            //获取一级目录
            foreach (var chapterModel in sortedContentChapters)
            {
                //顶级章节加入树，并递归设置其子章节的父章节
                if (string.IsNullOrEmpty(chapterModel.PId) || chapterModel.PId == "0")
                {
                    ForeachPropertyNode(sortedContentChapters, chapterModel, chapterModel.ID);

                    TvList.Add(chapterModel);
                }
            }

            DataContext = TvList;
        }

        /// <summary>
        /// Returns null when the request or parsing throws (the error is logged), when parsing
        /// yields null, or when Result is anything other than "110"; otherwise returns the parsed
        /// chapter list.
        /// </summary>
        private ChaptersModelList GetChaptersData(string bookId)
        {
            try
            {
                string strJson = WebRequestHelper.HttpGetRequest(string.Format("textbook/clist.json?ids={0}", bookId), 5000, 1, false);

                var mde = mJsHelper.JsonsDeserialize<ChaptersResultModel>(strJson);

                if (mde == null || mde.Result != "110")
                {
                    return null;
                }

                return mde.Chapterlist;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("章节选择页面中获取章节信息失败.[Reason:{0}]", ex));
            }

            return null;
        }

        /// <summary>
        /// Sets IsChecked on each chapter in the given list to whether the current login user's
        /// transfer records contain its ID, so chapters without a record become false. Returns
        /// without changes if the list or the records are null.
        /// </summary>
        private void SetChapterState(ChaptersModelList treeChapters, string strTBId)
        {
            if (treeChapters == null) return;

            string studentId = CommonParamter.Instance.LoginUserId;

            TransferChapterModelList transferedBooks = new TransferChaptersDataAccess().GetTransedChapters(studentId, strTBId);

            if (transferedBooks == null) return;

            foreach (ChaptersModel chapterMdl in treeChapters)
            {
                chapterMdl.IsChecked = transferedBooks.Any(a => a.ChapterId == chapterMdl.ID);
            }
        }

        /// <summary>
        /// Depth-first: children in SubChaptersList are handled before their parent. Only chapters
        /// with IsChecked true are disabled; IsEnabled is never set back to true here.
        /// </summary>
        private void SetEnableState(ChaptersModelList sortedContentChapters)
        {
            if (sortedContentChapters == null || sortedContentChapters.Count == 0) return;

            foreach (ChaptersModel chapterMdl in sortedContentChapters)
            {
                if (chapterMdl.SubChaptersList != null)
                {
                    SetEnableState(chapterMdl.SubChaptersList);
                }

                if (chapterMdl.IsChecked != null)
                {
                    if (chapterMdl.IsChecked.Value)
                        chapterMdl.IsEnabled = false;
                }
            }
        }


        /// <summary>
        /// Each call scans the whole list for children of id and recurses, so parent IDs must form
        /// a tree; a PId cycle would recurse without end. Example: A (ID 1, PId 0), B (ID 2, PId
        /// 1), C (ID 3, PId 2) give B.ParentChapter = A and C.ParentChapter = B.
        /// </summary>
        private void ForeachPropertyNode(ObservableCollection<ChaptersModel> list, ChaptersModel node, string id)
        {
            var eList = list.Where(x => x.PId == id).ToList();//查询上级ID等于指定ID的集合  
            if (eList.Count() >= 0)
            {
                foreach (ChaptersModel chapter in eList)
                {
                    chapter.ParentChapter = node;

                    ForeachPropertyNode(list, chapter, chapter.ID);
                }
            }
        }

        /// <summary>
        /// Adds to SelectCount only nodes that have a non-null SubChaptersList and are both enabled
        /// and checked. It recurses only into children that also have a SubChaptersList, so such a
        /// child is never counted.
        /// </summary>
        private void SumSelectNodesCount(ChaptersModel CurrentNode)
        {
            if (CurrentNode.SubChaptersList != null)
            {
                if (CurrentNode.IsEnabled)
                {
                    if (CurrentNode.IsChecked == true)
                    {
                        SelectCount++;
                    }
                }

                foreach (var chapter in CurrentNode.SubChaptersList)
                {
                    if (chapter.SubChaptersList != null)
                    {
                        SumSelectNodesCount(chapter);
                    }
                }
            }
        }

        /// <summary>
        /// Running total that SumSelectedNodesSize only adds to, so it must be zeroed before a
        /// fresh sum.
        /// </summary>
        double mselectedSize = 0.0;     //需要导出的章节总大小
        /// <summary>
        /// Pre-order walk; each enabled, checked node adds its own TotalSize, even when its parent
        /// was already added. Example: checked parent 2.5 with checked child 1.0 adds 3.5.
        /// </summary>
        private void SumSelectedNodesSize(ChaptersModel CurrentNode)
        {
            if (CurrentNode == null) return;

            if (CurrentNode.IsEnabled)
            {
                if (CurrentNode.IsChecked == true)
                {
                    //选中的大小
                    mselectedSize += Convert.ToDouble(CurrentNode.TotalSize);
                }
            }

            if (CurrentNode.SubChaptersList != null && CurrentNode.SubChaptersList.Count() > 0)
            {
                foreach (var chapter in CurrentNode.SubChaptersList)
                {
                    SumSelectedNodesSize(chapter);
                }
            }
        }

        private void mNodeTitle_Click(object sender, RoutedEventArgs e)
        {
            // Recounts the whole list after any title click.
            SetExportButtonState();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException.
            DialogResult = true;
            this.Close();
        }
        #endregion

        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the preview event handled stops the bubbling right-button event, so the item
            // under the pointer gets focus first.
            TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Walks visual parents until the runtime type equals T exactly, so a type derived from T
        /// does not match. Returns null when the root is passed without a match.
        /// </summary>
        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);
            return source;
        }

        private void root_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;       //不支持触摸弹开机制；
        }
    }
}
