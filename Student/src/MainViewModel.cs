/*
 * Acts as the view model for the student main window. It holds bindable state for the left menu,
 * the My Center sub-menu, the book shelf (four books per page), the popups and the on-class
 * banner, and it turns menu clicks into page changes. The constructor builds the menus, subscribes
 * to the book SDK's list, status, notice and download callbacks, and registers a message-hub
 * handler for shelf switching. SwitchMenu is the central navigation path: it gates class-related
 * pages on IsAudited, then sets CurrentPage, CurrentMyCenterPage, the titles and the check marks.
 * For the home page it calls CheckOnClass, which refreshes IsAudited, the on-class state and
 * homework visibility. The shelf shows a slice of AllBookStoreList, and currentShelfPage and the
 * left and right visibility flags are kept in step by SetPageBtns and the two paging commands.
 */
using DigiBook;
using DigiBook.DataTrack;
using DigiBook.SDK.Context;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Student.Dialog;
using Student.Entity;
using Student.Entity.DataTrack;
using MyMessageHub;
using Student.Util.HttpEngine;
using System;
using WeldeRo;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Util.DB.Entity;
using Thickness = System.Windows.Thickness;

namespace Student
{
    /// <summary>
    /// Derives from MvvmLight's ViewModelBase; every bindable property below notifies through its
    /// RaisePropertyChanged or Set.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only in the constructor, to fetch the menu lists through callbacks.
        /// </summary>
        private readonly IDataService _dataService;

        #region Properties
        private ObservableCollection<Book> LastList;

        #region 数字书架配置
        /// <summary>
        /// Holds only the page of the shelf now on screen, at most four books; the full list is
        /// AllBookStoreList.
        /// </summary>
        private ObservableCollection<Book> _bookStoreList = new ObservableCollection<Book>();

        public ObservableCollection<Book> bookStoreList
        {
            get { return _bookStoreList; }
            // IsEmptyShelf is recomputed only when a new collection is assigned here. The Clear
            // and Add calls in the paging commands change the same collection in place and leave
            // IsEmptyShelf as it was.
            set
            {
                _bookStoreList = value;
                if (_bookStoreList.Count == 0)
                {
                    IsEmptyShelf = true;
                }
                else
                {
                    IsEmptyShelf = false;
                }
                RaisePropertyChanged(() => bookStoreList);
            }
        }

        /// <summary>
        /// False while the first shelf page is shown; SetPageBtns and the two paging commands set
        /// it.
        /// </summary>
        public bool _ShelfLeftVisible;

        public bool ShelfLeftVisible
        {
            get { return _ShelfLeftVisible; }
            set
            {
                _ShelfLeftVisible = value;
                RaisePropertyChanged(() => ShelfLeftVisible);
            }
        }

        /// <summary>
        /// True while AllBookStoreList has books beyond the current page of four.
        /// </summary>
        public bool _ShelfRightVisible;


        public bool ShelfRightVisible
        {
            get { return _ShelfRightVisible; }
            set
            {
                _ShelfRightVisible = value;
                RaisePropertyChanged(() => ShelfRightVisible);
            }
        }

        /// <summary>
        /// Starts true, so the shelf reads as empty until the SDK first reports a book list.
        /// </summary>
        private bool _IsEmptyShelf=true;

        public bool IsEmptyShelf
        {
            get { return _IsEmptyShelf; }
            set {
                _IsEmptyShelf = value;
                RaisePropertyChanged(() => IsEmptyShelf);
            }
        }
        #endregion
        #region 页面右边主框线显示
        /// <summary>
        /// SwitchMenu sets this to zero for the home page and to a 20-unit right edge for every
        /// other page.
        /// </summary>
        public Thickness _MainBorderThickness;

        public Thickness MainBorderThickness
        {
            get { return _MainBorderThickness; }
            set
            {
                _MainBorderThickness = value;
                RaisePropertyChanged(() => MainBorderThickness);
            }
        }
        #endregion

        private MyCenterPage _CurrentMyCenterPage;

        public MyCenterPage CurrentMyCenterPage
        {
            get { return _CurrentMyCenterPage; }
            set
            {
                // The equality guard skips the notification when the page does not change. Most
                // other setters in this class notify on every assignment, even when the value is
                // the same.
                if (_CurrentMyCenterPage == value)
                {
                    return;
                }
                _CurrentMyCenterPage = value;
                RaisePropertyChanged(() => CurrentMyCenterPage);
            }
        }

        public bool _IsBusy;


        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        private string _LoadingMsg;
        public string LoadingMsg
        {
            get { return _LoadingMsg; }
            set
            {
                _LoadingMsg = value;
                RaisePropertyChanged(() => LoadingMsg);
            }
        }


        public bool _IsOpenPopup;
        public bool _IsOpenSettingPopup;

        public bool IsOpenPopup
        {
            get { return _IsOpenPopup; }
            set
            {
                _IsOpenPopup = value;
                RaisePropertyChanged(() => IsOpenPopup);
            }
        }

        public bool IsOpenSettingPopup
        {
            get { return _IsOpenSettingPopup; }
            set
            {
                _IsOpenSettingPopup = value;
                RaisePropertyChanged(() => IsOpenSettingPopup);
            }
        }

