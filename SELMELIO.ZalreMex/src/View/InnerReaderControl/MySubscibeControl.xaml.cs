/*
 * Shows the current user's subscribed shared books as a paged list, and lets the user open one,
 * close it, cancel a subscription, or sort by title or score. On the first Loaded event it creates
 * a SubscibeBookViewModel and connects two callbacks. The view model reports page totals through
 * SetPagingCount, and the pager reports page changes through ChanagePage, which reloads the list.
 * InitData reads the view model that Loaded creates, so it has to run after Loaded. While a book
 * is open, the shared mIsShareBookOpening flag blocks reloading, sorting and cancelling.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    /// <summary>
    /// MySubscibeControl.xaml 的交互逻辑
    /// </summary>
    public partial class MySubscibeControl : UserControl
    {
        #region Property Members

        /// <summary>
        /// Invoked with the subscribe ID and file URL when a row is opened, and with two empty
        /// strings when it is closed.
        /// </summary>
        public OpenSubscibeBookHandler OnOpenSubscibeBook;//打开样本；

        SubscibeBookViewModel mSubscibeBookVM;
        InnerReaderWindow ownerWin;
        /// <summary>
        /// Set when a row is opened with the eye button and cleared when it is closed; while true,
        /// InitData disables the pager and the sort and cancel handlers return early.
        /// </summary>
        private bool mIsShareBookOpening;

        #endregion Property Members


        #region 构造函数
        public MySubscibeControl()
        {
            InitializeComponent();
        }
        #endregion 构造函数

        #region 事件处理
        /// <summary>
        /// XAML控件完成数据加载后触发
        /// 初始化数据加载对象
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is created here rather than in the constructor. It is built on the
            // first Loaded event and reused on later ones, so sort state, page and list are kept
            // when DataContext is rebound.
            if (mSubscibeBookVM == null)
                mSubscibeBookVM = new SubscibeBookViewModel();

            this.DataContext = mSubscibeBookVM;
            // These callbacks are reassigned on every Loaded event, which simply replaces the
            // earlier ones with the same methods.
            mSubscibeBookVM.SetPagingCountCallBack = SetPagingCount;
            ucPaging.PageIndexChanngedCallBack = ChanagePage;

            // Looks upward from the parent for the hosting InnerReaderWindow, which serves as
            // owner of the message boxes; it is null when the control is not inside one.
            ownerWin = VisualHelper.VisualUpwardSearch<InnerReaderWindow>(this.Parent) as InnerReaderWindow;
        }


        /// <summary>
        /// 加载我订阅的分享样本数据
        /// </summary>
        public void InitData(string strUserID, string strBookID)
        {
            // While a book is open the list is not reloaded and paging is disabled, so the opened
            // row stays on screen.
            if (mIsShareBookOpening)
            {
                ucPaging.IsEnabled = false;
                return;
            }
            else
            {
                ucPaging.IsEnabled = true;
            }

            // BookID and UserID must be set before InitMySubscibeData so the load uses the new
            // values.
            this.mSubscibeBookVM.BookID = strBookID;
            this.mSubscibeBookVM.UserID = strUserID;

            this.mSubscibeBookVM.InitMySubscibeData();
        }

        /// <summary>
        /// 取消订阅分享的图书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnCancelSubscribe_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked button takes the row's ShareBookDataModel as its DataContext; any
                // other context ends the handler silently.
                ShareBookDataModel model = (sender as FrameworkElement).DataContext as ShareBookDataModel;
                if (null == model)
                {
                    return;
                }

                // Cancelling is ignored while a book is open.
                if (mIsShareBookOpening)
                {
                    return;
                }

                if (false == CustomMessageBox.Question("确定要取消订阅？", AppConfigHelper.ProductName, owner: ownerWin))
                {
                    return;
                }

                // The tracking event records the book ID and the row's subscribe ID before the
                // delete request is made.
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = AppUtility.ActivityIdTransform(AppUtility.ACTIVITY_ID_SHARE_CANCEL_SUBSCRIBE),                    
                    Passive = mSubscibeBookVM.BookID,//取消订阅的样本类型
                    FromPos = AppUtility.ACTIVITY_FROM_SUBSCRIBE_ONLINE,//取消订阅操作的发起学生
                    Params = string.Format("{{\"subscribe_id\":\"{0}\"}}", model.SubscribeID)
                });

                // On success the list goes back to page 1 and reloads, because the removed row can
                // leave the current page short or empty. The reload is not awaited, so the success
                // message can appear before the list refreshes.
                if (await mSubscibeBookVM.DelShareTextbook(model.ID))
                {
                    mSubscibeBookVM.CurPage = 1;
                    mSubscibeBookVM.GetMySubscibeListAsync();
                    CustomMessageBox.Info("取消订阅成功！", AppConfigHelper.ProductName, owner: ownerWin);
                }
                else
                {
                    CustomMessageBox.Info("取消订阅失败！", AppConfigHelper.ProductName, owner: ownerWin);
                }
            }
            catch (Exception err)
            {
                // Any exception, including one from the delete request, is logged and reported to
                // the user as a failed cancel.
                LogHelper.Instance.Error(err.ToString());
                CustomMessageBox.Info("取消订阅失败！", AppConfigHelper.ProductName, owner: ownerWin);
            }
        }

        /// <summary>
        /// 打开样本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEye_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strSubScribeId = string.Empty;
                string strFdfUrl = string.Empty;

                // As in cancel, the row model comes from the clicked element's DataContext.
                ShareBookDataModel model = (sender as FrameworkElement).DataContext as ShareBookDataModel;

                if (null == model)
                {
                    return;
                }

                // Toggle: a row in state Open is switched to Opened and its book is opened; a row
                // in any other state is closed and reset to Open.
                if (model.IsFdfOpened == (int)FDFIsOpenStatus.Open)
                {
                    CommonParamter.Instance.CurrentSubscribedName = model.SubscribeName;

                    model.IsFdfOpened = (int)FDFIsOpenStatus.Opened;

                    strSubScribeId = model.SubscribeID;
                    strFdfUrl = model.FdfUrl;
                    // From here until the row is closed again, paging, sorting and cancelling are
                    // blocked.
                    this.mIsShareBookOpening = true;

                    TrackerManager.Tracker.OnEvent(new EventActivity()
                    {
                        ActionId = AppUtility.ActivityIdTransform(AppUtility.ACTIVITY_ID_SHARE),
                        Passive = mSubscibeBookVM.BookID,//分享的样本类型
                        FromPos = AppUtility.ACTIVITY_FROM_SUBSCRIBE_ONLINE,//被订阅操作的发起学生
                        Params = string.Format("{{\"subscribe_id\":\"{0}\"}}", model.SubscribeID)
                    });

                }
                else
                {
                    // Closing clears the shared name and later passes empty strings to
                    // OnOpenSubscibeBook.
                    CommonParamter.Instance.CurrentSubscribedName = string.Empty;

                    model.IsFdfOpened = (int)FDFIsOpenStatus.Open;

                    strSubScribeId = string.Empty;
                    strFdfUrl = string.Empty;
                    this.mIsShareBookOpening = false;

                    TrackerManager.Tracker.OnEvent(new EventActivity()
                    {
                        ActionId = AppUtility.ActivityIdTransform(AppUtility.ACTIVITY_ID_SHARE_CLOSE),
                        Passive = mSubscibeBookVM.BookID,//被关闭的样本类型
                        FromPos = AppUtility.ACTIVITY_FROM_SUBSCRIBE_ONLINE,//关闭其他科目样本操作的发起学生
                        Params = string.Format("{{\"subscribe_id\":\"{0}\"}}", model.SubscribeID)
                    });
                }

                // Every other row is reset to Open, so only the clicked row can remain Opened.
                // Example: with A Opened and B Open, clicking B leaves B Opened and A Open, and
                // the single notification carries B's ID and URL.
                for (int i = 0; i < mSubscibeBookVM.ShareBookDataCollection.Count; i++)
                {
                    ShareBookDataModel o = mSubscibeBookVM.ShareBookDataCollection[i];
                    if (o.ID != model.ID)
                    {
                        o.IsFdfOpened = (int)FDFIsOpenStatus.Open;
                    }
                }

                // Listeners get either the ID and URL, or two empty strings when the book is
                // closed.
                if (OnOpenSubscibeBook != null)
                    OnOpenSubscibeBook.Invoke(strSubScribeId, strFdfUrl);

                MainWindow mainWin = System.Windows.Application.Current.MainWindow as MainWindow;
                if (mainWin != null)
                {
                    // This runs only when the application's main window is a MainWindow.
                    mainWin.ShowActivated = true;
                }
            }
            catch (Exception err)
            {
                // Errors are only logged, with no message to the user.
                LogHelper.Instance.Error("京西习题册 打开样本失败" + err.ToString());
            }
        }

        /// <summary>
        /// 页码改变事件
        /// </summary>
        /// <param name="nPageNnm"></param>
        private void ChanagePage(int nPageNnm)
        {
            try
            {
                // Called by the pager with the chosen page number, which is stored before the list
                // is refetched.
                mSubscibeBookVM.CurPage = nPageNnm;
                mSubscibeBookVM.GetMySubscibeListAsync();
            }
            catch (Exception err)
            {
                // Only exceptions thrown before the load returns reach this catch, because the
                // load call is not awaited.
                LogHelper.Instance.Error("京西习题册 分享样本翻页失败" + err.ToString());
            }
        }

        /// <summary>
        /// 设置总页码和当前页码
        /// </summary>
        /// <param name="totlePages">总页码</param>
        /// <param name="curPage">当前页码</param>
        private void SetPagingCount(int totlePages, int curPage)
        {
            // Called back by the view model after a load, so the pager shows the totals from the
            // server.
            ucPaging.TotalPages = totlePages;
            ucPaging.CurrentPage = curPage;
        }

        /// <summary>
        /// 搜索请求数据
        /// </summary>
        private void SearchData()
        {
            try
            {
                // A new sort order changes which rows fall on each page, so the search starts
                // again from page 1.
                mSubscibeBookVM.CurPage = 1;
                mSubscibeBookVM.GetMySubscibeListAsync();
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("京西习题册 搜索请求数据失败" + e.ToString());
                // Unlike the other failure messages, this one uses a fixed caption instead of the
                // product name.
                CustomMessageBox.Info("获取数据失败！", "提示", owner: ownerWin);
            }
        }

        /// <summary>
        /// 名称 排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSortTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mIsShareBookOpening)
            {
                return;
            }

            // Both flags are read before InitSort so the previous state survives the reset. The
            // cycle is ascending to descending, descending to ascending, and unsorted to
            // ascending. This method does not request a reload itself.
            bool blAsc = mSubscibeBookVM.TitleSortAsc;
            bool blDesc = mSubscibeBookVM.TitleSortDesc;
            mSubscibeBookVM.InitSort();
            if (blAsc)
            {
                mSubscibeBookVM.TitleSortDesc = true;
            }
            else if (blDesc)
            {
                mSubscibeBookVM.TitleSortAsc = true;
            }
            else
            {
                mSubscibeBookVM.TitleSortAsc = true;
            }

            // Sorting by title sends a tracking event without Params.
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = AppUtility.ActivityIdTransform(AppUtility.ACTIVITY_ID_SUBSCRIBE_ORDER),
                Passive = mSubscibeBookVM.BookID,//排序样本类型
                FromPos = AppUtility.ACTIVITY_FROM_SUBSCRIBE_ONLINE,//被分享的操作容器
            });
        }

        /// <summary>
        /// 名称 升序 选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rabtnTitleAsc_Checked(object sender, RoutedEventArgs e)
        {
            // Checking a title sort option refetches the list from page 1.
            this.SearchData();
        }

        /// <summary>
        /// 名称 降序 选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rabtnTitleDesc_Checked(object sender, RoutedEventArgs e)
        {
            // Same reload as ascending; only the view model's sort flags differ.
            this.SearchData();
        }


        /// <summary>
        /// 评分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridScore_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mIsShareBookOpening)
            {
                return;
            }

            // The score column follows the same cycle as title. Example: with ScoreAsc true and
            // ScoreDesc false, InitSort runs first and then ScoreDesc becomes true.
            bool blAsc = mSubscibeBookVM.ScoreAsc;
            bool blDesc = mSubscibeBookVM.ScoreDesc;
            mSubscibeBookVM.InitSort();
            if (blAsc)
            {
                mSubscibeBookVM.ScoreDesc = true;
            }
            else if (blDesc)
            {
                mSubscibeBookVM.ScoreAsc = true;
            }
            else
            {
                mSubscibeBookVM.ScoreAsc = true;
            }

            // Score sorting is tracked under its own activity ID.
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = AppUtility.ActivityIdTransform(AppUtility.ACTIVITY_ID_SUBSCRIBE_SCORE_ORDER),
                Passive = mSubscibeBookVM.BookID,//排序样本类型
                FromPos = AppUtility.ACTIVITY_FROM_SUBSCRIBE_ONLINE,//被订阅的操作容器
            });
        }
        /// <summary>
        /// 评分 升序 选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rabtnScoreAsc_Checked(object sender, RoutedEventArgs e)
        {
            // Checking a score sort option refetches the list from page 1.
            this.SearchData();
        }

        /// <summary>
        /// 评分 降序 选择事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rabtnScoreDesc_Checked(object sender, RoutedEventArgs e)
        {
            // Same reload as score ascending.
            this.SearchData();
        }
        #endregion 事件处理

    }
}
