/*
 * Runs the main window of a textbook client: it handles login and logout, and switches between the
 * login control, the book shelf and the book center. On load it sets up the shared TextBookReader
 * instance and gives it callbacks into the shelf and this window. Which of the three panels shows
 * is set by hiding the other two. The text of lblLogin records the login state, and the isLogOut
 * flag decides, once the window has closed, whether a fresh LoginWin opens or the application
 * shuts down.
 */
using System;
using System.Windows;
using System.Windows.Input;
using lantevan.sdk.sdkContext;
using System.Windows.Controls;
using SELMELIO.SelvaRa.Paramter;
using lantevan.sdk.books.View.Models.EventHander;
using lantevan.sdk.core.View.TextBookReader;
using lantevan.sdk.context;
using lantevan.sdk.reader.View.Textbook;
using SELMELIO.Windows;
using lantevan.sdk.books.View.UserControls;
using SELMELIO.Logs;

namespace TALMETIA
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Stays null until MainWindow_Loaded runs, so any handler that uses it before then would
        /// hit a null reference.
        /// </summary>
        private TextBookReader mTextBookReader;
        /// <summary>
        /// Only the confirmed logout path in btnLogin_Click sets this. Closing through the close
        /// image leaves it false, so MWindow_Closed shuts the application down.
        /// </summary>
        private bool isLogOut=false;
        public MainWindow()
        {
            // The XAML controls must exist before their events can be wired, so
            // InitializeComponent comes first.
            InitializeComponent();
            loginCtrl.OnLoginClick += LoginCtrl_OnLoginClick;
            loginCtrl.OnLogoutClick += LoginCtrl_OnLogoutClick;
            Loaded += MainWindow_Loaded;
            Closing += MainWindow_Closing;
            bookShopTest.UserActiveHandler += UserActiveHandler_Listen;
        }

        private void UserActiveHandler_Listen(object sender, ActiveHandlerEventArgs e)
        {
            // Casts the sender, so this handler expects to be raised only by a BookCenterControl;
            // any other sender throws InvalidCastException.
            var bchandler = (BookCenterControl)sender;
            var enterCode = new EnterCode {BookId = e.BookId,BCC=bchandler};
            // ShowDialog is modal, so the book center waits until the EnterCode dialog is closed.
            enterCode.ShowDialog();
        }


        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Queued with BeginInvoke, so the book is closed after Closing returns. Any exception,
            // including a null mTextBookReader if the window never loaded, is swallowed so
            // shutdown continues.
            this.Dispatcher.BeginInvoke(new Action(() => { try { if (mTextBookReader.BookIsOpen()) { mTextBookReader.CloseBook(true); } } catch {} }));
        }


        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {            
            Mellara.CU.GetAccessToken();


            booksShelf.OnAddTextbook = BtnAddTextBook_Click;

            // Reuses a shared reader already set on BaseBookReader.Instance, but replaces it if it
            // is missing or of another reader type.
            if (BaseBookReader.Instance == null || !(BaseBookReader.Instance is TextBookReader))
            {
                BaseBookReader.Instance = new TextBookReader();
            }
            mTextBookReader = BaseBookReader.Instance as TextBookReader;
            mTextBookReader.BeginInit();
            mTextBookReader.EndInit();
            Application.Current.MainWindow = this;
            // These callbacks let the reader re-sort the shelf, update open times, and hide or
            // show this window while a book is open.
            mTextBookReader.SortMyTextBookCallBack = booksShelf.SortTBList;
            mTextBookReader.UpdateMyTextBookOpenTimeCallBack = booksShelf.UpdateTbListOpentime;
            mTextBookReader.SetOwnerVisibilityCallBack = SetMainWinVisibility;
            mTextBookReader.InitNotDownloadResPop(mTextBookReader.ResNotDownloadPop);
            // Reuses the maximize handler as a toggle: from Normal the window becomes maximized
            // and the icon changes to the restore image.
            Image_MouseLeftButtonDown(null, null);
        }
        private void BookShopTest_Loaded(object sender, RoutedEventArgs e)
        {
            booksShelf.Visibility = Visibility.Visible;
        }

        private void BtnAddTextBook_Click(object sender, EventArgs e)
        {
            // With no network the user gets a message and stays on the shelf; otherwise the book
            // center opens.
            if (!CommonParamter.Instance.GetInternetState)
            {
                #region 网络服务状态错误
                CustomMessageBox.Info("当前网络服务状态出现问题，请稍后尝试!", "确定", "", this);
                #endregion
                return;
            }
            btnbookcenterTest_Click(null, null);
        }





        private void SetMainWinVisibility(Visibility state)
        {
            // Invoke is synchronous, so the reader's callback can run from any thread and returns
            // only after the change is applied. Errors are logged instead of being thrown back to
            // the reader.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    this.Visibility = state;
                    if (state == Visibility.Visible)
                    {
                        this.Activate();
                    }
                }
                catch (Exception err)
                {
                    LogHelper.Instance.Error(err);
                }
            }));
        }

        private void LoginCtrl_OnLogoutClick(object sender, DemoLoginEventArgs e)
        {
            SDKContext.Instance.Logout();
        }

        private void LoginCtrl_OnLoginClick(object sender, DemoLoginEventArgs e)
        {
            // A return value of zero means success. Any other value is shown to the user inside
            // the brackets, and the view does not change.
            var rt = SDKContext.Instance.Login(LANTEVAN.AuthCode, LANTEVAN.User_id);
            if (rt != 0)
            {
                MessageBox.Show(string.Format("登录失败.[{0}]", rt));
                return;
            }
            lblLogin.Content = "退出登录";
            // Reloads the book center data for the new session before switching to the shelf.
            bookShopTest.InitTextbookData(false);
            btnMyBookShelf_Click(null, null);
                    



        }



        private void btnLogin_Click(Object sender, MouseButtonEventArgs e)
        {
            // The label text works as a three-state switch: "请登录" opens the login control and
            // turns the label into "返回", "返回" goes back to the book center, and "退出登录" asks before
            // logging out and closing.
            string strLogout = lblLogin.Content.ToString();
            if(strLogout=="请登录")
            {
                bookShopTest.Visibility = Visibility.Hidden;
                loginCtrl.Visibility = Visibility.Visible;
                booksShelf.Visibility = Visibility.Hidden;
                lblLogin.Content = "返回";
            }
            else if(strLogout=="退出登录")
            {
                MessageBoxResult messageBoxResult = MessageBox.Show("请确认是否退出？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                if (messageBoxResult == MessageBoxResult.Yes)
                {
                    SDKContext.Instance.Logout();
                    // Must be set before Close so that MWindow_Closed opens a new LoginWin instead
                    // of shutting down.
                    isLogOut = true;
                    Close();
                }
               
            }
            else if(strLogout=="返回")
            {
                lblLogin.Content = "请登录";
                btnbookcenterTest_Click(null, null);
            }

        }
        //设置控件的显示状态

        private void btnMyBookShelf_Click(object sender, RoutedEventArgs e)
        {
            // When not logged in, this runs the login flow instead of showing the shelf.
            if (CommonParamter.Instance.IsLogin)
            {
                bookShopTest.Visibility = Visibility.Hidden;
                // Copies the window's own visibility rather than forcing Visible, so a hidden
                // window keeps the shelf hidden.
                booksShelf.Visibility = this.Visibility;
                loginCtrl.Visibility = Visibility.Hidden;
                SetButtonStyle(btnMyBookShelf);
            }
            else
            {
                btnLogin_Click(null, null);
            }
        }

        private void btnBookShop_Click(object sender, RoutedEventArgs e)
        {
            bookShopTest.Visibility = Visibility.Hidden;
            booksShelf.Visibility = Visibility.Hidden;
            loginCtrl.Visibility = Visibility.Hidden;
        }

        private void btnOpenBook_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Resets both navigation labels to the LableEmpty style and then marks the given one with
        /// LableAction, so exactly one tab looks active.
        /// </summary>
        private void  SetButtonStyle(Label btn)
        {

            Style styleEmpty = (Style)this.Resources["LableEmpty"];
            Style styleAction = (Style)this.Resources["LableAction"];
            btnbookcenterTest.Style = styleEmpty;
            btnMyBookShelf.Style = styleEmpty;
            btn.Style = styleAction;
        }

        private void btnbookcenterTest_Click(object sender, RoutedEventArgs e)
        {
            booksShelf.Visibility = Visibility.Hidden;
            loginCtrl.Visibility = Visibility.Hidden;

            bookShopTest.Visibility = Visibility.Visible;
            // The data is reloaded on every visit to the book center, not only the first.
            bookShopTest.InitTextbookData(false);

            SetButtonStyle(btnbookcenterTest);
        }


        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        /// <summary>
        /// 最大化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                this.WindowState = WindowState.Maximized;
                ImgMax.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("images/normal_window.png", UriKind.Relative));
            }
            else
            {
                this.WindowState = WindowState.Normal;
                ImgMax.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("images/max_window.png", UriKind.Relative));
            }

        }

        // 关闭
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closing here leaves isLogOut false, so MWindow_Closed ends the application.
            if (MessageBox.Show("确定要退出客户端么？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                Close();
            }
        }
        // 最小化
        private void ImgMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void LblLogin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void BtnMyBookShelf1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            btnMyBookShelf_Click(null,null);
        }

        private void BtnbookcenterTest_MouseDown(object sender, MouseButtonEventArgs e)
        {
            btnbookcenterTest_Click(null, null);
        }

       

       

        private void MWindow_Closed(object sender, EventArgs e)
        {
            // Runs after the window has closed: after a confirmed logout a new login window opens,
            // and every other close shuts the application down.
            if(isLogOut)
            {
                LoginWin loginWin = new LoginWin();
                loginWin.Show();
            }
            else
                Application.Current.Shutdown();
        }






    }
}