        //区分显隐 '开关'图标
        public bool _IsShowMainViewBtn;
        public bool IsShowMainViewBtn
        {
            get { return _IsShowMainViewBtn; }
            set
            {
                _IsShowMainViewBtn = value;
                RaisePropertyChanged(() => IsShowMainViewBtn);
            }
        }
        //是否是测试账户
        public bool IsTestAccount {
            get {
                // True for every UserType except 5, and false only for 5. It is computed on each
                // read and raises no change notification of its own.
                return GlobalData.User.UserType == 5 ? false : true;
            }
        }
        //是否显示左侧菜单
        public bool _IsShowSubMenu;
        public bool IsShowSubMenu
        {
            get { return _IsShowSubMenu; }
            set
            {

                _IsShowSubMenu = value;
                RaisePropertyChanged(() => IsShowSubMenu);
            }
        }
        //退出按钮
        public bool _IsShowReturnBtn;
        public bool IsShowReturnBtn
        {
            get { return _IsShowReturnBtn; }
            set
            {
                _IsShowReturnBtn = value;
                RaisePropertyChanged(() => IsShowReturnBtn);
            }
        }

        public bool _HomeWorkVisible;
        public bool HomeWorkVisible
        {
            get { return _HomeWorkVisible; }
            set
            {
                _HomeWorkVisible = value;
                RaisePropertyChanged(() => HomeWorkVisible);
            }
        }

        public bool _IsOnClass;
        public bool IsOnClass
        {
            get { return _IsOnClass; }
            set
            {
                // OnClassTeacher and OnClassTips have no setters and are derived from IsOnClass,
                // so their notifications are raised here for bindings to re-read them.
                _IsOnClass = value;
                RaisePropertyChanged(() => IsOnClass);
                RaisePropertyChanged(() => OnClassTeacher);
                RaisePropertyChanged(() => OnClassTips);

            }
        }

        public bool _IsShowReport;
        public bool IsShowReport
        {
            get { return _IsShowReport; }
            set
            {
                _IsShowReport = value;
                RaisePropertyChanged(() => IsShowReport);
            }
        }

        public string _teacherName;

        public string teacherName
        {
            get { return _teacherName; }
            set
            {
                _teacherName = value;
                RaisePropertyChanged(() => teacherName);
            }
        }

        public string _MyCenterTitle;

        public string MyCenterTitle
        {
            get { return _MyCenterTitle; }
            set
            {
                _MyCenterTitle = value;
                RaisePropertyChanged(() => MyCenterTitle);

            }
        }

        public ImageSource HeaderImg
        {
            get
            {
                // A new image is built on each read. A null AvatarUrl falls back to the avatar
                // bundled in the application's resources through a pack URI. Any other value is
                // taken as a relative or absolute URI.
                if (GlobalData.User.AvatarUrl == null)
                {
                    return new BitmapImage(new Uri("pack://application:,,,/Student;component/Resources/Images/Logos/img_touxiang.png", UriKind.RelativeOrAbsolute));
                }
                else
                {
                    return new BitmapImage(new Uri(GlobalData.User.AvatarUrl, UriKind.RelativeOrAbsolute));
                }

            }
        }


        public string OnClassTeacher
        {
            get
            {
                if (IsOnClass)
                {
                    return "老师正在上课";
                }
                else
                {
                    return "当前没有老师在上课";
                }
            }
        }
        #endregion

        public string OnClassTips
        {
            get
            {
                if (IsOnClass)
                {
                    return "点击“去上课”,查看进行中的任务";
                }
                else
                {
                    return "当按钮变蓝，可点击进入课堂任务";
                }
            }
        }

        private string _appTitle = "粤教翔云数字教材应用平台";
        public string AppTitle
        {
            get { return _appTitle; }
            // MvvmLight's Set assigns the value and raises PropertyChanged only when the value
            // differs.
            set { Set(ref _appTitle, value); }
        }

        #region Page

        /// <summary>
        /// Starts on Menu, the same page that the Main menu entry selects.
        /// </summary>
        private ApplicationPage _CurrentPage = ApplicationPage.Menu;
        /// <summary>
        /// 主框页显示的page
        /// </summary>
        public ApplicationPage CurrentPage
        {
            get { return _CurrentPage; }
            set
            {
                if (_CurrentPage == value)
                {
                    return;
                }
                _CurrentPage = value;
                RaisePropertyChanged(() => CurrentPage);
            }
        }


        /// <summary>
        /// While this is non-null, MyCenterMenuOpenCmd ignores clicks, and SwitchMenu refuses to
        /// leave the MyInfo sub-page.
        /// </summary>
        private UserControl _CurrentUcMsg;
        public UserControl CurrentUcMsg
        {
            get { return _CurrentUcMsg; }
            set
            {
                if (_CurrentUcMsg == value)
                {
                    return;
                }
                _CurrentUcMsg = value;
                RaisePropertyChanged(() => CurrentUcMsg);
            }
        }


        #endregion

