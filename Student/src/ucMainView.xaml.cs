/*
 * Student main view. At construction it marks the app as past the login window. On Loaded it
 * disables features for users of type 5. Clicks on book covers open a finished book in the reader
 * or start a background download. Hovering over a recommendation item toggles the opacity of the
 * ellipses inside it.
 */
using DigiBook.Entity;
using DigiBook.SDK.Context;
using Student.Entity;
using System.Threading.Tasks;
using Util.DB.Entity;
using Student.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Student
{
    /// <summary>
    /// 学生端主界面
    /// </summary>
    public partial class ucMainView : UserControl
    {
        public ucMainView()
        {
            InitializeComponent();
            GlobalData.IsLoginWindow = false;     
            this.Loaded += UcMainView_Loaded;
        }

        private void UcMainView_Loaded(object sender, RoutedEventArgs e)
        {         
            // Users of type 5 lose the report, info and open buttons. Only the first two are
            // dimmed to half opacity, while btnOpen is just disabled.
            if (GlobalData.User.UserType == 5)
            {
                btnReport.IsEnabled = false;
                btnReport.Opacity = 0.5;
                btnMyInfo.IsEnabled = false;
                btnMyInfo.Opacity = 0.5;
                btnOpen.IsEnabled = false;
            }
        }

        /// <summary>
        /// A downloaded book opens in the reader; another is downloaded.
        /// </summary>
        private void BookCover_BookCoverBtnClick(object sender, RoutedEventArgs e)
        {
            var book = (sender as FrameworkElement).DataContext as Book;
            // Only the exact status "finished" opens the reader; any other status, including null,
            // starts a download.
            if (book.Status == "finished")
            {
                Window reader;
                DigiSDKContext.OpenBook(book.Uuid, null, out reader, OpenWay.Normal);
            }
            else
            {
                // The download runs on the thread pool without being awaited, so the click returns
                // at once.
                Task.Run(() => DigiSDKContext.DownloadBook(book));
            }
        }

        private void Progressbar_CircleProgressClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A recommended book is downloaded.
        /// </summary>
        private void bookCover_RecommendBtnClick(object sender, RoutedEventArgs e)
        {
            var book = (sender as FrameworkElement).DataContext as Book;
            Task.Run(() => DigiSDKContext.DownloadBook(book));
        }

        /// <summary>
        /// 书籍推荐排行中侧边按钮切换显示方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only direct children of the Grid are checked, so ellipses nested deeper keep their
            // opacity.
            foreach (var item in (sender as Grid).Children)
            {
                if (item is System.Windows.Shapes.Ellipse)
                {
                    (item as System.Windows.Shapes.Ellipse).Opacity = 0.1;
                }
            }
        }

        /// <summary>
        /// 书籍推荐排行中侧边按钮切换显示方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The sender is cast to a Grid here as well, and the same direct ellipses go back to
            // opacity 0.
            foreach (var item in (sender as Grid).Children)
            {
                if (item is System.Windows.Shapes.Ellipse)
                {
                    (item as System.Windows.Shapes.Ellipse).Opacity = 0;
                }
            }
        }
    }
}
