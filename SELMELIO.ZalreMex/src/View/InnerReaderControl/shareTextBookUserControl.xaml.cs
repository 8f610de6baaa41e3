/*
 * Drives a panel that lists other users' shared versions of the current textbook, backed by a
 * ShareBookViewModel that the control creates on load and binds as its DataContext. Searches,
 * filter buttons, sort changes and pager clicks all set CurPage and call GetShareBookListAsync,
 * and the view model reports page totals back through SetPagingCount. Row buttons subscribe, rate,
 * report or open a share. The open state lives in mIsShareBookOpening, which blocks most other
 * actions until the same share is closed again. InitData and every handler need Loaded to have run
 * first, since the view model is only created there.
 */
using System;
using System.Collections.Generic;
using SELMELIO.Models;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.ZalreMex.Model;
using SELMELIO.Windows;
using SELMELIO.Logs;
using SELMELIO.Data;
using SELMELIO.Utilities;
using System.Windows.Controls;
using SELMELIO.ZalreMex.Paramter;
using System.Windows;
using System.Windows.Input;
using SELMELIO.DataAnalytics;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    /// <summary>
    /// shareTextBookUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ShareTextBookUserControl : UserControl
    {
        /// <summary>
        /// Created in UserControl_Loaded and dereferenced by InitData and every handler, so any of
        /// them called before Loaded would throw on a null reference.
        /// </summary>
        private ShareBookViewModel mShareBookVM;
        /// <summary>
        /// Current user ID, set by InitData and compared with each row's SubscribeID to refuse
        /// subscribing to, rating or opening the user's own share.
        /// </summary>
        private string mUserID;
        /// <summary>
        /// Book ID set by InitData and sent as the Passive value of every tracking event raised
        /// here.
        /// </summary>
        private string mBookID;
        /// <summary>
        /// Found by walking up the visual tree in Loaded and passed as the owner of each message
        /// box; it stays null until then.
        /// </summary>
        InnerReaderWindow ownerWin = null;
        /// <summary>
        /// Raised from btnEye_Click with the sharer's ID and file URL when a share is opened, or
        /// with two empty strings when it is closed.
        /// </summary>
        public OpenSubscibeBookHandler OnOpenSubscibeBook;

        /// <summary>
        /// Receives warning toasts; the null-conditional invocations mean nothing is shown when no
        /// callback is assigned.
        /// </summary>
        public ShowInfo ShowInfoCallBack { get; set; }

        /// <summary>
        /// True while a share opened through btnEye_Click is being viewed; InitData, subscribe,
        /// rate, report and the four sort headers all return early while it is set.
        /// </summary>
        bool mIsShareBookOpening = false;

        public ShareTextBookUserControl()
        {
            // Both IDs start empty and only get real values from InitData.
            mUserID = string.Empty;
            mBookID = string.Empty;
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A fresh view model is built on each Loaded event, so a control that is unloaded and
            // loaded again starts with an empty list and default sort state.
            mShareBookVM = new ShareBookViewModel();
            this.DataContext = mShareBookVM;

            // Lets the view model push the total page count and current page into the pager after
            // it fetches a list.
            mShareBookVM.SetPagingCountCallBack = new SELMELIO.ZalreMex.ViewModel.SetPagingCount(this.SetPagingCount);
            // Pager clicks come back through ChanagePage, which fetches the chosen page with the
            // current filters and sort.
            ucPaging.PageIndexChanngedCallBack = new PageIndexChannged(this.ChanagePage);
            ucKeywordSeaarch.txtKeyWord.PreviewKeyDown += txtKeyWord_PreviewKeyDown;
            ucKeywordSeaarch.btnSearch.Click += btnSearch_Click;
            // Searched from Parent, so the control must already sit inside the visual tree; if the
            // result is not an InnerReaderWindow, the as-cast leaves ownerWin null and message
            // boxes open without an owner.
            this.ownerWin = this.Parent.VisualUpwardSearch<InnerReaderWindow>() as InnerReaderWindow;
        }


        /// <summary>
        /// 初始化分享数据
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="strOrgID"></param>
        /// <param name="strBookID"></param>
        public void InitData(string strUserID, string strOrgID, string strBookID)
        {
            // While a share is open the panel is disabled and the new user and book IDs are
            // ignored, so the list keeps showing the data that belongs to the open share.
            if (mIsShareBookOpening)
            {
                EnableControl(false);
                return;
            }
            else
            {
                // Re-enables controls that an earlier call may have disabled while a share was
                // open.
                EnableControl(true);
            }
            // The view model and the local fields get the same IDs before InitData runs, so the
            // first fetch, the self-share checks and later tracking events all agree.
            mShareBookVM.BookID = strBookID;
            mBookID = strBookID;
            mShareBookVM.UserID = strUserID;
            mUserID = strUserID;
            mShareBookVM.InitData();
        }

        /// <summary>
        /// 查询按钮事件【搜索】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // SearchData resets to page one before fetching, so a new keyword never keeps the page
            // number of the previous result.
            this.SearchData();
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = PageActions.InnerReaderShareSearch,
                Passive = mBookID,
                FromPos = PageReferrers.BookMarketWindow.ToString(),
            });
        }

        /// <summary>
        /// 【回车查询】事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtKeyWord_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Focus moves to the search button and then back, so the text box loses focus and
            // regains it around the search; the null arguments are fine because the click handler
            // ignores them.
            if (e.Key == Key.Enter)
            {
                ucKeywordSeaarch.btnSearch.Focus();
                this.btnSearch_Click(null, null);
                ucKeywordSeaarch.txtKeyWord.Focus();
            }
        }

        /// <summary>
        /// 单击【学校共享】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void raBtnSchoolShare_Click(object sender, RoutedEventArgs e)
        {
            // The search runs only when the view model reports SchoolShare as set; a click that
            // leaves it false fetches nothing and sends no tracking event.
            if (!mShareBookVM.SchoolShare)
            {
                return;
            }
            this.SearchData();
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = PageActions.InnerReaderShareSchool,
                Passive = mBookID,
                FromPos = PageReferrers.BookMarketWindow.ToString(),
            });
        }

        /// <summary>
        /// 单击【个人共享】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void raBtnUser_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as the school filter: nothing happens unless the view model's UserShare
            // flag is set.
            if (!mShareBookVM.UserShare)
            {
                return;
            }
            this.SearchData();
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = PageActions.InnerReaderShareUser,
                Passive = mBookID,
                FromPos = PageReferrers.BookMarketWindow.ToString(),
            });          
        }


        /// <summary>
        /// 搜索
        /// </summary>
        void SearchData()
        {
            try
            {
                // Every new search starts on page one; ChanagePage is the only place that requests
                // any other page.
                mShareBookVM.CurPage = 1;
                mShareBookVM.GetShareBookListAsync();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("shareTextBookUserControl::SearchData:" + ex.ToString());
                // On failure the user is told to check the network, with the reader window as the
                // dialog owner.
                CustomMessageBox.Info("处理失败，请检查网络连接", ApplicationInfo.ProductName,"",
                    ownerWin);
            }
        }

        /// <summary>
        /// 单击【订阅按钮】事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnSubscribe_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each row's button carries its ShareBookDataModel as DataContext; a sender that
                // is not a Button makes the cast null, and the resulting exception is logged by
                // the catch below.
                ShareBookDataModel model = (sender as Button).DataContext as ShareBookDataModel;
                if (model == null || mIsShareBookOpening)
                {
                    return;
                }
                // Subscribing to one's own share is refused with a toast before any confirmation
                // dialog appears.
                if (mUserID == model.SubscribeID)
                {
                    ToastInfo toast = new ToastInfo()
                    {
                        Content = "不能订阅自己分享的内容",
                        IconType = ToastMessageIconType.Warning
                    };
                    ShowInfoCallBack?.Invoke(toast);
                    return;
                }
                // IsSubscribe of 1 marks a subscribed row and leads to the cancel path; any other
                // value is treated as not subscribed and leads to the subscribe path.
                if (model.IsSubscribe == 1)
                {
                    if (CustomMessageBox.Question("是否确定取消订阅？", ApplicationInfo.ProductName,
                       "确定", this.ownerWin))
                    {
                        // Awaited so the row's IsSubscribe flips to 0 only after the cancel call
                        // returns true; on false the row keeps its state and an error box is
                        // shown.
                        bool bRes = await this.mShareBookVM.CancelShareTextbook(model.ID);
                        if (bRes)
                        {
                            CustomMessageBox.Info("取消订阅成功", ApplicationInfo.ProductName, "",this.ownerWin);
                            // The row is updated locally instead of fetching the list again.
                            model.IsSubscribe = 0;
                        }
                        else
                        {
                            CustomMessageBox.Info("取消订阅失败", ApplicationInfo.ProductName, "", this.ownerWin);
                        }
                        // The tracking event is sent once the dialog is confirmed, whether the
                        // call succeeded or failed; declining the dialog sends nothing.
                        TrackerManager.Tracker.OnEvent(new EventActivity()
                        {
                            ActionId = PageActions.InnerReaderShareUnSubscribe,
                            Passive = mBookID,
                            FromPos = PageReferrers.BookMarketWindow.ToString(),
                            Params = string.Format("friendUserId={0}", model.SubscribeID)
                        });
                    }
                }
                else
                {
                    if (CustomMessageBox.Question("是否确定订阅？", ApplicationInfo.ProductName,
                        "确定", this.ownerWin))
                    {
                        // Mirror of the cancel path: IsSubscribe becomes 1 only when the call
                        // returns true.
                        bool bRes = await this.mShareBookVM.SetShareTextbook(model.ID);
                        if (bRes)
                        {
                            CustomMessageBox.Info("订阅成功", ApplicationInfo.ProductName, "", this.ownerWin);
                            model.IsSubscribe = 1;
                        }
                        else
                        {
                            CustomMessageBox.Info("订阅失败", ApplicationInfo.ProductName, "", this.ownerWin);
                        }
                        TrackerManager.Tracker.OnEvent(new EventActivity()
                        {
                            ActionId = PageActions.InnerReaderShareSubscribe,
                            Passive = mBookID,
                            FromPos = PageReferrers.BookMarketWindow.ToString(),
                            Params = string.Format("friendUserId={0}", model.SubscribeID)
                        });
                    }
                }
                model = null;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 单击【评分】按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSocre_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same row lookup and guards as the subscribe button: rows are ignored while a
                // share is open, and the user's own share cannot be rated.
                ShareBookDataModel model = (sender as Button).DataContext as ShareBookDataModel;
                if (model == null || mIsShareBookOpening)
                {
                    return;
                }
                if (mUserID == model.SubscribeID)
                {
                    ToastInfo toast = new ToastInfo()
                    {
                        Content = "不能给自己的分享打分",
                        IconType = ToastMessageIconType.Warning
                    };
                    ShowInfoCallBack?.Invoke(toast);
                    return;
                }
                // The score control is shown over the list and given the current user, the share's
                // row ID, the textbook name and the signed-in user's display name.
                ucSocre.Visibility = Visibility.Visible;
                ucSocre.InitScore(mUserID, "lantevan-share-textbook",
                    model.ID, "lantevan-share-textbook", model.TextBookName, CommonParamter.Instance.UserInfo.Name);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("btnSocre_Click:" + ex.ToString());
            }
        }


        /// <summary>
        /// 单击【举报】按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reporting works on any row, including the user's own, since this handler has no
                // SubscribeID check.
                ShareBookDataModel model = (sender as Button).DataContext as ShareBookDataModel;
                if (model == null || mIsShareBookOpening)
                {
                    return;
                }
                this.reportControl.Visibility = Visibility.Visible;
                IDictionary<string, string> dc = new Dictionary<string, string>();

                // The report payload names both the function unit and the object type
                // "lantevan-share-textbook". objectCode identifies the reported share by its row ID.
                dc["customCode"] = mUserID;//用户ID
                dc["functionUnit"] = "lantevan-share-textbook";
                dc["objectCode"] = model.ID; //举报对象的ID
                dc["objectType"] = "lantevan-share-textbook"; //举报类型
                // The reporter's details come from a lookup by user ID; if it returns null, the
                // name and phone entries are stored as null.
                var sendUser = new UserDataAccess().GetUserInfoByUserId(mUserID);
                dc["reporterName"] = sendUser?.Name;//举报人姓名
                dc["reporterPhoneNum"] = sendUser?.Phone;//举报人手机号
                // The title passed to the report control is the textbook name wrapped in 《》 title
                // marks.
                this.reportControl.InitData(dc, string.Format(string.Format("《{0}》", model.TextBookName)));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("btnReport_Click:" + ex.ToString());
            }
        }

        /// <summary>
        /// 分页控件单击【翻页】事件
        /// </summary>
        /// <param name="nPageNnm"></param>
        private void ChanagePage(int nPageNnm)
        {
            try
            {
                // Stores the page picked in the pager and fetches it, keeping the current keyword,
                // filter and sort.
                mShareBookVM.CurPage = nPageNnm;
                mShareBookVM.GetShareBookListAsync();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("topHundredUserControl::ChanagePage:" + ex.ToString());
                CustomMessageBox.Info("处理失败，请检查网络连接", ApplicationInfo.ProductName, "",
                    ownerWin);
            }
        }

        /// <summary>
        /// Called back by the view model; both values are written so the pager's display matches
        /// the list that was just fetched.
        /// </summary>
        private void SetPagingCount(int totlePages, int curPage)
        {
            this.ucPaging.TotalPages = totlePages;
            this.ucPaging.CurrentPage = curPage;
        }


        /// <summary>
        /// 点击【标题栏】中【单元】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSortTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mIsShareBookOpening)
            {
                return;
            }
            // Reads the title sort state before InitSort runs, then cycles it: ascending becomes
            // descending, and descending or unsorted becomes ascending. Example: an unsorted
            // column is ascending after one click, descending after two and ascending again after
            // three.
            bool isAsc = mShareBookVM.TitleSortAsc;
            bool isDesc = mShareBookVM.TitleSortDesc;

            mShareBookVM.InitSort();
            if (isAsc)
            {
                // This handler only changes sort flags; the fetch comes from the rabtnTitleAsc and
                // rabtnTitleDesc Checked handlers, which call SearchData.
                mShareBookVM.TitleSortDesc = true;

            }
            else if (isDesc)
            {
                mShareBookVM.TitleSortAsc = true;
            }
            else
            {
                mShareBookVM.TitleSortAsc = true;
            }

            // Action : UnitDownSortOrder ; Passive : textbookId
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = PageActions.InnerReaderShareUnitDownSortOrder,
                Passive = mBookID,
                FromPos = PageReferrers.BookMarketWindow.ToString(),
            });

        }

        /// <summary>
        /// Any change of sort direction starts again from page one through SearchData.
        /// </summary>
        private void rabtnTitleAsc_Checked(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        private void rabtnTitleDesc_Checked(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        /// <summary>
        /// 点击【订阅数】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridSubscribeNum_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mIsShareBookOpening)
            {
                return;
            }
            // Same three-way cycle as the title header, applied to the subscriber-count flags.
            bool isAsc = mShareBookVM.SubCountAsc;
            bool isDesc = mShareBookVM.SubCountDesc;

            mShareBookVM.InitSort();
            if (isAsc)
            {
                mShareBookVM.SubCountDesc = true;

            }
            else if (isDesc)
            {
                mShareBookVM.SubCountAsc = true;
            }
            else
            {
                mShareBookVM.SubCountAsc = true;
            }

            // Action : SubscribeCountDownSortOrder ; Passive : textbookId
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = PageActions.InnerReaderShareSubscribeDownSortOrder,
                Passive = mBookID,
                FromPos = PageReferrers.BookMarketWindow.ToString(),
            });
        }

        /// <summary>
        /// As with the title sort, the fetch for subscriber-count order happens here rather than in
        /// the header click.
        /// </summary>
        private void rabtnSubscribeNumAsc_Checked(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        private void rabtnSubscribeNumDesc_Checked(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        /// <summary>
        /// 点击【时间】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridTime_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mIsShareBookOpening)
            {
                return;
            }
            // Same cycle for the time flags: ascending becomes descending, and anything else
            // becomes ascending.
            bool isAsc = mShareBookVM.TimeAsc;
            bool isDesc = mShareBookVM.TimeDesc;

            mShareBookVM.InitSort();
            if (isAsc)
            {
                mShareBookVM.TimeDesc = true;

            }
            else if (isDesc)
            {
                mShareBookVM.TimeAsc = true;
            }
            else
            {
                mShareBookVM.TimeAsc = true;
            }

            // Action : SubscribeTimeDownSortOrder ; Passive : textbookId
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = PageActions.InnerReaderShareSubscribeTimeDownSortOrder,
                Passive = mBookID,
                FromPos = PageReferrers.BookMarketWindow.ToString(),
            });
        }

        private void rabtnTimeAsc_Checked(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        private void rabtnTimeDesc_Checked(object sender, RoutedEventArgs e)
        {
            SearchData();
        }


        /// <summary>
        /// 点击【评分】
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridScore_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mIsShareBookOpening)
            {
                return;
            }
            // Same cycle for the score flags; the fetch comes from the rabtnScore Checked
            // handlers.
            bool isAsc = mShareBookVM.ScoreAsc;
            bool isDesc = mShareBookVM.ScoreDesc;

            mShareBookVM.InitSort();
            if (isAsc)
            {
                mShareBookVM.ScoreDesc = true;

            }
            else if (isDesc)
            {
                mShareBookVM.ScoreAsc = true;
            }
            else
            {
                mShareBookVM.ScoreAsc = true;
            }

            // Action : GradeDownSortOrder ; Passive : textbookId
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = PageActions.InnerReaderShareGradeDownSortOrder,
                Passive = mBookID,
                FromPos = PageReferrers.BookMarketWindow.ToString(),
            });
        }

        private void rabtnScoreAsc_Checked(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        private void rabtnScoreDesc_Checked(object sender, RoutedEventArgs e)
        {
            SearchData();
        }

        /// <summary>
        /// 单击【眼睛】按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEye_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strUID = string.Empty;
                string strFdfUrl = string.Empty;

                // Unlike the other row buttons, this one does not check mIsShareBookOpening,
                // because a second click on the open row is how the share gets closed.
                ShareBookDataModel model = (sender as Button).DataContext as ShareBookDataModel;
                if (model == null)
                {
                    return;
                }
                // The user's own share cannot be opened; the toast is shown and no state changes.
                if (mUserID == model.SubscribeID)
                {
                    ToastInfo toast = new ToastInfo()
                    {
                        Content = "不能打开自己分享的内容",
                        IconType = ToastMessageIconType.Warning
                    };
                    ShowInfoCallBack?.Invoke(toast);
                    return;
                }
                // IsFdfOpened of 0 means this row is closed, so the click opens it; any other
                // value closes it and clears the opener's name, ID and URL.
                if (model.IsFdfOpened == 0)
                {
                    // The sharer's name is stored on the shared CommonParamter instance while the
                    // share is open and cleared when it closes.
                    CommonParamter.Instance.CurrentSubscribedName = model.SubscribeName;
                    model.IsFdfOpened = 1;
                    strUID = model.SubscribeID;
                    strFdfUrl = model.FdfUrl;
                    // Sets the flag that makes InitData disable the panel and makes the other row
                    // buttons and sort headers return early until this share is closed.
                    mIsShareBookOpening = true;
                    //查看分享的教材内容的点击量
                    TrackerManager.Tracker.OnEvent(new EventActivity()
                    {
                        ActionId = PageActions.InnerReaderShareSearch,
                        Passive = mBookID,
                        FromPos = PageReferrers.BookMarketWindow.ToString(),
                        Params = string.Format("friendUserId={0}", model.SubscribeID),
                    });
                }
                else
                {
                    CommonParamter.Instance.CurrentSubscribedName = string.Empty;
                    model.IsFdfOpened = 0;
                    strUID = string.Empty;
                    strFdfUrl = string.Empty;
                    mIsShareBookOpening = false;
                    //关闭分享的教材内容
                    TrackerManager.Tracker.OnEvent(new EventActivity()
                    {
                        ActionId = PageActions.InnerReaderShareClose,
                        Passive = mBookID,
                        FromPos = PageReferrers.BookMarketWindow.ToString(),
                        Params = string.Format("friendUserId={0}", model.SubscribeID),
                    });
                }

                //循环的修改所有状态
                for (int i = 0; i < mShareBookVM.ShareBookDataCollection.Count; ++i)
                {
                    ShareBookDataModel model2 = mShareBookVM.ShareBookDataCollection[i];
                    // The clicked row is skipped so its new state stays; every other row is set to
                    // closed, so at most one row shows as open at a time.
                    if (model2.ID == model.ID)
                    {
                        continue;
                    }

                    model2.IsFdfOpened = 0;
                }

                //打开阅读控件
                OnOpenSubscibeBook?.Invoke(strUID, strFdfUrl);

                #region 由于打开渲染控件会重置主窗口的WS_EX_TOOLWINDOW扩展样式，因此重新设置回原状
                // If the main window is missing or of another type, the as-cast yields null and
                // the reset is skipped.
                MainWindow mainWin = Application.Current.MainWindow as MainWindow;
                if (mainWin != null)
                {
                    //重新设置回来
                    mainWin.ShowActivated = true;
                }
                #endregion
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("shareTextBookUserControl::btnEye_Click:"+ex.ToString());
            }
        }

        /// <summary>
        /// Switches the list panel, the search box and the pager on or off together; InitData is
        /// its only caller.
        /// </summary>
        private void EnableControl(bool bFlg)
        {
            sharePanel.IsEnabled = bFlg;
            ucKeywordSeaarch.IsEnabled = bFlg;
            ucPaging.IsEnabled = bFlg;
        }
    }
}