        /// <summary>
        /// Builds both menus with fixed entries. The CmdPar strings are the keys that SwitchMenu
        /// and MyCenterMenuOpenCmd switch on, so renaming one means changing the matching case
        /// there too.
        /// </summary>
        public void GetMenu()
        {
            // Six entries, with Main first and checked. CheckOnClass finds the HomeWork entry by
            // its CmdPar and changes its IsShow flag.
            MenuList = new List<MenuItem>() {
                new MenuItem() { MenuName = "首页", Cmd = MenuOpenCmd, CmdPar = "Main", IsChecked = true, Logo="/Resources/Images/Menu/icon_home_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_home_nor@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_home_nor@2x.png" },
                new MenuItem() { MenuName = "教材", Cmd = MenuOpenCmd, CmdPar = "Lantevan", Logo="/Resources/Images/Menu/icon_book_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_book_nor@2x.png" ,MouseOverLogo="/Resources/Images/Menu/icon_book_nor@2x.png"},
                new MenuItem() { MenuName = "上课", Cmd = MenuOpenCmd,CmdPar="Class",Logo="/Resources/Images/Menu/icon_class_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_class_nor@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_class_nor@2x.png" },
                new MenuItem() { MenuName = "任务", Cmd = MenuOpenCmd, CmdPar = "Task" ,Logo="/Resources/Images/Menu/icon_renwu_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_renwu_nor@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_renwu_nor@2x.png"},
                new MenuItem() { MenuName = "作业", Cmd = MenuOpenCmd,CmdPar="HomeWork",Logo="/Resources/Images/Menu/icon_zuoye_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_zuoye_nor@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_zuoye_nor@2x.png" },
                new MenuItem() { MenuName = "我的", Cmd = MenuOpenCmd,CmdPar="MyCenter",Logo="/Resources/Images/Menu/icon_me_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_me_nor@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_me_nor@2x.png" }
            };
            // The order matters: SwitchMenu picks default sub-pages by index, with 0 for MyReport,
            // 1 for MyInfo and 2 for ContactUs. These CmdPar values also match MyCenterPage names,
            // which lets MyCenterMenuOpenCmd parse them with Enum.Parse.
            MyCenterMenuList = new List<MenuItem>() {
                new MenuItem() { MenuName="报告", Cmd = MyCenterMenuOpenCmd,CmdPar="MyReport",IsChecked = true,Logo="/Resources/Images/Menu/icon_baogao_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_baogao_ch@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_baogao_ch@2x.png" },
                new MenuItem() { MenuName = "个人信息", Cmd = MyCenterMenuOpenCmd,CmdPar="MyInfo",IsChecked = false,Logo="/Resources/Images/Menu/icon_gerenxinxi_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_gerenxinxi_ch@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_gerenxinxi_ch@2x.png" },
                new MenuItem() { MenuName = "联系客服", Cmd = MyCenterMenuOpenCmd,CmdPar="ContactUs",IsChecked = false,Logo="/Resources/Images/Menu/icon_kefu_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_kefu_ch@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_kefu_ch@2x.png" },
                new MenuItem() { MenuName = "帮助与反馈", Cmd = MyCenterMenuOpenCmd,CmdPar="Help",IsChecked = false,Logo="/Resources/Images/Menu/icon_bangzhu_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_bangzhu_ch@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_bangzhu_ch@2x.png" },
                new MenuItem() { MenuName = "关于", Cmd =MyCenterMenuOpenCmd,CmdPar="About",IsChecked = false,Logo="/Resources/Images/Menu/icon_guangyu_nor@2x.png",CheckedLogo="/Resources/Images/Menu/icon_guangyu_ch@2x.png",MouseOverLogo="/Resources/Images/Menu/icon_guangyu_ch@2x.png" }
            };
        }

        #region 左边菜单列表
        public List<MenuItem> MenuList { get; set; }
        #endregion

        #region 左边菜单列表
        public List<MenuItem> MyCenterMenuList { get; set; }
        #endregion

        #region 底部菜单列表
        /// <summary>
        /// Filled only by the data service callback in the constructor; the Restart path unchecks
        /// all of its items.
        /// </summary>
        public List<MenuItem> MyCenterBottomMenuList { get; set; }
        #endregion

        #region SDK部分
        /// <summary>
        /// Forwards to the SDK, which reacts by raising SDKBookListChangedEvent with the new list
        /// that the shelf then pages through.
        /// </summary>
        private void SwitchTheBookShelf(BookShelfType i)
        {
            DigiSDKContext.SwitchBookShelf(i);
        }

        /// <summary>
        /// The order here is data service menus, then GetMenu, then the SDK subscriptions and the
        /// message-hub registration.
        /// </summary>
        public MainViewModel(IDataService dataService)
        {
            _dataService = dataService;
            // Each callback keeps the current list when error is non-null, and assigns the
            // returned list otherwise.
            _dataService.GetMenuData((list, error) =>
            {
                if (error != null)
                {
                    return;
                }
                MenuList = list;
            });
            _dataService.GetMyCenterMenuListData((list, error) =>
            {
                if (error != null)
                {
                    return;
                }
                MyCenterMenuList = list;
            });
            _dataService.GetMyCenterBottomMenuListData((list, error) =>
            {
                if (error != null)
                {
                    return;
                }
                MyCenterBottomMenuList = list;
            });

            // Runs right after the service requests, so MenuList and MyCenterMenuList get the
            // entries built in GetMenu and don't rely on the service answering.
            GetMenu();

            // These events are reached through the static DigiSDKContext, so every MainViewModel
            // that is constructed adds its own set of handlers.
            DigiBook.SDK.Context.DigiSDKContext.SDKBookListChangedEvent += new EventHandler(DigiSDKContext_SDKBookListChangedEvent);
            DigiBook.SDK.Context.DigiSDKContext.SDKUpdatePercentageEvent += new EventHandler(DigiSDKContext_SDKUpdatePercentageEvent);
            DigiBook.SDK.Context.DigiSDKContext.SDKNotifyEvent += new EventHandler(DigiSDKContext_SDKNotifyEvent);
            DigiBook.SDK.Context.DigiSDKContext.RegisterDLStatusCallback(DownloadStatusChangeHandler);
            // The first message argument is cast to BookShelfType and passed to SwitchMenu.
            // SwitchMenu compares par by its ToString text, so the enum member's name is what gets
            // matched there.
            MyMessageHub.MessageHub.Register("SwitchBookShelf", type =>
            {
                CurrentPage = ApplicationPage.BookShelf;
                SwitchMenu((DigiBook.BookShelfType)type[0]);
                return true;
            });
        }

        /// <summary>
        /// The sender is the updated Book. Its Status is copied onto the book with the same Uuid,
        /// and only books on the current shelf page are searched; any other sender type ends in a
        /// null dereference.
        /// </summary>
        private void DigiSDKContext_SDKUpdatePercentageEvent(object sender, System.EventArgs e)
        {
            Book book = bookStoreList.FirstOrDefault(p => p.Uuid == (sender as Book).Uuid);
            if (book != null)
            {
                book.Status = (sender as Book).Status;
            }
        }

