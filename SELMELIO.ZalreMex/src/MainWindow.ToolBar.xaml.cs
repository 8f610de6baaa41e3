/*
 * Wires the reading window's toolbar buttons and popups to handlers on the main window, and
 * carries out the flow for going back to the library. InitToolBarEvent gets the shared
 * TextBookOperatorWin instance on each access, anchors each popup to its button, and detaches each
 * handler before attaching it, so calling it again leaves one subscription. Twelve sub-menu
 * buttons each pass a fixed resource field to OpenYsRes. Going back can read a reminder setting,
 * fetch pending sync data and show a modal dialog whose callback uploads, downloads and refreshes
 * FDF and bookmark data. After that it closes the book and navigates to the container tree, and
 * the go-back, config and sync steps log exceptions instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Reflection;
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Enums;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 工具栏事件注册

        /// <summary>
        /// 初始化toolbar事件注册
        /// </summary>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        private void InitToolBarEvent()
        {

            //通过此事件控制返回功能
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnGoBack.Click -= imgBtnGoBack_Click;
            // Removing a delegate that is not attached is a no-op for C# events, so the -= / +=
            // pair leaves exactly one handler however many times this method runs; a bare += would
            // make one click run the handler once per call.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnGoBack.Click += imgBtnGoBack_Click;

            //---------------------------------------------Switch菜单事件---------------------------------------------------------------------
            //Switch 弹窗绑定被点击的元素
            Popup switchPopup = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.switchPopup;
            // PlacementTarget makes the popup position itself relative to the switch button rather
            // than to its own parent in the visual tree.
            switchPopup.PlacementTarget = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSwitch;


            //先注销
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSwitch.Click -= ImgBtnSwitch_Click;
            // Both the button click and the popup Closed handler are detached first, keeping a
            // single subscription to each if initialization is repeated.
            switchPopup.Closed -= SwitchPopup_Closed;
            //后订阅
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSwitch.Click += ImgBtnSwitch_Click;
            switchPopup.Closed += SwitchPopup_Closed;


            //---------------------------------------------YsSwitchLeft菜单事件-----------------------------------------------------------------
            //YsSwitch 弹窗绑定被点击的元素 左
            Popup ysSwitchPopupLeft = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.ysSwitchPopupLeft;
            // The left and right YsSwitch popups share the pattern: each popup is anchored to its
            // own button and gets its own Closed and Click handlers.
            ysSwitchPopupLeft.PlacementTarget = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchLeft;


            //先注销
            ysSwitchPopupLeft.Closed -= YsSwitchPopup_Closed;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchLeft.Click -= ImgBtnYsSwitch_Click;
            //后订阅
            ysSwitchPopupLeft.Closed += YsSwitchPopup_Closed;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchLeft.Click += ImgBtnYsSwitch_Click;

            //---------------------------------------------YsSwitchRight菜单事件---------------------------------------------------------------
            //YsSwitch 弹窗绑定被点击的元素 右
            Popup ysSwitchPopupRight = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.ysSwitchPopupRight;
            // The right popup uses separate handlers from the left one, so closing one popup does
            // not run the other's Closed logic.
            ysSwitchPopupRight.PlacementTarget = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchRight;

            //先注销
            ysSwitchPopupRight.Closed -= YsSwitchPopupRight_Closed;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchRight.Click -= ImgBtnYsSwitchRight_Click;
            //后订阅
            ysSwitchPopupRight.Closed += YsSwitchPopupRight_Closed;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchRight.Click += ImgBtnYsSwitchRight_Click;

            //----------------------------------------------YsSwitchSubMenu------------------------------------------
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch1.Click -= ImgBtnLeftSwitch1_Click;
            // Each of the twelve sub-menu buttons is detached here and attached again below in the
            // same order; a button added to one block must also be added to the other.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch2.Click -= ImgBtnLeftSwitch2_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch3.Click -= ImgBtnLeftSwitch3_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch4.Click -= ImgBtnLeftSwitch4_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch5.Click -= ImgBtnLeftSwitch5_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch6.Click -= ImgBtnLeftSwitch6_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch1.Click -= ImgBtnRightSwitch1_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch2.Click -= ImgBtnRightSwitch2_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch3.Click -= ImgBtnRightSwitch3_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch4.Click -= ImgBtnRightSwitch4_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch5.Click -= ImgBtnRightSwitch5_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch6.Click -= ImgBtnRightSwitch6_Click;

            // Each handler attached here only forwards one of the twelve mYsResLeft/mYsResRight
            // fields to OpenYsRes, so the field's value at click time decides what opens.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch1.Click += ImgBtnLeftSwitch1_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch2.Click += ImgBtnLeftSwitch2_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch3.Click += ImgBtnLeftSwitch3_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch4.Click += ImgBtnLeftSwitch4_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch5.Click += ImgBtnLeftSwitch5_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch6.Click += ImgBtnLeftSwitch6_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch1.Click += ImgBtnRightSwitch1_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch2.Click += ImgBtnRightSwitch2_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch3.Click += ImgBtnRightSwitch3_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch4.Click += ImgBtnRightSwitch4_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch5.Click += ImgBtnRightSwitch5_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch6.Click += ImgBtnRightSwitch6_Click;

            //--------------------------------------------------HotSwitch菜单事件---------------------------------------------------------------
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnHotSwitch.Click -= ImgBtnHotSwitch_Click;
            // The hot switch button has no popup here, only a click handler.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnHotSwitch.Click += ImgBtnHotSwitch_Click;

            // The resource switch button uses the same detach-then-attach pattern, split around
            // the comment above.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnResSwitch.Click -= ImgBtnResSwitch_Click;

            //不同视频播放方式
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnResSwitch.Click += ImgBtnResSwitch_Click;
            //---------------------------------------------Transfor菜单事件---------------------------------------------------------------------
            //Transfor 弹窗绑定被点击的元素
            Popup transforPopup = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.transforPopup;
            // The transfer popup is anchored to the transfer button, while the sync button next to
            // it has only a click handler and no popup of its own.
            transforPopup.PlacementTarget = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnTransfor;

            //先注销
            transforPopup.Closed -= TransforPopup_Closed;
            // Transfer and sync click handlers and the popup's Closed handler are all detached
            // before any are reattached.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnTransfor.Click -= ImgBtnTransfor_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSync.Click -= ImgBtnSync_Click;

            //后订阅
            transforPopup.Closed += TransforPopup_Closed;
            // Reattaching in this block restores one subscription per event after the removals
            // above.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnTransfor.Click += ImgBtnTransfor_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSync.Click += ImgBtnSync_Click;

            //---------------------------------------------transforPopup菜单事件---------------------------------------------------------------
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnNewResource.Click -= imgBtnNewResource_Click;
            // These three buttons live inside the transfer popup; each is detached and reattached
            // as a pair.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnNewResource.Click += imgBtnNewResource_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnInput.Click -= ImgBtnInput_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnInput.Click += ImgBtnInput_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnOutput.Click -= ImgBtnOutput_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnOutput.Click += ImgBtnOutput_Click;
            //---------------------------------------------share菜单事件---------------------------------------------------------------------
            //share 弹窗绑定被点击的元素
            Popup sharePopup = TextBookOperatorWin.SingleInstance().sharePopup;
            // Unlike the other popups, sharePopup comes from the window itself rather than from
            // the toolbar control, yet it is still anchored to the toolbar's share button.
            sharePopup.PlacementTarget = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnShare;


            //先注销
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnShare.Click -= ImgBtnShare_Click;
            //后订阅
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnShare.Click += ImgBtnShare_Click;

            //---------------------------------------------工具菜单事件------------------------------------------------------------------
            Popup popTool = TextBookOperatorWin.SingleInstance().popTool;
            // The tool popup is also owned by the window and anchored to the toolbar's tool
            // button.
            popTool.PlacementTarget = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnTool;
            // Assigning a callback, rather than subscribing, replaces any earlier one, so this
            // line needs no detach step.
            TextBookOperatorWin.SingleInstance().ucTool.OpenApplyToolCallBack = OpenApplyTool;
            //先取消
            popTool.Closed -= PopTool_Closed;
            // The popup's Closed handler and the button's Click handler are both detached before
            // they are reattached below.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnTool.Click -= imgBtnTool_Click;

            //后订阅
            popTool.Closed += PopTool_Closed;
            // After this, clicking the tool button runs imgBtnTool_Click once and closing the
            // popup runs PopTool_Closed once.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnTool.Click += imgBtnTool_Click;

            //---------------------------------------------缩放、双页、全屏事件------------------------------------------------------------------
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnZoomin.Click -= imgBtnZoomin_Click;
            // The zoom handlers are detached as a pair, then reattached below.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnZoomout.Click -= imgBtnZoomout_Click;

            // One subscription per zoom button after the removals above.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnZoomin.Click += imgBtnZoomin_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnZoomout.Click += imgBtnZoomout_Click;

            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnDoublePage.Click -= imgBtnDoublePage_Click;
            // Double-page and full-screen follow the same detach-then-attach order.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnFullScreen.Click -= imgBtnFullScreen_Click;

            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnDoublePage.Click += imgBtnDoublePage_Click;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnFullScreen.Click += imgBtnFullScreen_Click;

            //---------------------------------------------目录菜单事件------------------------------------------------------------------
            Popup popChapter = TextBookOperatorWin.SingleInstance().popChapter;
            // The chapter popup is anchored to the book-menu button and its Closed handler is
            // reset the same way.
            popChapter.PlacementTarget = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnBookMenu;
            popChapter.Closed -= PopChapter_Closed;
            popChapter.Closed += PopChapter_Closed;
            // The chapter control calls back into GotoPageByPageNum when an entry is picked; plain
            // assignment overwrites any earlier callback.
            TextBookOperatorWin.SingleInstance().ucChapter.GotoPageCallBack = GotoPageByPageNum;
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnBookMenu.Click -= imgBtnBookMenu_Click;
            // The book-menu click is attached last, after the popup and callback it relies on are
            // in place.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnBookMenu.Click += imgBtnBookMenu_Click;
        }

        private void ImgBtnRightSwitch6_Click(object sender, RoutedEventArgs e)
        {
            // Each of these handlers passes the field as it stands at click time, so updating a
            // field changes what the matching button opens with no change to the subscription.
            OpenYsRes(mYsResRight6);
        }

        private void ImgBtnRightSwitch5_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResRight5);
        }

        private void ImgBtnRightSwitch4_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResRight4);
        }

        private void ImgBtnRightSwitch3_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResRight3);
        }

        private void ImgBtnRightSwitch2_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResRight2);
        }

        private void ImgBtnRightSwitch1_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResRight1);
        }

        private void ImgBtnLeftSwitch6_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResLeft6);
        }

        private void ImgBtnLeftSwitch5_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResLeft5);
        }

        private void ImgBtnLeftSwitch4_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResLeft4);
        }

        private void ImgBtnLeftSwitch3_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResLeft3);
        }

        private void ImgBtnLeftSwitch2_Click(object sender, RoutedEventArgs e)
        {
            OpenYsRes(mYsResLeft2);
        }




        private void ImgBtnLeftSwitch1_Click(object sender, RoutedEventArgs e)
        {
            // Same forwarding as the other eleven sub-menu handlers, for the first left slot.
            OpenYsRes(mYsResLeft1);
        }

        /// <summary>
        /// 返回按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        public void imgBtnGoBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no open book the click is ignored, and neither the tracking events nor
                // navigation run.
                if (!BookIsOpen())
                {
                    return;
                }

                //应用统计记录
                TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = "AppReturnBtnClicked", Passive = TextbookID, FromPos = "8" });

                //判断是否需要显示同步资源弹窗
                if (CommonParamter.Instance.IsSeeMyBook && IsRemindSyncRes())
                {
                    // The method returns null when collecting sync data throws, and Item1 is false
                    // when there is nothing to prompt for; both skip the dialog.
                    Tuple<bool, List<UserResourceModel>, List<UserResourceModel>, FDFInfoTransferModel, BookmarkTransferModel> syncRes = GettSyncRes();
                    if (syncRes != null && syncRes.Item1)
                    {
                        // The dialog gets the full tuple and calls SyncUserData through the
                        // callback if the user chooses to sync.
                        SyncMessageBox syncMsgBox = new SyncMessageBox(syncRes) { SyncUserResCallBack = new SyncUserRes(SyncUserData) };
                        // ShowDialog blocks until the dialog closes, so any sync the callback
                        // starts is begun before the book is closed below.
                        syncMsgBox.ShowDialog();
                    }
                }

                // The book is closed only after the optional sync prompt, which needs the open
                // book's annotation export and TextbookID to build its data.
                CloseBook(true);

                //导航到容器树
                ClientNavigateTo(MainMenuEnums.ContainerTree);

                Activate();
                Activate();
                //用户操作记录[统计]
                TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = "ReadingPageCloseBook_Close1", Passive = TextbookID, FromPos = "8" });
            }
            catch (Exception ex)
            {
                // Any failure in the sequence is logged, and later steps such as navigation are
                // skipped for that click.
                LogHelper.Instance.Error("Maindow:imgBtnGoBack_Click:" + ex.ToString());
            }
        }

        /// <summary>
        /// 判断是否需要弹窗同步资源
        /// </summary>
        /// <returns></returns>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        private bool IsRemindSyncRes()
        {
            // The default is false, so a missing or empty setting means no reminder.
            bool isRemind = false;

            try
            {
                // The reminder flag is read as a string from configuration under the
                // RemindSyncResKeyName key.
                string keyValue = ConfigHelper.GetKeyValue(ConfigHelper.RemindSyncResKeyName);
                if (!string.IsNullOrEmpty(keyValue))
                {
                    // Convert.ToBoolean accepts "True" or "false" in any case; any other text
                    // throws FormatException, which is caught below and leaves the result false.
                    isRemind = Convert.ToBoolean(keyValue);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("ClientOperator_SharePage:IsRemindSyncRes:" + ex.Message);
            }

            // The result is true only when the setting is present and parses as true.
            return isRemind;
        }



        /// <summary>
        /// 获取最新的资源数据
        /// </summary>
        /// <returns></returns>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        private Tuple<bool, List<UserResourceModel>, List<UserResourceModel>, FDFInfoTransferModel, BookmarkTransferModel> GettSyncRes()
        {
            // Annotations are exported first so that the data layer sees current annotation data
            // when it compares sync state.
            try
            {
                //生成标注xml文件 并转换为字节数组
                ExportAnnotInfo(CommonParamter.Instance.LoginUserId);
                // Trim('/') strips only leading and trailing slashes, so OrgsPath "/orgs/" and
                // user "u1" with textbook "42" give "orgs/u1/42".
                TransferListDataAccess transferListDataAccess = new TransferListDataAccess();
                //获取当前课本同步根路径
                string productFolderPath = string.Format(@"{0}/{1}/{2}", CommonParamter.Instance.OrgsPath.Trim('/'), CommonParamter.Instance.LoginUserId.Trim('/'), TextbookID);
                // The tuple is passed through unchanged: Item1 says whether there is anything to
                // sync, Item2 and Item3 are resources to upload and download, and Item4 and Item5
                // are the FDF and bookmark data.
                return transferListDataAccess.GetSyncBookData(productFolderPath, CommonParamter.Instance.LoginUserId, TextbookID);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("ClientOperator_SharePage:GettSyncRes:" + ex.ToString());
                // Null tells the caller to skip the sync dialog.
                return null;
            }
        }

        /// <summary>
        /// 同步资源数据
        /// </summary>
        /// <param name="syncResult"></param>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        private void SyncUserData(Tuple<bool, List<UserResourceModel>, List<UserResourceModel>, FDFInfoTransferModel, BookmarkTransferModel> syncResult)
        {
            try
            {
                // Both the upload and the download sync run when either list is non-empty, so one
                // empty list still reaches its sync call; a null tuple or list throws here and is
                // logged.
                if ((syncResult.Item2.Count + syncResult.Item3.Count) > 0)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        //客户端已解析的md5
                        List<string> parsedMd5 = new List<string>();
                        //需要上传资源
                        foreach (UserResourceModel uploadItem in syncResult.Item2)
                        {
                            if (uploadItem.SourceApp == yysModuleType)
                            {
                                if (!parsedMd5.Contains(uploadItem.FileMd5))
                                {
                                    foreach (YResourcesModel yModel in YsResUrls)
                                    {
                                        if (uploadItem.FileMd5 == yModel.FileMd5)
                                        {
                                            parsedMd5.Add(yModel.FileMd5);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }));

                    //直接同步 上传资源数据集合
                    SyncUploadUserReses(syncResult.Item2);

                    //直接同步 下载资源数据集合
                    SyncDownloadUserReses(syncResult.Item3, false);
                }

                //根据最新的fdf数据更新客户端内容
                if (syncResult.Item4 != null)
                {
                    // The second argument false is passed to SysFDFData here just as it is to
                    // SyncDownloadUserReses above.
                    SysFDFData(syncResult.Item4, false);
                }
                //根据最新的标签数据更新客户端内容
                if (syncResult.Item5 != null)
                {
                    // Bookmark data is applied last, and only when the data layer supplied it.
                    SysBookmarkData(syncResult.Item5);
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in the upload, download, FDF or bookmark steps is logged, and
                // the steps after it are skipped.
                LogHelper.Instance.Error("ClientOperator_SharePage:ImgBtnSyncUserDataClick:" + ex.ToString());
            }
        }

        #endregion

        #region Switch菜单


        /// <summary>
        /// Switch popup关闭激发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [Obfuscation(Feature = "renaming", Exclude = true)]
        private void YsSwitchPopup_Closed(object sender, EventArgs e)
        {
            // Closing the left popup clears only the left button's Tag; the right popup has its
            // own Closed handler.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchLeft.Tag = "";
        }

        #endregion
    }
}
