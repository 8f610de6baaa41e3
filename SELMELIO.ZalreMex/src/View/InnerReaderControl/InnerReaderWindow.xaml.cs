/*
 * Hosts a reader-side resource panel that switches among four child views from a menu: my textbook
 * resources (myresregion), subscribed textbooks, shared resources and shared textbooks. A menu
 * click goes to MenuNavigateTo, which hides the other three views, shows one, and loads it for the
 * login user and TextBookID. For the resource views it also passes the chapters on the reader's
 * current page or page spread, then it sends a tracking event. Chapter data is read from the
 * application's MainWindow and its MainWindowViewModel. TextBookID should be set before
 * LoadMyResData, ReLoadCurData or any menu click, since every view and chapter lookup reads it.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    /// <summary>
    /// InnerReaderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InnerReaderWindow : Window
    {
        /// <summary>
        /// Backing list for the menu ListBox; it is filled in the Loaded handler, so it stays empty
        /// until the window has loaded.
        /// </summary>
        private List<MenuItemModel> mMyResMenuLst;
        private string _TextBookId;
        /// <summary>
        /// Target of OpenSubscibeBook; open requests raised by the child textbook controls reach
        /// the window's owner only when this is assigned.
        /// </summary>
        public OpenSubscibeBookHandler OnOpenSubscibeBook;

        /// <summary>
        /// Changing this does not refresh the visible view by itself; call ReLoadCurData or
        /// navigate again to load data for the new textbook.
        /// </summary>
        public string TextBookID
        {
            get { return this._TextBookId; }
            set { this._TextBookId = value; }
        }

        public InnerReaderWindow()
        {
            this.mMyResMenuLst = new List<MenuItemModel>();
            InitializeComponent();
            this.ShowInTaskbar = false;
            // Menu items and child-control callbacks are set up in the Loaded handler rather than
            // here.
            this.Loaded += InnerReaderWindow_Loaded;

        }

        private void InnerReaderWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化菜单
            mMyResMenuLst.Add(new MenuItemModel("mnuMyBookResource", "我的教材资源", MainMenuEnums.MyTextBookResources, 20));
            // Only the MainMenuEnums value is read by MenuNavigateTo and ReLoadCurData; that value
            // decides which view an item opens.
            mMyResMenuLst.Add(new MenuItemModel("mnuSharedTextBook", "我的学科资源", MainMenuEnums.SubscibeTextBook, 20));
            mMyResMenuLst.Add(new MenuItemModel("mnuMyBookResource", "我收藏的资源", MainMenuEnums.ShareResource, 20));
            mMyResMenuLst.Add(new MenuItemModel("mnuSharedTextBook", "共享给我的资源", MainMenuEnums.SubscibeCourse, 20));
            // A plain List raises no change notifications, so items added after this binding would
            // not appear in the menu.
            this.lsbMyResMenu.ItemsSource = this.mMyResMenuLst;
            // Both textbook controls route open requests through OpenSubscibeBook, which forwards
            // them to OnOpenSubscibeBook.
            ucMySubscibeTB.OnOpenSubscibeBook = new OpenSubscibeBookHandler(OpenSubscibeBook);
            ucShareTextbook.OnOpenSubscibeBook = new OpenSubscibeBookHandler(OpenSubscibeBook);
            // Toasts from the shared textbook view are published on MessageBus.Default by
            // ShowInfo, so this window does not display them itself.
            ucShareTextbook.ShowInfoCallBack = new ShowInfo(ShowInfo);
        }


        private void ShowInfo(ToastInfo toastInfo)
        {
            MessageBus.Default.Send(toastInfo);
        }
        /// <summary>
        /// 显示订阅的教材
        /// </summary>
        private void ShowMySubscribes()
        {
            try
            {
                // Hides the other three views first so that only one view is visible; each Show
                // method follows the same pattern.
                ucSharedRes.Visibility = Visibility.Hidden;
                myresregion.Visibility = Visibility.Hidden;
                ucShareTextbook.Visibility = Visibility.Hidden;
                ucMySubscibeTB.Visibility = Visibility.Visible;

                // Failures while loading are logged and reported in a message box owned by this
                // window, so the window stays open.
                this.ucMySubscibeTB.InitData(CommonParamter.Instance.LoginUserId, TextBookID);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("显示我订阅的教材资源出错" + ex.ToString());
                CustomMessageBox.Info("显示我订阅的教材资源出错", "确定", "", this);

            }
        }
        /// <summary>
        /// 显示共享的教材
        /// </summary>
        private void ShowSharedTextBooks()
        {
            try
            {
                ucSharedRes.Visibility = Visibility.Hidden;
                myresregion.Visibility = Visibility.Hidden;
                ucMySubscibeTB.Visibility = Visibility.Hidden;
                ucShareTextbook.Visibility = Visibility.Visible;
                // Unlike the subscribed view, this view is also scoped by the user's organization
                // ID.
                this.ucShareTextbook.InitData(CommonParamter.Instance.LoginUserId, CommonParamter.Instance.OrgID, TextBookID);
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("显示我订阅的教材资源出错" + ex.ToString());
                CustomMessageBox.Info("显示我订阅的教材资源出错", "确定", "", this);

            }
        }

        /// <summary>
        /// 显示当前教材章节的我的资源
        /// </summary>
        private void ShowMyResources()
        {
            try
            {
                this.myresregion.Visibility = Visibility.Visible;
                this.ucShareTextbook.Visibility = Visibility.Hidden;
                this.ucSharedRes.Visibility = Visibility.Hidden;
                this.ucMySubscibeTB.Visibility = Visibility.Hidden;

                // The parameter is rebuilt on every call, so the view follows whatever page the
                // reader is on at that moment.
                MyResourceParamter tmpParamter = GetMyResParamter();
                this.myresregion.InitData(true, tmpParamter);

            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("显示我的资源出错" + ex.ToString());
                CustomMessageBox.Info("显示我的资源出错", "确定", "", this);
            }
        }

        /// <summary>
        /// This method has no try/catch, so exceptions from the chapter lookup or InitData reach
        /// the caller of MenuNavigateTo.
        /// </summary>
        private void ShowSharedResources()
        {
            myresregion.Visibility = Visibility.Hidden;
            ucShareTextbook.Visibility = Visibility.Hidden;
            ucMySubscibeTB.Visibility = Visibility.Hidden;
            ucSharedRes.Visibility = Visibility.Visible;
            string strChapterId, strChapterNm;
            MyResourceParamter tmpParamter = GetMyResParamter();
            GetChapterInfo(out  strChapterId, out  strChapterNm);
            // Uses the chapter ID list and display name from GetMyResParamter; on a double-page
            // spread that covers two chapters, both IDs are passed.
            ucSharedRes.InitData(CommonParamter.Instance.LoginUserId, TextBookID, tmpParamter.LstChapteID, tmpParamter.DisplayName);
        }

        /// <summary>
        /// 获阅读器 当前页的章节信息
        /// </summary>
        /// <returns></returns>
        private bool GetChapterInfo(out string chapterId, out string chapterName)
        {
            // Both outputs start as null; the method returns false when the main window or its
            // view model is not of the expected type.
            chapterId = null;
            chapterName = null;
            MainWindow window = Application.Current.MainWindow as MainWindow;
            if (null == window)
            {
                return false;
            }
            MainWindowViewModel mainWindowViewModel = window.DataContext as MainWindowViewModel;
            if (null == mainWindowViewModel)
            {
                return false;
            }
            mainWindowViewModel.GetChapterIDName(TextBookID, window.GetCurPageNum(), out chapterId, out chapterName);
            // Returns true only when the view model produced a non-empty chapter ID for the
            // current page.
            return !string.IsNullOrEmpty(chapterId);
        }

        /// <summary>
        /// 打开订阅的教材
        /// </summary>
        /// <param name="objUserId"></param>
        /// <param name="fdfPath"></param>
        public void OpenSubscibeBook(string objUserId, string fdfPath)
        {
            // Does nothing when no handler is assigned.
            if (OnOpenSubscibeBook != null)
            {
                OnOpenSubscibeBook(objUserId, fdfPath);
            }
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadMyResData()
        {

            // Loads the my-resources data before making the view visible; index 0 is the first
            // menu item added on Loaded, MyTextBookResources.
            MyResourceParamter tmpParamter = GetMyResParamter();
            myresregion.InitData(true, tmpParamter);
            this.lsbMyResMenu.SelectedIndex = 0;
            this.ucShareTextbook.Visibility = Visibility.Hidden;
            this.ucSharedRes.Visibility = Visibility.Hidden;
            this.ucMySubscibeTB.Visibility = Visibility.Hidden;
            this.myresregion.Visibility = Visibility.Visible;

        }

        public void ReLoadCurData()
        {
            // Reloads only the view for the selected menu item and leaves visibility unchanged;
            // returns at once when nothing is selected.
            MenuItemModel tmpMenuItem = this.lsbMyResMenu.SelectedItem as MenuItemModel;
            if (tmpMenuItem == null)
            {
                return;
            }
            string strChapterId, strChapterNm;
            // Built before the switch, so the chapter lookup runs even for cases that do not use
            // the parameter.
            MyResourceParamter tmpParamter = GetMyResParamter();
            switch (tmpMenuItem.PageIndex)
            {
                case MainMenuEnums.MyTextBookResources:
                    myresregion.InitData(true, tmpParamter);
                    break;
                case MainMenuEnums.SubscibeTextBook:
                    this.ucMySubscibeTB.InitData(CommonParamter.Instance.LoginUserId, TextBookID);
                    break;
                case MainMenuEnums.ShareResource:
                    GetChapterInfo(out  strChapterId, out  strChapterNm);
                    ucSharedRes.InitData(CommonParamter.Instance.LoginUserId, TextBookID, tmpParamter.LstChapteID, tmpParamter.DisplayName);
                    break;
                case MainMenuEnums.SubscibeCourse:
                    this.ucShareTextbook.InitData(CommonParamter.Instance.LoginUserId, CommonParamter.Instance.OrgID, TextBookID);
                    break;
                // No menu item is created for SubscibeSouce, and this case loads nothing.
                case MainMenuEnums.SubscibeSouce:
                    break;
            }
        }
        /// <summary>
        /// 菜单点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lsbMyMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // The sender must be a ListBoxItem, so the handler has to be attached to the items
            // rather than to the ListBox itself, or it returns without navigating.
            ListBoxItem selection = sender as ListBoxItem;
            if (selection == null)
            {
                return;
            }

            MenuItemModel tmpMenuItem = selection.DataContext as MenuItemModel;
            if (tmpMenuItem == null)
            {
                return;
            }
            MenuNavigateTo(tmpMenuItem.PageIndex);
        }
        /// <summary>
        ///  菜单点击后切换页面
        /// </summary>
        /// <param name="menuIndex"></param>
        void MenuNavigateTo(MainMenuEnums menuIndex)
        {
            // Each listed entry shows its view first and then records an event carrying the
            // textbook ID and origin "R". SubscibeSouce does nothing, and any other value falls
            // back to my resources without recording an event.
            switch (menuIndex)
            {
                case MainMenuEnums.MyTextBookResources:
                    ShowMyResources();
                    SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity
                    {
                        ActionId = ReaderActionType.LOAD_RES_M_RES,
                        Passive = TextBookID,
                        FromPos = "R"
                    });
                    break;
                case MainMenuEnums.SubscibeTextBook:
                    ShowMySubscribes();
                    SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity
                    {
                        ActionId = ReaderActionType.LOAD_RES_M_SUBS,
                        Passive = TextBookID,
                        FromPos = "R"
                    });
                    break;
                case MainMenuEnums.ShareResource:
                    // ShareResource opens ucSharedRes and SubscibeCourse opens ucShareTextbook;
                    // keep this mapping in step with the menu items added on Loaded.
                    this.ShowSharedResources();
                    SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity
                    {
                        ActionId = ReaderActionType.LOAD_RES_M_LESSON,
                        Passive = TextBookID,
                        FromPos = "R"
                    });
                    break;
                case MainMenuEnums.SubscibeCourse:
                    this.ShowSharedTextBooks();
                    SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity
                    {
                        ActionId = ReaderActionType.LOAD_RES_M_COURSE,
                        Passive = TextBookID,
                        FromPos = "R"
                    });
                    break;
                case MainMenuEnums.SubscibeSouce:
                    break;
                default:
                    ShowMyResources();
                    break;

            }
        }
        /// <summary>
        /// 重置资源库菜单
        /// </summary>
        public void ResetMenuEnabel()
        {
            // Only enables or disables the menu; the view already showing stays visible either
            // way.
            if (!CommonParamter.Instance.IsSeeMyBook)
            {
                this.lsbMyResMenu.IsEnabled = false;
            }
            else
            {
                this.lsbMyResMenu.IsEnabled = true;
            }

        }

        private MyResourceParamter GetMyResParamter()
        {
            // IsDrag and IsInnerFlg are set to true for every view built from this parameter.
            MyResourceParamter tmpresource = new MyResourceParamter();
            tmpresource.BookID = TextBookID;
            tmpresource.IsDrag = true;
            tmpresource.IsInnerFlg = true;
            string strBookName = string.Empty;
            List<ChapterInfoModel> lstChapters = GetChapterInfo(ref strBookName);
            // With no chapters found, LstChapteID and DisplayName keep their default values.
            if (lstChapters != null && lstChapters.Count > 0)
            {
                tmpresource.LstChapteID = lstChapters.Select(p => p.ChapterID).ToList();

                if (lstChapters.Count > 1)
                {
                    // Example: book "B" with chapters "C1" and "C2" gives "BC1、C2"; at most two
                    // chapters can be found, one for each side of a spread.
                    tmpresource.DisplayName = string.Format("{0}{1}、{2}", strBookName, lstChapters[0].ChapterName, lstChapters[1].ChapterName);

                }
                else
                {
                    tmpresource.DisplayName = string.Format("{0}{1}", strBookName, lstChapters[0].ChapterName);
                }
            }
            return tmpresource;
        }
        /// <summary>
        /// 获阅读器 当前页的章节信息
        /// </summary>
        /// <returns></returns>
        private List<ChapterInfoModel> GetChapterInfo(ref string BookName)
        {
            // Returns an empty list instead of null when the main window or its view model is
            // unavailable; BookName is then left unchanged.
            List<ChapterInfoModel> retList = new List<ChapterInfoModel>();
            MainWindow window = Application.Current.MainWindow as MainWindow;
            if (null == window)
            {
                return retList;
            }
            MainWindowViewModel mainWindowViewModel = window.DataContext as MainWindowViewModel;
            if (null == mainWindowViewModel)
            {
                return retList;
            }
            // The book name is set before the page lookups, so it is filled in even when no
            // chapter is found.
            BookName = TextBookInfoDataHelper.GetTextBookName(TextBookID);
            int pageNo = window.GetCurPageNum();

            // Page numbers of zero or below skip the left page, but the right page is still looked
            // up in double-sheet mode.
            if (pageNo > 0)
            {
                Tuple<string, string, string> tupleInfo = mainWindowViewModel.GetChapterInfo(TextBookID, pageNo);
                if (tupleInfo != null)
                {
                    retList.Add(new ChapterInfoModel
                    {
                        ChapterID = tupleInfo.Item1,
                        ChapterName = tupleInfo.Item2
                    });
                }
            }
            //处理双栏
            if (window.ucTBReader.ucReader.IsDoubleSheet())
            {
                int RightPageNo = window.GetDoubleRightPageNum();
                Tuple<string, string, string> tupleInfo = mainWindowViewModel.GetChapterInfo(TextBookID, RightPageNo);
                // The right page is added only if its chapter differs from the left page's, so a
                // spread within one chapter gives one entry; if the left page gave none, the right
                // page's chapter is the only entry.
                if (tupleInfo != null && !retList.Any(p => p.ChapterID == tupleInfo.Item1))
                {
                    retList.Add(new ChapterInfoModel
                    {
                        ChapterID = tupleInfo.Item1,
                        ChapterName = tupleInfo.Item2
                    });
                }
            }
            return retList;
        }
        private void lsbMyResMenu_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                // Marking right-button presses as handled in the tunneling phase stops them from
                // reaching the list and its items, so right clicks select nothing.
                e.Handled = true;
            }
        }
    }
}