        /// <summary>
        /// Looks up the book by id on the current shelf page only. Ids that are not on screen are
        /// ignored.
        /// </summary>
        private void DownloadStatusChangeHandler(string bookId, DLStatusArgs args)
        {
            Book book = bookStoreList.FirstOrDefault(p => p.Uuid == bookId);
            if (book != null)
            {
                // Once a book is paused, progress updates are dropped and its percentage freezes.
                // Only a status report of paused is applied to it. For example, a paused book that
                // receives downloading at 40 keeps both its percentage and its status.
                if (book.Status != "paused")
                {
                    book.Percentage = args.Percentage;
                    if (book.Status != args.status)
                    {
                        book.Status = args.status;
                    }
                }
                else if (args.status == "paused")
                {
                    book.Status = args.status;
                }
            }

        }
        /// <summary>
        /// The full book list from the last SDK list-changed event; bookStoreList and the paging
        /// commands take slices of four from it.
        /// </summary>
        List<Book> AllBookStoreList = new List<Book>();

        /// <summary>
        /// Replaces the full list, shows its first page and resets paging. The loop walks every
        /// book but adds only indexes 0 to 3.
        /// </summary>
        private void DigiSDKContext_SDKBookListChangedEvent(object sender, System.EventArgs e)
        {
            ObservableCollection<Book> TList = new ObservableCollection<Book>();
            AllBookStoreList = (sender as ObservableCollection<Book>).ToList();
            if (AllBookStoreList != null)
            {
                for (int i = 0; i < AllBookStoreList.Count(); i++)
                {
                    if (i < 4)
                    {
                        // A recommended book among the first four loses its recommended flag once
                        // it is downloading, partly finished or finished. The flag is changed on
                        // the shared Book object, so AllBookStoreList sees the change as well.
                        if (AllBookStoreList[i].IsRecommend)
                        {
                            if (AllBookStoreList[i].Status == "downloading" ||
                                AllBookStoreList[i].Status == "part_finished" ||
                                AllBookStoreList[i].Status == "finished")
                            {
                                AllBookStoreList[i].IsRecommend = false;
                            }
                        }
                        TList.Add(AllBookStoreList[i]);
                    }
                }
            }

            // Goes through the bookStoreList setter, so IsEmptyShelf is updated. An empty SDK list
            // gives an empty page and IsEmptyShelf set to true.
            bookStoreList = TList;
            SetPageBtns();
        }

        /// <summary>
        /// Resets to page 1 with no left arrow, and shows the right arrow only when more than four
        /// books exist. For example, 9 books give right visible, left hidden and page 1, while 4
        /// books give both arrows hidden.
        /// </summary>
        private void SetPageBtns()
        {
            if (AllBookStoreList.Count > 4)
            {
                ShelfRightVisible = true;
            }
            else
            {
                ShelfRightVisible = false;
            }
            ShelfLeftVisible = false;
            currentShelfPage = 1;
        }

        /// <summary>
        /// One-based. Page n shows the books at indexes 4n-4 to 4n-1.
        /// </summary>
        private int currentShelfPage = 1;


