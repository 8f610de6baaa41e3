/*
 * Manages the digital textbook shelf window and the reader windows opened from it, with almost all
 * work driven by hub messages. Execute only forwards the stored shelf type to "SwitchBookShelf".
 * That handler chooses by argument shape: two or three arguments open a book directly, a non-null
 * single argument switches or rebuilds the shelf, and a null single argument brings an open reader
 * forward before falling back to the shelf. SwitchBookShelf also installs the SDK visibility
 * callback, which shows or hides the toolbars as readers appear and records their handles. The
 * close messages post WM_CLOSE to a recorded reader, and an expired SDK token prompts for a new
 * login.
 */
using DigiBook;
using DigiBook.Entity;
using DigiBook.SDK.Context;
using Rostrum.Base;
using Rostrum.Controls;
using Rostrum.Entity;
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace DesktopTool.Commands
{
    using NLog;
    using lantevan.sdk.reader;
    using lantevan.sdk.reader.View.Textbook;

    public class OpenDigiBookShelfCommand : BaseImageRadioButtonCommand
    {
        /// <summary>
        /// Nullable so Execute can pass null once the shelf window exists, which sends the handler
        /// down the restore path instead of a shelf switch.
        /// </summary>
        private int? ShelfType;
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

        public FrameWindow frameWindow;
        static NLog.Logger logger = LogManager.GetCurrentClassLogger();
        private WinSendBkInfo winSendBkInfo = new WinSendBkInfo();

        [DllImport("User32.dll")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);
        Window OpenedReaderWindow;

        /// <summary>
        /// Handles are kept as int, as the FindWindow import returns them; zero means no window
        /// with that title was found.
        /// </summary>
        int OpenedLantevanReadeIntPtr ;
        Window lantevanWin;
        int OpenedGepReadeIntPtr;
        Window gepWin;
        private bool IsOffClass = false;
        /// <summary>
        /// Counters for the debounce logic, each reset to zero by a one-shot timer.
        /// </summary>
        int ClickTimes = 0;
        int SwitchClickTimes = 0;
        private bool IsFromWeb = false;
        private bool IsOpenLantevan = false;
        /// <summary>
        /// Set by Closing handlers that let the shelf window actually close; the next shelf switch
        /// then sees it and rebuilds the window.
        /// </summary>
        private bool frameWindowIsClose = false;
        public OpenDigiBookShelfCommand(int shelfType = 0)
        {
            ShelfType = shelfType;
            MessageHub.Register("SwitchBookShelf", SwitchBookShelf);
            MessageHub.Register("CloseAllWin", CloseAllBook);
            MessageHub.Register("CloseAllWinwtpep", CloseAllWinwtpep);
            MessageHub.Register("InitialBookShelf", InitialBookShelf);
            DigiSDKContext.SDKTokenExpiredEvent += DigiSDKContext_SDKTokenExpiredEvent;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the prompt on the UI thread and blocks the raising thread until
        /// the dialog closes; only the left dialog button triggers the relogin message.
        /// </summary>
        private void DigiSDKContext_SDKTokenExpiredEvent(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                logger.Info("书架统一授权token失效");
                if (DialogResultEx.Left == MessageBoxWindow.DgShow("用户身份信息已过期", "请重新登录"))
                {
                    MessageHub.Execute("Relogin", false);
                }

            });

        }

        DigiBookShelf digiBookShelf;
        /// <summary>
        /// 备课中心打开教材界面后，初始化教材书架
        /// </summary>
        private bool InitialBookShelf(params object[] i)
        {
            if (frameWindow == null)
            {
                digiBookShelf = new DigiBookShelf();
                frameWindow = new FrameWindow(digiBookShelf, "数字教材");
                frameWindow.Closing += (s, e) =>
                {
                    frameWindowIsClose = true;
                };
                // The shelf window becomes the application's main window.
                Application.Current.MainWindow = frameWindow;
                frameWindow.Show();
                frameWindow.Hide();
            }
            return true;
        }
        
        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        /// <summary>
        /// WM_CLOSE is posted rather than sent, so the call returns without waiting for the target
        /// window to handle it.
        /// </summary>
        private const uint WM_CLOSE = 0x10;
        /// <summary>
        /// Posts WM_CLOSE to the window last recorded in OpenedGepReadeIntPtr, then closes the
        /// SDK's BaseBookReader if it has a book open; CloseAllWinwtpep does only the first part.
        /// </summary>
        private bool CloseAllBook(params object[] i)
        {
            IsOffClass = true;
            
            if (OpenedGepReadeIntPtr != 0)
            {
                PostMessage((IntPtr)OpenedGepReadeIntPtr, WM_CLOSE, 0, 0);

            }
            if (lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.BookIsOpen())
            {
                lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.CloseBook(true);
            }

            return true;
        }

        private bool CloseAllWinwtpep(params object[] i)
        {
            IsOffClass = true;
            if (OpenedGepReadeIntPtr != 0)
            {
                PostMessage((IntPtr)OpenedGepReadeIntPtr, WM_CLOSE, 0, 0);
            }
            return true;
        }
        /// <summary>
        /// Once the shelf window exists the stored type is replaced by null, so later clicks
        /// restore an open reader or rebuild the shelf instead of switching shelves.
        /// </summary>
        public override void Execute(object parameter)
        {
            
            if (frameWindow != null)
            {
                ShelfType = null;
            }
            MessageHub.Execute("SwitchBookShelf", ShelfType);
            MessageHub.Execute("OpenBackGroundCanvas");
        }
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("USER32.DLL")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hwnd, int msg, int wParam, int lParam);

        /// <summary>
        /// 激活指定窗口。如果窗口是最小化的，该方法回复窗口为最大化，调用之前需要先确保注进程已激活
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        [DllImport("USER32.DLL")]
        public static extern bool SetActiveWindow(IntPtr hWnd);
        /// <summary>
        /// 书架切换
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool SwitchBookShelf(params object[] i)
        {

            // Calls within about a second of an earlier one are ignored. Each call starts a
            // one-shot timer that resets the counter, and only the first call before a reset
            // proceeds. Example: two calls 200 ms apart give counts 1 and 2, so the second returns
            // at once.
            SwitchClickTimes++;
            DispatcherTimer switchTimer = new DispatcherTimer();
            switchTimer.Interval = new TimeSpan(0, 0, 0, 1);
            switchTimer.Tick += (s, e1) =>
            {
                switchTimer.IsEnabled = false;
                SwitchClickTimes = 0;
            };
            switchTimer.IsEnabled = true;
            if (SwitchClickTimes > 1)
            {
                return true;
            }
                List<ClassTaskInfo> allClassTaskInfo;
            string message;
            ClassApi.FetchAllClassInfo(out allClassTaskInfo, out message);
            // Shelf type 1 with no window creates and shows one here. Its Closing handler cancels
            // the close and hides the window, so the same instance is reused. The non-null branch
            // below then switches it.
            if (i.Length == 1 && Convert.ToInt32(i[0]) == 1 && frameWindow == null)
            {
                digiBookShelf = new DigiBookShelf();
                frameWindow = new FrameWindow(digiBookShelf, "数字教材");
                frameWindow.Closing += (s, e) =>
                {
                    e.Cancel = true;
                    frameWindow.Hide();
                };
                Application.Current.MainWindow = frameWindow;
                frameWindow.Show();
                frameWindow.Activate();

            }
            //---与上端通讯处理
            DigiSDKContext.dlgSetOwnerVisibility = (state, window) =>
            {
                if (window == null)
                {

                    // Null-window notifications are debounced over 500 ms the same way: a second
                    // one inside that interval returns before touching the toolbars or handles.
                    ClickTimes++;
                    DispatcherTimer timer = new DispatcherTimer();
                    timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
                    timer.Tick += (s, e1) =>
                    {
                        timer.IsEnabled = false;
                        ClickTimes = 0;
                    };
                    timer.IsEnabled = true;
                    if (ClickTimes > 1)
                    {
                        return;
                    }
                }
                // Hidden always hides the toolbar. Visible restores the shelf window to normal
                // and, unless a direct open is pending, shows both toolbars, except when the
                // reader found by title is minimized.
                if (state == Visibility.Hidden)
                {
                    MessageHub.Execute("HideToolBar");
                }
                else if (state == Visibility.Visible)
                {
                    if (frameWindow != null)
                    {
                       frameWindow.WindowState = WindowState.Normal;
                    }
                    if (!HasDirectOpenBook)
                    {
                        int lantevanHandle = FindWindow(null, "人教阅读");
                        if (lantevanHandle != 0)
                        {
                            var source = HwndSource.FromHwnd((IntPtr)lantevanHandle);
                            if (source != null)
                            {
                                var win = source.RootVisual as Window;
                                if (win.WindowState == WindowState.Minimized)
                                {
                                    MessageHub.Execute("HideToolBar");
                                }
                                else
                                {
                                    MessageHub.Execute("ShowToolBarH");
                                    MessageHub.Execute("ShowToolBarV");
                                }

                            }

                        }
                        else
                        {
                            MessageHub.Execute("ShowToolBarH");
                            MessageHub.Execute("ShowToolBarV");
                        }

                    }

                   
                    // The direct-open flag is consumed by the first Visible notification after
                    // DirectOpenBook sets it.
                    HasDirectOpenBook = false;

                }

                if (state == Visibility.Hidden && window == null)
                {
                    IsOpenLantevan = true;
                }
                else if (state == Visibility.Visible && window == null)
                {
                    IsOpenLantevan = false;
                }

                // Handles are refreshed on every notification so CloseAllBook and CloseAllWinwtpep
                // post to the most recent window with that title.
                OpenedGepReadeIntPtr = FindWindow(null, "粤版数字教材阅读器");
                int lantevanReaderHandle = FindWindow(null, "人教阅读");
                if (lantevanReaderHandle != 0)
                {
                    var source = HwndSource.FromHwnd((IntPtr)lantevanReaderHandle);
                    if (source != null)
                    {
                        var win = source.RootVisual as Window;
                        // A reader found by title is restyled as a borderless, minimise-only
                        // window centred on screen.
                        win.ResizeMode = ResizeMode.CanMinimize;
                        win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        win.WindowStyle = WindowStyle.None;
                    }
                }
                // HwndSource.FromHwnd yields a source only for windows hosted in this process, so
                // a foreign window leaves lantevanWin null.
                lantevanWin = lantevanReaderHandle == 0 ? null : (HwndSource.FromHwnd((IntPtr)lantevanReaderHandle)?.RootVisual as Window);


                if (window != null)
                {
                    gepWin = window;
                }
                bool lantevanIsVisible = lantevanWin != null && lantevanWin.IsVisible;
                bool gepIsVisible = gepWin != null && gepWin.IsVisible;
                bool isGepWin = window != null;
                bool isLantevanWin = !isGepWin;
                // A Visible notification for one reader while the other is already visible returns
                // early, leaving the shelf window state and IsFromWeb untouched. Example: a
                // non-null window becomes visible while the reader found by title shows, so
                // isGepWin and lantevanIsVisible are both true.
                if (state == Visibility.Visible && ((isGepWin && lantevanIsVisible) || (isLantevanWin && gepIsVisible)))
                {
                    return;
                }
                // After a web-requested book becomes visible, the shelf window is minimised once
                // and the web flag is cleared.
                if (frameWindow != null && IsFromWeb && state == Visibility.Visible)
                {
                    frameWindow.WindowState = WindowState.Minimized;
                }
                if (IsFromWeb && state == Visibility.Visible)
                {
                    IsFromWeb = false;
                }
            };



            // Two or three arguments mean a direct book open requested from the web page.
            if (i.Length == 2 || i.Length == 3)
            {
                // The flag lets the visibility callback minimise the shelf once the reader
                // appears.
                IsFromWeb = true;
                DirectOpenBook(i);
                return true;
            }
            else if (i.Length == 1 && i[0] != null)
            {

                // A non-null shelf type without a window creates one whose close is turned into a
                // hide.
                if (frameWindow == null)
                {
                    frameWindow = new FrameWindow(new DigiBookShelf(), "数字教材");
                    frameWindow.Closing += (s, e) =>
                    {
                        e.Cancel = true;
                        frameWindow.Hide();
                    };
                    Application.Current.MainWindow = frameWindow;
                    frameWindow.Show();
                    frameWindow.Activate();
                }
                // A window flagged closed by a non-cancelling Closing handler is replaced by a
                // fresh shelf, switched before it is shown.
                if (frameWindowIsClose)
                {
                    frameWindow.Close();
                    frameWindow = null;
                    digiBookShelf = new DigiBookShelf();
                    frameWindow = new FrameWindow(digiBookShelf, "数字教材");
                    frameWindow.Closing += (s, e) => {
                    frameWindowIsClose = true;
                };
                    Application.Current.MainWindow = frameWindow;
                    frameWindowIsClose = false;
                    SwitchTheBookShelf(i);
                    frameWindow.Show();
                    frameWindow.Activate();
                    return true;
                }
                // Otherwise the existing window switches shelf and is restored and activated.
                SwitchTheBookShelf(i);
                frameWindow.ShowRestore();
                frameWindow.Activate();

            }
            else if (i.Length == 1 && i[0] == null)
            {
                // Restore request: an open SDK book has priority, then a reader window found by
                // title, and only then the shelf window.
                OpenedLantevanReadeIntPtr = FindWindow(null, "人教阅读");
                if (lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.BookIsOpen())
                {
                    if (lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.BookIsOpen())
                    {
                        lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.Show();
                        lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.Activate();
                        lantevan.sdk.reader.View.Textbook.BaseBookReader.Instance.WindowState = WindowState.Maximized;
                        return true;
                    }
                    else
                    {
                        if (OpenedLantevanReadeIntPtr != 0)
                        {
                            // 3 is the Win32 ShowWindow command for a maximised window.
                            ShowWindow((IntPtr)OpenedLantevanReadeIntPtr, 3);
                            SetActiveWindow((IntPtr)OpenedLantevanReadeIntPtr);
                            return true;
                        }

                    }
                }
               
                OpenedGepReadeIntPtr = FindWindow(null, "粤版数字教材阅读器");
                if (OpenedGepReadeIntPtr != 0)
                {
                    ShowWindow((IntPtr)OpenedGepReadeIntPtr, 3);
                    SetActiveWindow((IntPtr)OpenedGepReadeIntPtr);
                    return true;
                }
                if (frameWindow == null)
                {
                    frameWindow = new FrameWindow(new DigiBookShelf(), "数字教材");
                    frameWindow.Closing += (s, e) =>
                    {
                        e.Cancel = true;
                        frameWindow.Hide();
                    };
                    Application.Current.MainWindow = frameWindow;
                    frameWindow.Show();
                    frameWindow.Activate();
                }
                else
                {
                    // An existing shelf window is closed and rebuilt. This window's Closing
                    // handler does not cancel, so after the user closes it a later switch sees
                    // frameWindowIsClose and rebuilds again.
                    frameWindow.Close();
                    frameWindow = null;
                    digiBookShelf = new DigiBookShelf();
                    frameWindow = new FrameWindow(digiBookShelf, "数字教材");
                    frameWindow.Closing += (s, e) =>
                    {
                        frameWindowIsClose = true;
                    };
                    Application.Current.MainWindow = frameWindow;
                    frameWindowIsClose = false;
                    frameWindow.Show();
                    frameWindow.Activate();
                }

            }
            return true;
        }


        /// <summary>
        /// i[0] must unbox to BookShelfType for the SDK call; the same value is then stored as the
        /// current shelf type.
        /// </summary>
        private void SwitchTheBookShelf(object[] i)
        {
            DigiSDKContext.SwitchBookShelf((BookShelfType)i[0]);

            ShelfType = Convert.ToInt16(i[0]);

        }
        string bookId="";
        private bool HasDirectOpenBook;

        /// <summary>
        /// Accepts either a TeachInfoModel and an OpenWay, or a book id, page and OpenWay. In the
        /// model form an empty page stays null and page 1 becomes 0. Example: Page "1" gives 0,
        /// Page "5" gives 5. In the plain form the page is converted as given.
        /// </summary>
        private void DirectOpenBook(object[] i)
        {
            if (i.Length > 1)
            {
                Window bookReader;

                int? page = null;
                OpenWay openWay;
                TeachInfoModel teachInfoModel = new TeachInfoModel();
                if (i[0] is TeachInfoModel)
                {
                    teachInfoModel = (TeachInfoModel)i[0];
                    bookId = teachInfoModel.BookID;
                    if (!string.IsNullOrEmpty(teachInfoModel.Page))
                    {
                        page = Convert.ToInt16(teachInfoModel.Page);
                        if (page == 1)
                        {
                            page = 0;

                        }
                    }
                    openWay = (OpenWay)i[1];
                }
                else
                {
                    bookId = i[0].ToString();
                    page = Convert.ToInt16(i[1]);
                    openWay = (OpenWay)i[2];
                }

                // Set before OpenBook so the visibility callback skips showing the toolbars for
                // this open.
                HasDirectOpenBook = true;
                DigiSDKContext.OpenBook(bookId, null, out bookReader, openWay, page);
                MessageHub.Execute("HideToolBar");
                // Any earlier info window is closed. A new one is attached only when the SDK
                // returned a reader window and the model carries a lesson id.
                if (winSendBkInfo.IsLoaded)
                {
                    winSendBkInfo.Close();
                }

            
                if (bookReader != null && !string.IsNullOrEmpty(teachInfoModel.LessonId))
                {
                    winSendBkInfo = new WinSendBkInfo();
                    winSendBkInfo.Show(bookReader, teachInfoModel);
                }
            }
        }
        public event EventHandler CanExecuteChanged;


    }
}
