/*
 * Handles the textbook toolbar's resource popups, its catalog popup, opening a single resource by
 * file type, and the resource-switch and hot-zone mode toggles. The two resource switch buttons
 * keep their open or closed state as a string in Button.Tag. Opening either popup calls
 * RegisterOpenYsResources, which loads the shown page's resources (and the right page's in
 * double-page view) from ysDA and sorts them by type into the twelve mYsResLeft/mYsResRight
 * fields. SetBtnEnable then enables only the toolbar buttons whose field holds a resource.
 * OpenYsRes resolves a resource's local path and hands it to a picture, audio, video, H5, GeoGebra
 * or shell opener, while the hot-zone toggle applies the CommonParamter flags to the current pages
 * on the mHotZoneSwitch BackgroundWorker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Drawing;
using Bitmap = System.Drawing.Bitmap;
using Point = System.Windows.Point;
using SELMELIO.WmTouchDevice;
using Color = System.Drawing.Color;
using Microsoft.Win32;
using System.Drawing.Imaging;
using SELMELIO.CaptureLib;
using System.Windows.Interop;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using SELMELIO.Utilities;
using System.ComponentModel;
using SELMELIO.ZalreMex.Model;
using Area = System.Windows.Shapes.Path;
using Path = System.IO.Path;
using System.Drawing.Drawing2D;
using SELMELIO.ZalreMex.Controls;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Enums;
using System.Diagnostics;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.ZalreMex.View;
using SELMELIO.Logs;
using System.IO;
using System.Windows.Resources;
using SELMELIO.ZaldeNix;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 语数外资源切换

        /// <summary>
        ///  切换按钮状态 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgBtnYsSwitch_Click(object sender, RoutedEventArgs e)
        {
            // The sender is cast rather than assumed, so a non-Button sender ends the handler
            // without changing anything.
            Button btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            string stateStr = btn.Tag?.ToString();
            // A null Tag counts as closed, so the first click always opens; any Tag other than
            // CLOSE_STR, including OPEN_STR, takes the closing branch.
            if (btn.Tag == null || stateStr == ApplicationConsts.CLOSE_STR)
            {
                // Resources are reloaded before the popup opens, so the enabled state of the
                // switch buttons matches the page on screen when it appears.
                RegisterOpenYsResources();
                btn.Tag = ApplicationConsts.OPEN_STR;
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.ysSwitchPopupLeft.IsOpen = true;
            }
            else
            {
                // Closing only flips the Tag and hides the popup; the loaded resource fields are
                // kept until the next open reloads them.
                btn.Tag = ApplicationConsts.CLOSE_STR;
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.ysSwitchPopupLeft.IsOpen = false;
            }
        }

        #region 切换资源弹出框
        /// <summary>
        /// When the right popup closes by any route, the right button's Tag is reset to CLOSE_STR,
        /// so the next click on that button opens it again instead of closing an already hidden
        /// popup.
        /// </summary>
        private void YsSwitchPopupRight_Closed(object sender, EventArgs e)
        {
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchRight.Tag = ApplicationConsts.CLOSE_STR;
        }
        /// <summary>
        /// 右
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgBtnYsSwitchRight_Click(object sender, RoutedEventArgs e)
        {
            // Same Tag toggle as the left handler, but drives the right popup; both call
            // RegisterOpenYsResources, which fills both the left and right fields.
            Button btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            string stateStr = btn.Tag?.ToString();
            if (btn.Tag == null || stateStr == ApplicationConsts.CLOSE_STR)
            {
                RegisterOpenYsResources();
                btn.Tag = ApplicationConsts.OPEN_STR;
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.ysSwitchPopupRight.IsOpen = true;
            }
            else
            {
                btn.Tag = ApplicationConsts.CLOSE_STR;
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.ysSwitchPopupRight.IsOpen = false;
            }

        }
        #endregion



        /// <summary>
        /// 加载当前显示页的资源
        /// </summary>
        private void RegisterOpenYsResources()
        {
            // The reader's double-sheet state decides whether the right page is queried at all.
            if (ucTBReader.ucReader.IsDoubleSheet())
            {
                GetYsSecondResources(true);
            }
            else
            {
                GetYsSecondResources(false);
            }
        }
        /// <summary>
        /// 获取当前显示页面的资源
        /// </summary>
        /// <param name="doublePage">是否双页显示</param>
        private void GetYsSecondResources(bool doublePage)
        {
            // All twelve fields are cleared first, so a type missing from the new page leaves its
            // field null, and in single-page view every right field stays null, which disables all
            // right buttons.
            mYsResLeft1 = null;
            mYsResLeft2 = null;
            mYsResLeft3 = null;
            mYsResLeft4 = null;
            mYsResLeft5 = null;
            mYsResLeft6 = null;
            mYsResRight1 = null;
            mYsResRight2 = null;
            mYsResRight3 = null;
            mYsResRight4 = null;
            mYsResRight5 = null;
            mYsResRight6 = null;
            // The current page number is the left page in double view and the only page otherwise.
            int leftPageNum = GetCurPageNum();
            if (doublePage)
            {
                // Both queries use the page number together with TextbookID, so results are
                // limited to the open textbook.
                List<YResourcesModel> leftYsList = ysDA.GetYResourcesByPageNumber(leftPageNum, TextbookID);
                List<YResourcesModel> rightYsList = ysDA.GetYResourcesByPageNumber(GetDoubleRightPageNum(), TextbookID);
                SetLeftYsResources(leftYsList);
                SetRightYsResources(rightYsList);
                // Runs after both lists are sorted into fields, because it reads every field to
                // set the buttons.
                SetBtnEnable();
            }
            else
            {
                List<YResourcesModel> leftYsList = ysDA.GetYResourcesByPageNumber(leftPageNum, TextbookID);
                // Only the left fields are filled here; the right ones keep the null set above.
                SetLeftYsResources(leftYsList);
                SetBtnEnable();
            }
        }
        /// <summary>
        /// Maps each resource to a numbered left field by Ex_ysType: YS_RES_YD to 1, BJ to 2, HZ to
        /// 3, WJ to 4, BL to 5 and T to 6. If a page has two resources of one type, the later one
        /// in the list wins; other types are ignored. The list is iterated directly, so it must not
        /// be null.
        /// </summary>
        private void SetLeftYsResources(List<YResourcesModel> ysResList)
        {
            foreach (YResourcesModel resModel in ysResList)
            {
                switch (resModel.Ex_ysType)
                {
                    case ApplicationConsts.YS_RES_YD:
                        mYsResLeft1 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_BJ:
                        mYsResLeft2 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_HZ:
                        mYsResLeft3 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_WJ:
                        mYsResLeft4 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_BL:
                        mYsResLeft5 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_T:
                        mYsResLeft6 = resModel;
                        break;
                    default:
                        break;
                }

            }
        }
        /// <summary>
        /// Same type-to-slot mapping as SetLeftYsResources, filling the right fields from the right
        /// page's list.
        /// </summary>
        private void SetRightYsResources(List<YResourcesModel> ysResList)
        {
            foreach (YResourcesModel resModel in ysResList)
            {
                switch (resModel.Ex_ysType)
                {
                    case ApplicationConsts.YS_RES_YD:
                        mYsResRight1 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_BJ:
                        mYsResRight2 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_HZ:
                        mYsResRight3 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_WJ:
                        mYsResRight4 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_BL:
                        mYsResRight5 = resModel;
                        break;
                    case ApplicationConsts.YS_RES_T:
                        mYsResRight6 = resModel;
                        break;
                    default:
                        break;
                }

            }
        }
        /// <summary>
        /// 设置按钮状态
        /// </summary>
        private void SetBtnEnable()
        {
            // Each toolbar button is enabled exactly when its numbered field holds a resource; for
            // example, a left page with only a YS_RES_BJ and a YS_RES_T resource leaves
            // imgBtnLeftSwitch2 and imgBtnLeftSwitch6 enabled and the other four left buttons
            // disabled.
            if (mYsResLeft1 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch1.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch1.IsEnabled = true;
            }
            if (mYsResLeft2 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch2.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch2.IsEnabled = true;
            }
            if (mYsResLeft3 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch3.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch3.IsEnabled = true;
            }

            if (mYsResLeft4 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch4.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch4.IsEnabled = true;
            }

            if (mYsResLeft5 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch5.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch5.IsEnabled = true;
            }

            if (mYsResLeft6 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch6.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnLeftSwitch6.IsEnabled = true;
            }
            // The right buttons follow the right fields, which in single-page view are all null,
            // so every right button is disabled.
            if (mYsResRight1 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch1.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch1.IsEnabled = true;
            }
            if (mYsResRight2 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch2.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch2.IsEnabled = true;
            }
            if (mYsResRight3 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch3.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch3.IsEnabled = true;
            }

            if (mYsResRight4 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch4.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch4.IsEnabled = true;
            }
            if (mYsResRight5 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch5.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch5.IsEnabled = true;
            }

            if (mYsResRight6 == null)
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch6.IsEnabled = false;
            }
            else
            {
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnRightSwitch6.IsEnabled = true;
            }

        }

        #endregion

        #region 目录切换

        /// <summary>
        /// Resets the catalog button's Tag when its popup closes by any route, so the next click
        /// opens it again.
        /// </summary>
        private void SwitchPopup_Closed(object sender, EventArgs e)
        {
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSwitch.Tag = ApplicationConsts.CLOSE_STR;
        }

        /// <summary>
        /// Same Tag toggle as the resource buttons, but it only shows or hides the catalog popup
        /// and loads nothing.
        /// </summary>
        private void ImgBtnSwitch_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            string stateStr = btn.Tag?.ToString();
            if (btn.Tag == null || stateStr == ApplicationConsts.CLOSE_STR)
            {

                btn.Tag = ApplicationConsts.OPEN_STR;
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.switchPopup.IsOpen = true;
            }
            else
            {
                btn.Tag = ApplicationConsts.CLOSE_STR;
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.switchPopup.IsOpen = false;
            }

        }


        #endregion


        #region 打开多媒体资源
        /// <summary>
        /// 打开多媒体
        /// </summary>
        /// <param name="ysRes">资源</param>
        private void OpenYsRes(YResourcesModel ysRes)
        {
            // A null resource, such as an empty slot field, is ignored.
            if (ysRes == null)
            {
                return;
            }
            // Runs before any path check, so current audio handling is closed even when the
            // requested resource then turns out to be missing.
            CloseAudioRes();

            //课本标识
            string folder = UtilityHelper.GetDataFolderPath(FolderConsts.DATA_FOLDER_NAME, TextbookID);
            // The data folder and encryption path for this textbook are both passed to Encryptor
            // below, and the folder is passed on again for H5 resources.
            string encPath = UtilityHelper.GetAesEncPath(FolderConsts.DATA_FOLDER_NAME, TextbookID);

            string fileExtension = Path.GetExtension(ysRes.FilePath);
            bool isImageFile = false;
            List<string> lstImage = new List<string>();//用于图库模式查看的文件

            //加密资源的文件名包含所在文件夹
            string fileName;
            // AES-format resources keep their parent folder in the name: a FilePath of a/b/c.mp3
            // gives b/c.mp3, while a plain resource gives c.mp3.
            if (ysRes.FileFormat.EndsWith(ApplicationConsts.FileSeparator + FileFormat.AES, StringComparison.CurrentCultureIgnoreCase))
            {
                string dir = Path.GetFileName(Path.GetDirectoryName(ysRes.FilePath));
                fileName = string.Format(@"{0}/{1}", dir, Path.GetFileName(ysRes.FilePath));
            }
            else
            {
                fileName = Path.GetFileName(ysRes.FilePath);
            }

            // From here on only the path returned by Encryptor is used; every existence check and
            // opener works on resPath, not on ysRes.FilePath.
            string resPath = Encryptor(fileName, encPath, folder);

            // An extension ending with DirectoryFlag marks a folder of pictures rather than a
            // single file.
            if (fileExtension.EndsWith(FileFormat.DirectoryFlag, StringComparison.CurrentCultureIgnoreCase))
            {
                if (!Directory.Exists(resPath))
                {
                    // A missing folder is logged and reported to the user, and nothing is opened.
                    LogHelper.Instance.Info(@"找不到文件夹资源:" + resPath);
                    SELMELIO.Windows.CustomMessageBox.Info(ZaldeNix.ApplicationConsts.MSG_RES_LOST, ZaldeNix.ApplicationConsts.TEXT_CONFIRM, "");
                    return;
                }
                fileExtension = ".jpg";
                // Only the folder's top-level files are scanned; each is kept if its lowercased
                // extension is in lstFormateImage. A folder with no matching files still reaches
                // the picture viewer with an empty list.
                foreach (string newPath in Directory.GetFiles(resPath))
                {
                    string ex = Path.GetExtension(newPath);
                    if (FileFormat.lstFormateImage.Contains(ex.ToLower()))
                    {
                        lstImage.Add(newPath);
                    }
                }

                isImageFile = true;
            }
            else
            {
                // A missing file is logged and reported the same way as a missing folder.
                if (!File.Exists(resPath))
                {
                    LogHelper.Instance.Info(@"找不到文件资源:" + resPath);
                    SELMELIO.Windows.CustomMessageBox.Info(ZaldeNix.ApplicationConsts.MSG_RES_LOST, ZaldeNix.ApplicationConsts.TEXT_CONFIRM, "");
                    return;
                }

                //图片格式
                if (FileFormat.lstFormateImage.Contains(fileExtension.ToLower()))
                {
                    //添加到图库方便看图
                    lstImage.Add(resPath);
                    isImageFile = true;
                }

            }

            // Dispatch order: pictures first, then sound, video, the RESREPEAT_FILETYPE type, the
            // G type, and finally any other file through the shell.
            if (isImageFile)
            {
                OpenPictrueResource(lstImage, true);
            }
            else
            {
                if (FileFormat.lstFormateSound.Contains(fileExtension.ToLower()))
                {

                    // Audio opened here is always given HasPlayTime as true.
                    bool HasPlayTime = true;
                    int startPageNum = ysRes.PageNum;
                    SortedDictionary<int, int> DicIndexByPageNum = new SortedDictionary<int, int>();
                    // The page-turn map is built only when TurnPage is non-empty and the start
                    // page is a key of DicPageNumByIndex; otherwise the audio opener gets an empty
                    // map.
                    if (!string.IsNullOrEmpty(ysRes.TurnPage) && DicPageNumByIndex.ContainsKey(startPageNum))
                    {
                        // Each page listed in TurnPage is given the next index after the start
                        // page's; for example, a start index of 5 and a TurnPage of "12,13,x,14"
                        // give {12:6, 13:7, 14:8}. Entries that do not parse are skipped without
                        // using up an index, and a repeated page keeps its later index.
                        int curIndex = DicPageNumByIndex[startPageNum];
                        string[] time = ysRes.TurnPage.Split(',');
                        foreach (string turnpage in time)
                        {
                            int curPageNum;
                            if (int.TryParse(turnpage, out curPageNum))
                            {
                                DicIndexByPageNum[curPageNum] = ++curIndex;
                            }
                        }
                    }
                    // The resolved path is passed as both the first and third argument, with an
                    // empty string between them.
                    OpenAudioResource(resPath, "", resPath, DicIndexByPageNum, HasPlayTime);
                }
                else
                {
                    if (FileFormat.lstFormateMV.Contains(fileExtension.ToLower()))
                    {
                        OpenVideoResource(resPath, "", resPath);
                    }
                    else
                    {
                        if (fileExtension.ToLower() == FileFormat.RESREPEAT_FILETYPE)
                        {
                            OpenH5Resource(resPath, "", folder);
                        }
                        else
                        {
                            if (fileExtension.ToLower() == FileFormat.G)
                            {
                                // GeoGebra.exe is looked for in the tool folder registered under
                                // GGB_APPLY_ID; if it is absent the user is told to download the
                                // tool and nothing opens.
                                string ggbExe = Path.Combine(UtilityHelper.GetApplyToolPath(ApplicationConsts.GGB_APPLY_ID), "GeoGebra.exe");

                                if (!File.Exists(ggbExe))
                                {
                                    SELMELIO.Windows.CustomMessageBox.Info("动态演示工具未安装，请去下载中心选择该工具后进行下载。", ApplicationConsts.TEXT_CONFIRM, "");
                                    return;
                                }

                                OpenGGB(ggbExe, resPath, true, false, "");
                            }
                            else
                            {
                                // Any other type is started with the operating system's file
                                // association, and the started process is kept in mOtherProcess.
                                if (File.Exists(resPath))
                                {
                                    mOtherProcess = Process.Start(resPath);
                                }


                            }
                        }
                    }

                }
            }

        }

        #endregion

        /// <summary>
        /// Flips the global ResSwitch flag. The hand tool is selected and the catalog popup closed
        /// first, whichever direction the flag goes. Turning it on shows the operator tool and
        /// annotation drawing, and shows btnMyCentral only when IsOnline. Turning it off hides
        /// btnMyCentral whatever the online state. Each direction sends two tracker events, and the
        /// reader is refreshed after either.
        /// </summary>
        public void ImgBtnResSwitch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ucTBReader.ucReader.SetHandTool();
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.switchPopup.IsOpen = false;
                CommonParamter.Instance.ResSwitch = !CommonParamter.Instance.ResSwitch;
                if (CommonParamter.Instance.ResSwitch)//开启资源切换 打开标注
                {
                    DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                    {
                        ActionId = DataAnalytics.GetStarting.DesignATracker.ResourceSwitchON,
                        Passive = TextbookID,
                        FromPos = DataAnalytics.GetStarting.DesignATracker.FormPos.HintBookBasicModule
                    });
                    TextBookOperatorWin.SingleInstance().TextBookOperatorWinVM.ResSwitchText = "关闭资源切换";
                    TextBookOperatorWin.SingleInstance().ShowTextBookOperatorTool(true);
                    if (IsOnline)
                    {
                        ucTeacherTitle.btnMyCentral.Visibility = Visibility.Visible;
                    }
                    // The annotation drawing follows ResSwitch directly, so the MarkON event sent
                    // next always pairs with ResourceSwitchON.
                    ucTBReader.ucReader.SetBDrawAnnot(true);


                    DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                    {
                        ActionId = DataAnalytics.GetStarting.DesignATracker.MarkON,
                        Passive = TextbookID,
                        FromPos = DataAnalytics.GetStarting.DesignATracker.FormPos.HintBookBasicModule
                    });
                }
                else//关闭资源切换 隐藏标注
                {
                    DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                    {
                        ActionId = DataAnalytics.GetStarting.DesignATracker.ResourceSwitchOFF,
                        Passive = TextbookID,
                        FromPos = DataAnalytics.GetStarting.DesignATracker.FormPos.HintBookBasicModule
                    });
                    TextBookOperatorWin.SingleInstance().TextBookOperatorWinVM.ResSwitchText = "开启资源切换";
                    TextBookOperatorWin.SingleInstance().ShowTextBookOperatorTool(false);
                    ucTeacherTitle.btnMyCentral.Visibility = Visibility.Collapsed;
                    ucTBReader.ucReader.SetBDrawAnnot(false);
                    DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                    {
                        ActionId = DataAnalytics.GetStarting.DesignATracker.MarkOFF,
                        Passive = TextbookID,
                        FromPos = DataAnalytics.GetStarting.DesignATracker.FormPos.HintBookBasicModule
                    });
                }
                ucTBReader.ucReader.Refresh();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("改变显示切换状态出错" + ex.ToString());
            }
        }
        /// <summary>
        /// Toggles the hot-zone flag and applies it to the shown pages in the background. It
        /// refuses with a toast while the worker is still busy, before anything changes, and also
        /// while ResSwitch is off, which is checked after the hand tool has already been selected.
        /// </summary>
        private void ImgBtnHotSwitch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (mHotZoneSwitch.IsBusy)
                {
                    MessageBus.Default.Send(new SELMELIO.Windows.ToastInfo()
                    {
                        Content = "设置热区状态中",
                        IconType = SELMELIO.Windows.ToastMessageIconType.Warning
                    });
                    return;
                }
                ucTBReader.ucReader.SetHandTool();
                if (CommonParamter.Instance.ResSwitch == false)
                {
                    MessageBus.Default.Send(new SELMELIO.Windows.ToastInfo()
                    {
                        Content = "开启资源热区，先打开资源切换",
                        IconType = SELMELIO.Windows.ToastMessageIconType.Warning
                    });
                    return;
                }
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.switchPopup.IsOpen = false;
                // The flag is flipped on the UI thread before the worker starts, and
                // MHotZoneSwitch_DoWork reads this new value.
                CommonParamter.Instance.HotZoneSwitch = !CommonParamter.Instance.HotZoneSwitch;
                string Track = String.Empty;
                if (CommonParamter.Instance.HotZoneSwitch)
                {
                    // The button's foreground shows the state: an opaque green tint when hot zones
                    // are on and white when they are off.
                    System.Windows.Media.Color cl = System.Windows.Media.Color.FromArgb(255, (byte)(103), (byte)(239), (byte)(201));
                    TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnHotSwitch.Foreground = new SolidColorBrush(cl);
                    Track = DataAnalytics.GetStarting.DesignATracker.HotspotsON;
                }
                else
                {
                    System.Windows.Media.Color cl = System.Windows.Media.Color.FromArgb(255, (byte)(255), (byte)(255), (byte)(255));
                    TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnHotSwitch.Foreground = new SolidColorBrush(cl);
                    Track = DataAnalytics.GetStarting.DesignATracker.HotspotsOFF;
                }

                // This event uses the HintBookHotspots position; the worker sends a second event
                // with the same action under AddHotspots.
                DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
                {
                    ActionId = Track,
                    Passive = TextbookID,
                    FromPos = DataAnalytics.GetStarting.DesignATracker.FormPos.HintBookHotspots
                });
                // BackgroundWorker throws if started while busy, which the IsBusy check at the top
                // of the handler prevents.
                mHotZoneSwitch.RunWorkerAsync();

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("改变显示切换热区状态出错" + ex.ToString());
            }
        }

        /// <summary>
        /// Runs on the worker's thread, applies the current flag to the shown pages and then
        /// records the AddHotspots tracker event.
        /// </summary>
        private void MHotZoneSwitch_DoWork(object sender, DoWorkEventArgs e)
        {
            SetCurPageHotZoneSwitch();
            string key = CommonParamter.Instance.HotZoneSwitch ? DataAnalytics.GetStarting.DesignATracker.HotspotsON
                    : DataAnalytics.GetStarting.DesignATracker.HotspotsOFF;
            DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new DataAnalytics.Activity.EventActivity
            {
                ActionId = key,
                Passive = TextbookID,
                FromPos = DataAnalytics.GetStarting.DesignATracker.FormPos.AddHotspots
            });
        }
        /// <summary>
        /// 设置当前显示页码的资源切换 两页
        /// </summary>
        private void SetCurPageHotZoneSwitch()
        {
            // Each page index is used only when it is not -1, so a page with no valid index is
            // skipped and the other page is still set.
            int indexNum = GetCurPageIndex();
            if (indexNum != -1)
            {
                SetHotZnoeSwitch(indexNum, CommonParamter.Instance.HotZoneSwitch);
            }
            // The right page is handled on its own, so in double view both visible pages get the
            // same hot-zone state.
            int indexNumDB = GetDoubleRightPageIndex();
            if (indexNumDB != -1)
            {
                SetHotZnoeSwitch(indexNumDB, CommonParamter.Instance.HotZoneSwitch);
            }
        }

        /// <summary>
        /// Errors thrown in DoWork arrive here through e.Error and are only logged; the
        /// HotZoneSwitch flag and the button colour set earlier are not reverted.
        /// </summary>
        private void MHotZoneSwitch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogHelper.Instance.Error("设置热区状态出错" + e.Error.ToString());
            }
        }
    }
}