        /// <summary>
        /// The getter returns a new RelayCommand on each read, like the other commands here. Each
        /// command is stateless, and every call shares the paging fields.
        /// </summary>
        public ICommand ShelfLeftCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ShelfRightVisible = true;
                    currentShelfPage--;
                    bookStoreList.Clear();
                    // Refills the page from its index range and stops early at the end of the
                    // list. For example, going from page 3 to page 2 loads indexes 4 to 7. The
                    // left arrow hides again when page 1 is reached.
                    for (int i = currentShelfPage * 4 - 4; i < currentShelfPage * 4; i++)
                    {
                        if (i + 1 > AllBookStoreList.Count)
                        {
                            break;
                        }
                        bookStoreList.Add(AllBookStoreList[i]);
                    }
                    if (currentShelfPage == 1)
                    {
                        ShelfLeftVisible = false;
                    }
                });
            }
        }

        /// <summary>
        /// Moves one page forward, refills bookStoreList, and decides from the remaining count
        /// whether the right arrow stays.
        /// </summary>
        public ICommand ShelfRightCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    ShelfLeftVisible = true;
                    currentShelfPage++;
                    bookStoreList.Clear();
                    // The loop condition does not bound the loop; it ends only through the breaks,
                    // after four books or at the end of the list. With 9 books, page 2 adds
                    // indexes 4 to 7 and stops at i = 8 with the arrow kept. Page 3 adds index 8,
                    // then at i = 9 hides the arrow and stops.
                    for (int i = currentShelfPage * 4 - 4; i < i + 3; i++)
                    {
                        if (bookStoreList.Count == 4)
                        {
                            if (i + 1 > AllBookStoreList.Count)
                            {
                                ShelfRightVisible = false;
                            }
                            break;
                        }
                        if (i + 1 > AllBookStoreList.Count)
                        {
                            ShelfRightVisible = false;
                            break;
                        }
                        bookStoreList.Add(AllBookStoreList[i]);
                    }
                    // Shows the right arrow again whenever books remain past this page. For
                    // example, 9 books on page 2 gives 9 > 8, so the arrow shows.
                    if (AllBookStoreList.Count > currentShelfPage * 4)
                    {
                        ShelfRightVisible = true;
                    }
                });
            }
        }


        #region 最大化，最小化，退出

        public ICommand MinimizeCommand
        {
            get
            {
                // The command parameter is expected to be the Window to change; the cast yields
                // null for anything else.
                return new RelayParameterizedCommand((par) =>
                {
                    (par as Window).WindowState = WindowState.Minimized;
                });
            }
        }

        public ICommand MaximizeCommand
        {
            get
            {
                // XOR with Maximized (2) toggles between Normal (0) and Maximized (2).
                return new RelayParameterizedCommand((par) =>
                {
                    (par as Window).WindowState ^= WindowState.Maximized;
                });
            }
        }
        /// <summary>
        /// Set by ExitCmd from its parameter and then read by Exit, which closes it.
        /// </summary>
        Window MainWindow;
        public ICommand ExitCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    MainWindow = par as Window;
                    // Closing from the login window shuts down the whole application. From any
                    // other window, only the main window held by AppViewModel is closed.
                    if (MainWindow is LoginWindow)
                    {
                        Exit();
                    }
                    else
                    {
                        AppViewModel.mainWindow.Close();
                    }

                });
            }
        }

        /// <summary>
        /// False until CheckOnClass finds a nonzero audit code. While it is false, SwitchMenu
        /// blocks HomeWork, Task, Class and MyReport, and MyCenterMenuOpenCmd blocks MyReport.
        /// </summary>
        public bool IsAudited = false;

        /// <summary>
        /// The SDK is disposed before the window closes and the application shuts down.
        /// </summary>
        private void Exit()
        {
            DigiSDKContext.Dispose();
            MainWindow?.Close();
            Application.Current.Shutdown();
        }

        public ICommand MenuOpenCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    SwitchMenu(par);
                });
            }
        }

        /// <summary>
        /// Navigates to the page named by par.ToString(). Gated pages can return early after a
        /// dialog, leaving the check mark restored. Otherwise it updates the border, the buttons,
        /// the check marks of both menus and the sub-menu visibility, and then runs the case for
        /// the page.
        /// </summary>
        public void SwitchMenu(object par)
        {
            MenuItem myCenterItem = null;

            // HomeWork needs IsAudited. While GlobalData.NotAuthorize is false, an authorization
            // dialog is also shown first.
            if (par.ToString() == "HomeWork")
            {
                if (IsAudited)
                {
                    if (!GlobalData.NotAuthorize)
                    {
                        WinucAuthorize win = new WinucAuthorize() { Owner = AppViewModel.mainWindow };
                        win.ShowDialog();
                        if (win.result)
                        {
                            var msg = "";
                            // The message from the call is not read. NotAuthorize is set to true,
                            // so the dialog is not shown on later clicks.
                            ClassApi.HomeworkAuthorize(out msg);
                            GlobalData.NotAuthorize = true;
                        }
                        else
                        {
                            // When the dialog is declined, the main menu check goes back to the
                            // entry whose CmdPar equals the current page's enum name, if such an
                            // entry exists.
                            MenuList.ForEach(p => { p.IsChecked = false; });
                            var CurPageStr = CurrentPage.ToString();
                            var item = MenuList.FirstOrDefault(p => p.CmdPar.ToString() == CurPageStr);
                            if (item != null)
                            {
                                item.IsChecked = true;
                            }
                            return;
                        }
                    }
                }
                else
                {
                    // When there is no class, a modal notice is shown and the check mark is
                    // restored. This branch does not uncheck the other entries first.
                    MsgBoxWinN msg = new MsgBoxWinN();
                    msg.ShowInformation("您当前尚未加入班级，请前去“我的→个人信息”进行设置，然后再试一次");
                    msg.Owner = Application.Current.MainWindow;
                    msg.ShowDialog();

                    var CurPageStr = CurrentPage.ToString();
                    var item = MenuList.FirstOrDefault(p => p.CmdPar.ToString() == CurPageStr);
                    if (item != null)
                    {
                        item.IsChecked = true;
                    }
                    return;
                }
            }

            // Task, Class and MyReport are refused without a class. Both menus get their check
            // marks restored, the My Center one found by matching CmdPar to the
            // CurrentMyCenterPage name.
            if (par.ToString() == "Task" || par.ToString() == "Class" || par.ToString() == "MyReport")
            {
                if (!IsAudited)
                {
                    MsgBoxWinN msg = new MsgBoxWinN();
                    msg.ShowInformation("您当前尚未加入班级，请前去“我的→个人信息”进行设置，然后再试一次");
                    msg.Owner = Application.Current.MainWindow;
                    msg.ShowDialog();

                    MenuList.ForEach(p => { p.IsChecked = false; });
                    var CurPageStr = CurrentPage.ToString();
                    var item = MenuList.FirstOrDefault(p => p.CmdPar.ToString() == CurPageStr);
                    if (item != null)
                    {
                        item.IsChecked = true;
                    }

                    myCenterItem = MyCenterMenuList.FirstOrDefault(p => p.CmdPar == CurrentMyCenterPage.ToString());
                    if (myCenterItem != null)
                    {
                        myCenterItem.IsChecked = true;
                    }
                    return;
                }
            }

            if (par.ToString() == "Main")
            {
                MainBorderThickness = new Thickness(0, 0, 0, 0);
            }
            else
            {
                MainBorderThickness = new Thickness(0, 0, 20, 0);
            }
            // While the MyInfo sub-page shows a message control, navigation is refused. Otherwise
            // MyInfo is left by resetting to the Menu page and the MyReport sub-page before the
            // requested page is applied.
            if (CurrentMyCenterPage == MyCenterPage.MyInfo)
            {
                if (CurrentUcMsg != null)
                {
                    return;
                }
                CurrentPage = ApplicationPage.Menu;
                IsShowReturnBtn = false;
                IsShowMainViewBtn = false;
                CurrentMyCenterPage = MyCenterPage.MyReport;
                myCenterItem = MyCenterMenuList.FirstOrDefault(p => p.CmdPar == "MyReport");
                myCenterItem.IsChecked = true;
            }

            // These steps are common to every page that passes the gates. The Main case later
            // hides the buttons again.
            IsShowMainViewBtn = true;
            MenuList.ForEach(p => { p.IsChecked = false; });
            var menuItem = MenuList.FirstOrDefault(p => p.CmdPar.ToString() == par.ToString());
            if (menuItem != null)
            {
                menuItem.IsChecked = true;
            }
            else
            {
                // The store and Gep entries have no main menu item of their own, so they check the
                // Lantevan item.
                if (par.ToString() == "Gep" || par.ToString() == "LantevanStore" || par.ToString() == "GepStore")
                {
                    menuItem = MenuList.FirstOrDefault(p => p.CmdPar.ToString() == "Lantevan");
                    menuItem.IsChecked = true;
                }
            }
            IsShowReturnBtn = true;
            // Only MyCenter keeps the sub-menu at this point; the My Center sub-page cases turn it
            // back on themselves.
            if (par.ToString() != "MyCenter")
            {
                IsShowSubMenu = false;
            }
            // Clears every My Center check; the cases below re-check the one they open.
            MyCenterMenuList.ForEach(p => { p.IsChecked = false; });
            switch (par.ToString())
            {
                // Leaving the Help sub-page for home sends ClearucHelpInfo through the message hub
                // before the page changes.
                case "Main":
                    if (CurrentMyCenterPage == MyCenterPage.Help)
                    {
                        MyMessageHub.MessageHub.Execute("ClearucHelpInfo");

                    }
                    CurrentPage = ApplicationPage.Menu;
                    IsShowReturnBtn = false;
                    IsShowMainViewBtn = false;
                    // CheckOnClass is async void and is not awaited, so SwitchMenu returns before
                    // the class state and homework visibility are refreshed.
                    CheckOnClass();

                    return;
                // The Class case returns here rather than breaking out; it is the last step for
                // this page.
                case "Class":

                    MyCenterTitle = "上课";
                    CurrentPage = ApplicationPage.OnClass;
                    MenuList.ForEach(p => { p.IsChecked = false; });
                    var menuEntry = MenuList.FirstOrDefault(p => p.CmdPar == "Class");
                    menuEntry.IsChecked = true;
                    return;
                // Store, LantevanStore and GepStore all open the book store shelf. Lantevan and
                // Gep open the system shelf and also reset the SDK's own-shelf options.
                case "Store":
                    CurrentPage = ApplicationPage.BookShelf;
                    SwitchTheBookShelf(BookShelfType.BOOK_STORE);
                    break;
                case "Lantevan":
                    CurrentPage = ApplicationPage.BookShelf;
                    SwitchTheBookShelf(BookShelfType.SYSTEM_SELF);
                    DigiBook.SDK.Context.DigiSDKContext.ResetMySelfOption();
                    break;
                case "Gep":
                    CurrentPage = ApplicationPage.BookShelf;
                    SwitchTheBookShelf(BookShelfType.SYSTEM_SELF);
                    DigiBook.SDK.Context.DigiSDKContext.ResetMySelfOption();
                    break;
                case "LantevanStore":
                    CurrentPage = ApplicationPage.BookShelf;
                    SwitchTheBookShelf(BookShelfType.BOOK_STORE);
                    break;
                case "GepStore":
                    CurrentPage = ApplicationPage.BookShelf;
                    SwitchTheBookShelf(BookShelfType.BOOK_STORE);
                    break;
                case "Task":
                    MyCenterTitle = "任务中心";
                    CurrentPage = ApplicationPage.Mission;
                    MenuList.ForEach(p => { p.IsChecked = false; });
                    var taskEntry = MenuList.FirstOrDefault(p => p.CmdPar == "Task");
                    taskEntry.IsChecked = true;
                    // Records one task-centre click through TrackService, keyed by the current
                    // local time formatted down to hundredths of a second.
                    TrackService.SingleTon.TrackDataOnce<RecClikTaskCentre>(new RecClikTaskCentre(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                    break;
                case "HomeWork":
                    MyCenterTitle = "作业中心";
                    CurrentPage = ApplicationPage.Homework;
                    MenuList.ForEach(p => { p.IsChecked = false; });
                    var homeworkEntry = MenuList.FirstOrDefault(p => p.CmdPar == "HomeWork");
                    homeworkEntry.IsChecked = true;
                    break;
                case "MyCenter":
                    CurrentPage = ApplicationPage.MyCenter;
                    IsShowSubMenu = true;
                    // Every My Center check was cleared just above, so in the flow shown here this
                    // finds none and the default sub-page below is chosen.
                    myCenterItem = MyCenterMenuList.FirstOrDefault(p => p.IsChecked);
                    if (myCenterItem == null)
                    {
                        // The default sub-page is chosen this way. A user without a class whose
                        // UserType is not 5 gets MyInfo, plus a notice when IsShowReport is true.
                        // UserType 5 gets ContactUs. Anyone else gets MyReport if functionListMap
                        // holds the pc_student_report key, and MyInfo otherwise, including when
                        // the map is null.
                        if (!IsAudited && GlobalData.User.UserType != 5)
                        {
                            myCenterItem = MyCenterMenuList[1];
                            myCenterItem.IsChecked = true;
                            MyCenterTitle = "个人信息";
                            CurrentMyCenterPage = MyCenterPage.MyInfo;
                            if (IsShowReport)
                            {
                                MsgBoxWinN msg = new MsgBoxWinN();
                                msg.ShowInformation("您当前尚未加入班级，请前去“我的→个人信息”进行设置，然后再试一次");
                                msg.Owner = Application.Current.MainWindow;
                                msg.ShowDialog();
                            }
                        }
                        else
                        {
                            if (GlobalData.User.UserType == 5)
                            {
                                myCenterItem = MyCenterMenuList[2];
                                MyCenterMenuList[2].IsChecked = true;
                                MyCenterTitle = "联系客服";
                                CurrentMyCenterPage = MyCenterPage.ContactUs;
                            }
                            else
                            {
                                if (GlobalData.User.functionListMap != null)
                                {
                                    if (GlobalData.User.functionListMap.FirstOrDefault(p => p.functionKey == "pc_student_report") != null)
                                    {
                                        myCenterItem = MyCenterMenuList[0];
                                        MyCenterMenuList[0].IsChecked = true;
                                        MyCenterTitle = "报告";
                                        CurrentMyCenterPage = MyCenterPage.MyReport;
                                    }
                                    else
                                    {
                                        MyCenterMenuList[0].IsChecked = false;
                                        MyCenterMenuList[1].IsChecked = true;

                                        myCenterItem = MyCenterMenuList[1];
                                        myCenterItem.IsChecked = true;
                                        MyCenterTitle = "个人信息";
                                        CurrentMyCenterPage = MyCenterPage.MyInfo;
                                    }
                                }
                                else
                                {
                                    MyCenterMenuList[0].IsChecked = false;
                                    MyCenterMenuList[1].IsChecked = true;

                                    myCenterItem = MyCenterMenuList[1];
                                    myCenterItem.IsChecked = true;
                                    MyCenterTitle = "个人信息";
                                    CurrentMyCenterPage = MyCenterPage.MyInfo;
                                }
                            }
                        }
                    }
                    break;
                // Each My Center sub-page case below sets the page, the sub-page and the title,
                // shows the sub-menu, checks the matching sub-item if found, and checks the
                // MyCenter main entry.
                case "ContactUs":
                    CurrentPage = ApplicationPage.MyCenter;
                    CurrentMyCenterPage = MyCenterPage.ContactUs;
                    MyCenterTitle = "联系客服";
                    IsShowSubMenu = true;
                    myCenterItem = MyCenterMenuList.FirstOrDefault(p => p.CmdPar == par.ToString());
                    if (myCenterItem != null)
                    {
                        myCenterItem.IsChecked = true;
                    }
                    var myCenterEntry = MenuList.FirstOrDefault(p => p.CmdPar == "MyCenter");
                    myCenterEntry.IsChecked = true;
                    break;
                case "MyReport":
                    CurrentPage = ApplicationPage.MyCenter;
                    CurrentMyCenterPage = MyCenterPage.MyReport;
                    MyCenterTitle = "报告";
                    IsShowSubMenu = true;
                    myCenterItem = MyCenterMenuList.FirstOrDefault(p => p.CmdPar == par.ToString());

                    if (myCenterItem != null)
                    {
                        myCenterItem.IsChecked = true;
                    }
                    menuEntry = MenuList.FirstOrDefault(p => p.CmdPar == "MyCenter");
                    menuEntry.IsChecked = true;


                    break;
                case "MyInfo":
                    CurrentPage = ApplicationPage.MyCenter;
                    CurrentMyCenterPage = MyCenterPage.MyInfo;
                    MyCenterTitle = "个人信息";
                    IsShowSubMenu = true;
                    myCenterItem = MyCenterMenuList.FirstOrDefault(p => p.CmdPar == par.ToString());
                    if (myCenterItem != null)
                    {
                        myCenterItem.IsChecked = true;
                    }
                    menuEntry = MenuList.FirstOrDefault(p => p.CmdPar == "MyCenter");
                    menuEntry.IsChecked = true;
                    break;
                case "Help":
                    CurrentPage = ApplicationPage.MyCenter;
                    CurrentMyCenterPage = MyCenterPage.Help;
                    MyCenterTitle = "帮助与反馈";
                    IsShowSubMenu = true;
                    // The help content is cleared through the message hub each time Help is
                    // opened.
                    MyMessageHub.MessageHub.Execute("ClearucHelpInfo");
                    myCenterItem = MyCenterMenuList.FirstOrDefault(p => p.CmdPar == par.ToString());
                    if (myCenterItem != null)
                    {
                        myCenterItem.IsChecked = true;
                    }
                    menuEntry = MenuList.FirstOrDefault(p => p.CmdPar == "MyCenter");
                    menuEntry.IsChecked = true;
                    break;
                case "About":
                    CurrentPage = ApplicationPage.MyCenter;
                    CurrentMyCenterPage = MyCenterPage.About;
                    MyCenterTitle = "关于";
                    IsShowSubMenu = true;
                    myCenterItem = MyCenterMenuList.FirstOrDefault(p => p.CmdPar == par.ToString());
                    if (myCenterItem != null)
                    {
                        myCenterItem.IsChecked = true;
                    }
                    menuEntry = MenuList.FirstOrDefault(p => p.CmdPar == "MyCenter");
                    menuEntry.IsChecked = true;
                    break;
            }
        }


        /// <summary>
        /// Refreshes the class and homework state. The first server check runs on a worker thread.
        /// After the await, the code continues in the caller's synchronization context, so the
        /// later ClassApi calls and property updates run there.
        /// </summary>
        public async void CheckOnClass()
        {
            UserAuth userAuth = null;
            bool isFinished = await Task.Run(() =>
            {
                string msg = null;
                return ClassApi.CheckOnclassInformation(ref userAuth, ref msg);
            });
            if (isFinished)
            {
                // An audit code of 0 means no class: IsAudited becomes false and the banner reads
                // not on class. Any other code sets IsAudited and then asks whether a lesson has
                // begun. When the first check returns false, IsAudited and the banner keep their
                // previous values.
                if (userAuth.auditCode == 0)
                {
                    IsAudited = false;
                    AppViewModel.Main.IsOnClass = false;
                }
                else
                {
                    IsAudited = true;
                    string error = null;
                    // The banner changes only when this call succeeds with an empty error. It then
                    // shows the teacher's name while a lesson is running, and clears the name
                    // otherwise.
                    if (ClassApi.CheckIsBeginClass(ref userAuth, ref error) && string.IsNullOrEmpty(error))
                    {
                        if (userAuth.isBeginClass)
                        {
                            AppViewModel.Main.IsOnClass = true;
                            AppViewModel.Main.teacherName = userAuth.teacherName;
                        }
                        else
                        {
                            AppViewModel.Main.teacherName = "";
                            AppViewModel.Main.IsOnClass = false;
                        }
                    }
                }
            }

            //检查是否已授权作业的使用
            int statusCode = 0;
            string desc = null, data = null;
            // This runs even when the class check failed. The status code decides homework
            // visibility: 201 sets NotAuthorize and shows the entry, 200 stores desc in
            // AuthorizeData and shows it, and 400 or any other code hides it. If the call returns
            // false, visibility stays as it was.
            if (ClassApi.CheckHomeworkAuthorize(ref statusCode, ref desc, ref data))
            {
                if (statusCode == 201)
                {
                    GlobalData.NotAuthorize = true;
                    MenuList.FirstOrDefault(p => p.CmdPar == "HomeWork").IsShow = true;
                    HomeWorkVisible = true;
                }
                else if (statusCode == 400)
                {
                    MenuList.FirstOrDefault(p => p.CmdPar == "HomeWork").IsShow = false;
                    HomeWorkVisible = false;
                }
                else if (statusCode == 200)
                {
                    GlobalData.AuthorizeData = desc;
                    MenuList.FirstOrDefault(p => p.CmdPar == "HomeWork").IsShow = true;
                    HomeWorkVisible = true;
                }
                else
                {
                    MenuList.FirstOrDefault(p => p.CmdPar == "HomeWork").IsShow = false;
                    HomeWorkVisible = false;
                }
            }
        }


        /// <summary>
        /// Switches the My Center sub-page and its title without changing CurrentPage, so it is
        /// used while the My Center page is already showing.
        /// </summary>
        public ICommand MyCenterMenuOpenCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    // Ignores every sub-menu click while a message control is shown.
                    if (CurrentUcMsg != null)
                    {
                        return;
                    }
                    //无班级处理
                    if (par.ToString() == "MyReport" && !IsAudited)
                    {
                        // After the notice, the check mark goes back to the sub-item of the
                        // current sub-page.
                        MsgBoxWinN msg = new MsgBoxWinN();
                        msg.ShowInformation("您当前尚未加入班级，请前去“我的→个人信息”进行设置，然后再试一次");
                        msg.Owner = Application.Current.MainWindow;
                        msg.ShowDialog();
                        MyCenterMenuList.FirstOrDefault(p => p.CmdPar == CurrentMyCenterPage.ToString()).IsChecked = true;
                        return;
                    }
                    if (CurrentMyCenterPage == MyCenterPage.MyInfo && CurrentUcMsg != null)
                    {
                        return;
                    }
                    // Restart is not a MyCenterPage name. It clears the bottom menu checks and
                    // restarts through AppViewModel before the Enum.Parse below is reached.
                    if (par.ToString() == "Restart")
                    {
                        AppViewModel.Main.MyCenterBottomMenuList.ForEach(p => { p.IsChecked = false; });
                        AppViewModel.Restart();
                        return;
                    }
                    // Enum.Parse is case-sensitive and throws for a name that MyCenterPage does
                    // not define, so par must be one of its exact member names.
                    CurrentMyCenterPage = (MyCenterPage)Enum.Parse(typeof(MyCenterPage), par.ToString());
                    MenuList.FirstOrDefault(p => p.CmdPar == "MyCenter").IsChecked = true;
                    switch (CurrentMyCenterPage)
                    {
                        case MyCenterPage.MyReport:
                            MyCenterTitle = "报告";
                            break;
                        case MyCenterPage.MyInfo:
                            MyCenterTitle = "个人信息";
                            break;
                        case MyCenterPage.ContactUs:
                            MyCenterTitle = "联系客服";
                            break;
                        case MyCenterPage.Help:
                            MyCenterTitle = "帮助与反馈";
                            break;
                        case MyCenterPage.About:
                            MyCenterTitle = "关于";
                            break;
                    }
                });
            }
        }

        public ICommand PrivateInfoCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Each click flips the popup between open and closed; the settings command
                    // below works the same way.
                    IsOpenPopup = !IsOpenPopup;
                });
            }
        }

        public ICommand SettingInfoCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    IsOpenSettingPopup = !IsOpenSettingPopup;
                });
            }
        }

        public ICommand ReStartCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Restarts through AppViewModel without touching any menu check state.
                    AppViewModel.Restart();
                });
            }
        }

        //图书升级消息
        private void DigiSDKContext_SDKNotifyEvent(object sender, System.EventArgs e)
        {
            // Sender carries the notice text. The dialog is modal and owned by the main window; a
            // failed download tells it from its worker thread, so it opens on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Dispatcher.Invoke is synchronous, and ShowDialog blocks until the notice is
                // closed, so the thread that raised the event waits for the user.
                MsgBoxWinN msg = new MsgBoxWinN();
                msg.ShowInformation(sender.ToString());
                msg.Owner = Application.Current.MainWindow;
                msg.ShowDialog();
            });
        }




        #endregion

        #endregion
    }

}
