/*
 * Hosts a textbook combo box and a chapter tree for choosing a book and a chapter. A book list
 * fills LstBook, the chosen book's chapters come from chapterDA, the target chapter is flagged
 * IsSelected in both the tree and its flat list, and the result becomes the tree's DataContext.
 * Selecting a tree item writes that chapter into ChapterList.Model and passes it to
 * ChanpterSelectChangedCallBack. It then runs SelectChapterCommand with the chapter id plus its
 * selected descendant ids, which are also kept in ChapterIds. The host pushes state in through
 * SetBookList, SetBookChapterInfo or SetBookInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using SELMELIO.Models;
using SELMELIO.CalveNix;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// ChapterControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChapterControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for BookId, IsUsePinyinFont and SelectedBook, whose setters raise
        /// PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        private string mBookId;
        private bool mIsUsePinyinFont;
        private TextBookIdNameModel mSelectedBook;

        #region 依赖属性
        /// <summary>
        /// 章节信息
        /// </summary>
        public static readonly DependencyProperty ChapterInfoProperty =
            DependencyProperty.Register("ChapterInfo", typeof(BookChaptersInfo), typeof(ChapterControl), new PropertyMetadata(new BookChaptersInfo(), ProtertyChangeCallback));
        public BookChaptersInfo ChapterInfo
        {
            get { return (BookChaptersInfo)GetValue(ChapterInfoProperty); }
            set
            {
                SetValue(ChapterInfoProperty, value);
            }
        }

        /// <summary>
        /// 切换章节命令
        /// </summary>
        public static readonly DependencyProperty SelectChapterCommandProperty =
            DependencyProperty.Register("SelectChapterCommand", typeof(ICommand), typeof(ChapterControl), new PropertyMetadata(null));

        public ICommand SelectChapterCommand
        {
            get { return (ICommand)GetValue(SelectChapterCommandProperty); }
            set
            {
                SetValue(SelectChapterCommandProperty, value);
            }
        }

        /// <summary>
        /// 教材列表
        /// </summary>
        public static readonly DependencyProperty LstBookProperty = DependencyProperty.Register(
            "LstBook", typeof(ObservableCollection<TextBookIdNameModel>), typeof(ChapterControl), new PropertyMetadata(new ObservableCollection<TextBookIdNameModel>()));

        public ObservableCollection<TextBookIdNameModel> LstBook
        {
            get { return (ObservableCollection<TextBookIdNameModel>)GetValue(LstBookProperty); }
            set
            {
                SetValue(LstBookProperty, value);
            }
        }


        /// <summary>
        /// 界面布局刷新
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; does nothing when no handler is attached.
        /// </summary>
        private void OnPropertyRaised(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        #endregion

        public ChapterControl()
        {
            // Gives each control its own collection before the XAML loads. Without it,
            // LstBook.Clear and Add would change the shared registration default and affect every
            // other ChapterControl.
            SetValue(LstBookProperty, new ObservableCollection<TextBookIdNameModel>());
            InitializeComponent();
        }

        private ChaptersDataAccess chapterDA;
        /// <summary>
        /// Set to the hosting window when the control loads.
        /// </summary>
        private Window owner;
        
        /// <summary>
        /// The list passed to ChanpterSelectChangedCallBack; its Model is overwritten with the
        /// chapter the user picks.
        /// </summary>
        public ChaptersModelList ChapterList { get; set; }
        public ChanpterSelectChanged ChanpterSelectChangedCallBack { get; set; }

        public bool IsUsePinyinFont
        {
            get { return mIsUsePinyinFont; }
            set
            {
                mIsUsePinyinFont = value;
                OnPropertyRaised("IsUsePinyinFont");
            }
        }

        public TextBookIdNameModel SelectedBook
        {
            get { return mSelectedBook; }
            set
            {
                mSelectedBook = value;
                OnPropertyRaised("SelectedBook");
            }
        }

        /// <summary>
        /// 教材id
        /// </summary>
        public string BookId
        {
            get { return mBookId; }
            set
            {
                mBookId = value;
                OnPropertyRaised("BookId");
            }
        }

        /// <summary>
        /// 教材名称
        /// </summary>
        public string BookName { get; private set; }

        /// <summary>
        /// 当前章节ids
        /// </summary>
        public List<string> ChapterIds { get; private set; }

        /// <summary>
        /// 当前章节name
        /// </summary>
        public string ChapterName { get; private set; }



        /// <summary>
        /// 当前学段
        /// </summary>
        public string XD { get; private set; }

        public string XK { get; private set; }

        public string CurPublisher { get; private set; }

        /// <summary>
        /// 是否显示授权数据
        /// </summary>
        public bool IsShowAuthorizeData { get; set; }

        #region 事件处理

        /// <summary>
        /// 窗口加载界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChapterControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only when the hosting window's title is the word-study title does loading push
            // ChapterList to the callback. Its Model is forced to ThirdLevel first, so ChapterList
            // and its Model must already be set when a callback exists.
            owner = Window.GetWindow(this);
            if (Window.GetWindow(this).Title == "单词学习")
            {
                //处理选择菜单
                if (ChanpterSelectChangedCallBack != null)
                {
                    ChapterList.Model.Level = ChapterModelLevelType.ThirdLevel;
                    ChanpterSelectChangedCallBack(ChapterList);
                }
            }
        }


        /// <summary>
        /// combbox选择改变处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CombBook_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads SelectedBook rather than the event arguments, and does nothing while no book
            // is selected.
            if (SelectedBook != null)
            {
                //获取章节
                var chapterid = GetChapteridByBookId(SelectedBook.book_id);
                GetChaptersByTbId(SelectedBook.book_id, chapterid);
            }

        }

        /// <summary>
        /// 获取章节
        /// </summary>
        private void GetChaptersByTbId(string strTbId, string chapterId)
        {
            // A null result leaves the current tree and its DataContext untouched. With a null
            // chapterId, the root model's mid is used, so the root chapter ends up selected.
            var data = chapterDA.GetChaptersByTbId(strTbId);
            if (data == null)
            {
                return;
            }
            if (chapterId == null)
            {
                chapterId = data.model.mid;
            }

            // Selection flags are set before the DataContext assignment, so the tree is first
            // shown with the target chapter already selected. The root is marked FirstLevel at the
            // same point.
            ForeachPropertyNode(data, data.model, chapterId);
            data.model.Level = ChapterModelLevelType.FirstLevel;
            treeSelectChapter.DataContext = data;
        }

        /// <summary>
        /// 添加是否选中
        /// </summary>
        /// <param name="list"></param>
        /// <param name="node"></param>
        /// <param name="id"></param>
        private void ForeachPropertyNode(ChaptersModelList list, ChaptersModel node, string id)
        {
            // Marks the node whose mid equals id, then scans the whole flat list again on every
            // recursive call. For a tree of three nodes, list.lists is scanned three times. Flags
            // are only ever set to true, never cleared, so chapters selected by an earlier pass
            // stay selected.
            if (node.mid == id)
            {
                node.IsSelected = true;
            }
            foreach (var model in list.lists)
            {
                if (model.mid == id)
                {
                    model.IsSelected = true;
                }

            }
            // Recursion stops at leaves, where children is null.
            if (node.children == null)
            {
                return;
            }
            foreach (var model in node.children)
            {
                ForeachPropertyNode(list, model, id);
            }

        }

        /// <summary>
        /// 章节选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeSelectChapter_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        /// <summary>
        /// 章节选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            // Handles the routed selection event from whichever TreeViewItem raised it, and acts
            // only when that item's DataContext is a ChaptersModel.
            if ((e.OriginalSource as TreeViewItem).DataContext is ChaptersModel)
            {
                var currentChapter = (e.OriginalSource as TreeViewItem).DataContext as ChaptersModel;
                if (currentChapter == null)
                {
                    return;
                }

                //处理选择菜单
                if (ChanpterSelectChangedCallBack != null)
                {
                    // The callback runs before the command, and both see the same chapter.
                    ChapterList.Model = currentChapter;
                    ChanpterSelectChangedCallBack(ChapterList);
                }

                if (SelectChapterCommand != null)
                {
                    var list = GetSelectedChapterAndChildIDs(currentChapter);
                    SelectChapterCommand.Execute(list);
                }
                // Marking the event handled stops it from reaching handlers further up that do not
                // opt in to handled events.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 当前章节更改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject source = e.OriginalSource as DependencyObject;
            // Walks up the visual tree from the clicked element, such as a text block inside the
            // item template, to the nearest TreeViewItem.
            while (source != null && !(source is TreeViewItem))
            {
                source = VisualTreeHelper.GetParent(source);
            }
            TreeViewItem treeViewItem = source as TreeViewItem;
            if (treeViewItem != null)
            {
                // In WPF, focusing a TreeViewItem selects it, so the click still selects the item.
                // Marking the preview event handled suppresses the item's default mouse handling.
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 获取选中章节及下面子章节id
        /// </summary>
        /// <param name="currentChapter"></param>
        /// <returns></returns>
        public List<string> GetSelectedChapterAndChildIDs(ChaptersModel currentChapter)
        {
            List<string> selectedChapters = new List<string>();

            // The chapter's own id always comes first. Descent happens only for a Unit-level
            // chapter that has children, and only through children flagged IsSelected. Example:
            // Unit U has children A (selected) and B (not), and A, which is not a Unit, has a
            // selected child A1; the result is [U, A].
            selectedChapters.Add(currentChapter.mid);
            if (currentChapter.children != null && currentChapter.children.Count > 0 && ChapterModelLevelType.Unit == currentChapter.Level)
            {
                foreach (var childChapter in currentChapter.children)
                {
                    if (childChapter.IsSelected)
                    {
                        selectedChapters.AddRange(GetSelectedChapterAndChildIDs(childChapter));
                    }
                }
            }

            // Each recursive call also assigns ChapterIds, but the outermost call runs last, so
            // ChapterIds ends up as a copy of the full list. Changes a command makes to the
            // returned list do not reach ChapterIds.
            ChapterIds = new List<string>(selectedChapters);
            return selectedChapters;
        }

        /// <summary>
        /// 打开设置界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 设置界面选择重置
        /// </summary>
        /// <param name="lstBookData">数据</param>
        /// <param name="xd"></param>
        /// <param name="xk"></param>
        /// <param name="chapterId"></param>
        /// <param name="publisher"></param>
        private void SetBookInfo(List<TextBookInfoModel> lstBookData, string xd, string xk, string chapterId, string publisher)
        {
            // Returns without changes when the data is empty or no entry has isOn set, so LstBook
            // keeps its earlier contents in those cases.
            if (lstBookData == null || lstBookData.Count == 0)
            {
                return;
            }

            if (lstBookData.FindAll(o => o.isOn == true).Count == 0)
            {
                //从单词选择界面打开设置界面不更改数据
                return;
            }

            // Rebuilds LstBook in place with only the enabled books, in input order.
            LstBook.Clear();
            foreach (var textBookInfoModel in lstBookData)
            {
                if (textBookInfoModel.isOn)
                {
                    LstBook.Add(textBookInfoModel);
                }
            }

            CurPublisher = publisher;

            if (xd != XD || xk != XK)
            {
                XD = xd;
                XK = xk;
            }

            // Chooses the book by the current BookId, so BookId must already be set and present
            // among the enabled books. BookName is then read from that selection.
            SelectedBook = (from model in LstBook where model.book_id == BookId select model).FirstOrDefault();

            BookName = SelectedBook.book_name;

            // An empty or null chapterId falls back to the id from GetChapteridByBookId for the
            // selected book.
            if (string.IsNullOrEmpty(chapterId))
            {
                //获取默认值
                chapterId = GetChapteridByBookId(SelectedBook.book_id);
            }
            GetChaptersByTbId(SelectedBook.book_id, chapterId);
        }


        /// <summary>
        /// 设置当前章节
        /// </summary>
        /// <param name="bookid">教材id</param>
        /// <param name="bookName">教材名称</param>
        /// <param name="xd">学段</param>
        /// <param name="xk">学科</param>
        /// <param name="chapterId">章节id</param>
        public void SetBookChapterInfo(string bookid, string bookName, string xd, string xk, string chapterId)
        {
            // Looks up the book again only when the selection is missing or refers to a different
            // id. A bookid that is not in LstBook leaves SelectedBook null.
            if (SelectedBook == null || SelectedBook.book_id != bookid)
            {
                SelectedBook = (from model in LstBook where model.book_id == bookid select model).FirstOrDefault();
            }

            if (bookName != BookName)
            {
                BookName = bookName;
                // The combo box is matched by name, not id, and left as it is when no book has
                // that name.
                var model = (from mode in LstBook where mode.book_name == bookName select mode).FirstOrDefault();
                if (model != null)
                {
                    combBook.SelectedItem = model;
                }
            }

            BookId = bookid;

            // Chapters load last, after any combo box change above, so the tree reflects the
            // chapterId passed in here. XD and XK are assigned afterwards, unconditionally.
            GetChaptersByTbId(bookid, chapterId);
            XD = xd;
            XK = xk;
        }

        /// <summary>
        /// 设置教材列表
        /// </summary>
        /// <param name="listBook"></param>
        public void SetBookList(ObservableCollection<TextBookIdNameModel> listBook)
        {
            // Fills the list only while it is empty; once it holds any book, later calls change
            // nothing.
            if (LstBook != null && LstBook.Count > 0)
            {
                return;
            }

            foreach (var textBookIdNameModel in listBook)
            {
                // Skips any book whose book_id is already in LstBook, so duplicates in the input
                // are added once.
                var model = (from model1 in LstBook where model1.book_id == textBookIdNameModel.book_id select model1).FirstOrDefault();
                if (model == null)
                {
                    LstBook.Add(textBookIdNameModel);
                }
            }
            // The count checked is the input's, not LstBook's. Two entries sharing one book_id add
            // a single book but select nothing.
            if (listBook.Count==1)
            {
                SelectedBook = listBook.FirstOrDefault();
                if (SelectedBook != null)
                {
                    //获取章节
                    var chapterid = GetChapteridByBookId(SelectedBook.book_id);
                    GetChaptersByTbId(SelectedBook.book_id, chapterid);
                }
            }

        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void ClearData()
        {
            // Empties the existing ChapterIds list in place rather than replacing it.
            if (ChapterIds != null)
            {
                ChapterIds.Clear();
            }
            // Empties the tree by clearing its DataContext. The XAML binding stays in place, so a
            // later change of DataContext refills the tree.
            treeSelectChapter.DataContext = null;
            // Clearing the command stops tree selections from executing it until the property is
            // set again.
            SelectChapterCommand = null;
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ProtertyChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// 从教材IDs获取教材列表
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<TextBookIdNameModel> GetBookList()
        {
            // Returns null when there are no BookIds; otherwise it returns a new collection of the
            // entries with isOn set.
            if (ChapterInfo.BookIds == null || ChapterInfo.BookIds.Count == 0)
            {
                return null;
            }

            var screenType = ChapterInfo.ScreenType;

            var lstIds = ChapterInfo.BookIds.FindAll(o => o.isOn);
            var lstBook = new ObservableCollection<TextBookIdNameModel>();
            foreach (var textBookInfoModel in lstIds)
            {
                lstBook.Add(textBookInfoModel);
            }

            // Once BookIds has entries, every return path yields the same filtered collection; the
            // comparison with LstBook only decides which return statement is reached.
            if (lstBook.Count > 0 && LstBook != null && screenType != ScreenType.MiniScreen)
            {
                if (LstBook.Count != lstBook.Count)
                {
                    return lstBook;

                }
                foreach (var textBookIdNameModel in lstBook)
                {
                    var model = (from model1 in LstBook where model1.book_id == textBookIdNameModel.book_id select model1).FirstOrDefault();
                    if (model == null)
                    {
                        return lstBook;
                    }
                }
            }
            return lstBook;
        }
        #endregion



    }
}
