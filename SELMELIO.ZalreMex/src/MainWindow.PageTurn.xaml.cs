/*
 * Handles the textbook reader part of the main window: moving tool data between files and base64
 * text, saving it as a capture resource, closing resource player windows and logging an event when
 * they close, and driving page turns and annotation tools. InitReaderOperator wires the toolbar of
 * the single TextBookOperatorWin instance to the handlers here. Page turns and tool changes call
 * into ucTBReader.ucReader and then send an analytics event through TrackerManager.Tracker. Pen
 * and highlighter choices build up in the shared mTBToolInfo, and SetPencilProperty turns that
 * state into the reader's default annotation properties and active tool. The page, eraser, pen,
 * highlighter and window-closed handlers catch any exception and log it instead of letting it
 * reach the UI.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using IxlaNia;
using SELMELIO.CaptureLib;
using SELMELIO.Cef;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Networks;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Reader;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System.Net.Http;
using SELMELIO.Enums;
using SELMELIO.OsInfo;
using SELMELIO.Controls;
using System.Windows.Media.Effects;
using Xilium.CefGlue.WindowsForms;
using System.Drawing;
using SELMELIO.ZalreMex.Common;
using Microsoft.Win32;
using SELMELIO.HttpProxy.Server;
using ZenlaNix;
using SELMELIO.WmTouchDevice;
using SELMELIO.ZaldeNix;
using SELMELIO.ZalreMex.Extensions;
using SELMELIO.DataAnalytics.Cmd;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Reads a whole file and returns its bytes as base64, deleting the file afterwards if
        /// asked. A null, empty or missing path returns an empty string, so callers cannot tell a
        /// missing file from an empty one.
        /// </summary>
        private string GetBase64String(string strGGBFile, bool delGGBFile)
        {
            if (string.IsNullOrEmpty(strGGBFile) || !File.Exists(strGGBFile))
            {
                return string.Empty;
            }
            string base64String = string.Empty;
            using (FileStream fs = new FileStream(strGGBFile, FileMode.Open))
            {
                // The buffer is sized to the full file length, so the whole file is held in memory
                // before encoding.
                byte[] bsBase64 = new byte[fs.Length];
                fs.Read(bsBase64, 0, bsBase64.Length);
                base64String = Convert.ToBase64String(bsBase64);
                fs.Close();
            }

            // Deletion runs after the using block has released the stream, so the file is no
            // longer held open when UtilityHelper.DelFile is called.
            if (delGGBFile)
            {
                UtilityHelper.DelFile(strGGBFile);
            }
            return base64String;
        }

        /// <summary>
        /// Rewrites one line of a text file so that it holds the start tag followed by the given
        /// base64 data. The file is read and written back in the encoding that EncodingTypeHelper
        /// detects, so the rest of the file keeps its encoding. A missing file is left alone.
        /// </summary>
        private void ReplaceBase64(String strFile, String strBase64Str)
        {

            // Check if file exist
            if (!File.Exists(strFile))
            {
                return;
            }
            Encoding fileEncoding = EncodingTypeHelper.GetType(strFile);//获取xml文件的编码格式
            string[] strsFile = File.ReadAllLines(strFile, fileEncoding); //读取xml文件的所有内容
            for (int j = 0; j < strsFile.Length; j++)
            {
                // Matches only when the tag starts after position 0, for example behind
                // indentation. A line that begins exactly with the tag gives IndexOf 0 and is
                // skipped.
                if (strsFile[j].IndexOf(SYSTEM_DEFINE.GGB_FILE_START_TAG) > 0)
                {
                    // The whole matching line is replaced, so any indentation or text around the
                    // tag is dropped. The loop breaks after the first match, so later lines with
                    // the tag stay as they are.
                    String strNode = SYSTEM_DEFINE.GGB_FILE_START_TAG + String.Format(SYSTEM_DEFINE.GGB_FILE_START_TAG1, strBase64Str);
                    strsFile[j] = strNode;
                    break;
                }
            }

            // The whole file is rewritten even when no line matched.
            File.WriteAllLines(strFile, strsFile, fileEncoding);
        }

        /// <param name="strBase64"></param>
        /// <param name="strTitle"></param>
        /// <param name="resId">很重要，目前申请短信截图指向现成文件不会重新复制时，存在两个截图共用同一个文件的问题，删除其中一个时，会将另外一个截图也被删除</param>
        /// <param name="savePath"></param>
        private Tuple<bool, string, string> SaveGGBRes(string strBase64, string strTitle, string resId, string savePath)
        {
            // Decodes base64 data and writes it to disk. It returns (success, resource id, file
            // path). On any failure it returns (false, "", ""), including base64 that
            // Convert.FromBase64String rejects.
            try
            {
                if (string.IsNullOrEmpty(strBase64))
                {
                    LogHelper.Instance.Error("The data of tool is null.");
                    return Tuple.Create(false, string.Empty, string.Empty);
                }

                byte[] bsGgbProxy = Convert.FromBase64String(strBase64);
                // With both resId and savePath given, the existing resource is overwritten in
                // place and its record is updated. The same id comes back, and no new capture
                // record is created.
                if (!string.IsNullOrEmpty(resId)&&!string.IsNullOrEmpty(savePath))
                {
                    string dirName = Path.GetDirectoryName(savePath);
                    if (!Directory.Exists(dirName))
                    {
                        Directory.CreateDirectory(dirName);
                    }
                    // FileMode.Create truncates an existing file, so the old contents are fully
                    // replaced rather than partly overwritten.
                    using (var targetFile = new FileStream(savePath, FileMode.Create, FileAccess.Write))
                    {
                        targetFile.Write(bsGgbProxy, 0, bsGgbProxy.Length);
                        targetFile.Flush();
                    }
                    UpdateUserRes(resId, "", savePath);
                    return Tuple.Create(true, resId, savePath);
                }
                // With no target, a new capture is filed under the chapter that holds the current
                // page. If the page maps to no chapter, the method fails before anything is
                // written.
                string textbookID = TextbookID;
                int iCurPageNum = GetCurPageNum();
                string chapterId = string.Empty;
                string chapterName = string.Empty;
                mMainVM.GetChapterIDName(textbookID, iCurPageNum, out chapterId, out chapterName);
                if (string.IsNullOrEmpty(chapterId))
                {
                    LogHelper.Instance.Error(string.Format("The PageNum {0} is invalid.", iCurPageNum));
                    return Tuple.Create(false, string.Empty, string.Empty);
                }
                // The file name is the chapter id plus the current time in
                // ApplicationConsts.DATE_TIME_FORMATE1 plus ".png". Two saves that format to the
                // same time for the same chapter therefore share one path, and the second
                // overwrites the first.
                string ggbName = chapterId + DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE1) + ".png";
                // Files are placed in the resource folder of the logged-in user, which is created
                // on first use.
                string resUserPath = UtilityHelper.GetResUserFolder(CommonParamter.Instance.LoginUserId);
                if (!Directory.Exists(resUserPath))
                {
                    Directory.CreateDirectory(resUserPath);
                }
                string ggbFile = Path.Combine(resUserPath, ggbName);
                using (var targetFile = new FileStream(ggbFile, FileMode.Create, FileAccess.Write))
                {
                    targetFile.Write(bsGgbProxy, 0, bsGgbProxy.Length);
                    targetFile.Flush();
                }

                //保存记录节点  参见OnNodeUpdated事件
                string newResId = mMainVM.SaveCapture(textbookID, strTitle, chapterId, chapterName, ggbFile, ResourceType.CAPTURE, TBookSubType.PNG);

                return Tuple.Create(true, newResId, ggbFile);
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("保存历史截图错误，原因：" + e.ToString());
                return Tuple.Create(false, string.Empty, string.Empty);
            }
        }

        #region windows&event alaways show

        #region  资源Video(H5)&Audio(MP3)操作

        /// <summary>
        /// 关闭资源窗口
        /// </summary>
        public void CloseResWindow()
        {
            // Closes each open resource viewer and clears its field, so a later open starts fresh.
            // All closes share one try block: if one throws, the exception is logged and the
            // closes after it do not run.
            try
            {
                if (mH5ViewPalyer != null)
                {
                    mH5ViewPalyer.Close();
                    mH5ViewPalyer = null;
                }
                //css animation
                if (mH5ViewClose != null)
                {
                    mH5ViewClose.Close();
                    mH5ViewClose = null;
                }

                if (mAudioPlayer != null)
                {
                    mAudioPlayer.StopPlayMedia();
                    mAudioPlayer.Close();
                    mAudioPlayer = null;
                }
                if (mVideoPlayer != null)
                {
                    mVideoPlayer.Close();
                    mVideoPlayer = null;
                }
                if (mPicturePreview != null)
                {
                    mPicturePreview.Close();
                    mPicturePreview = null;
                }
                // The external process is killed only while it is still running. Its reference is
                // cleared only on that path.
                if (mOtherProcess != null && !mOtherProcess.HasExited)
                {
                    mOtherProcess.Kill();
                    mOtherProcess = null;
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("关闭其它资源程序错误，原因:" + e.ToString());
            }

        }

        /// <summary>
        /// 音频窗口中不用关闭其他窗口和stoptts
        /// </summary>
        public void CloseAudioRes()
        {
            // Stops playback before closing the window. Unlike CloseResWindow, no other viewer is
            // touched.
            if (mAudioPlayer != null)
            {
                mAudioPlayer.StopPlayMedia();
                mAudioPlayer.Close();
                mAudioPlayer = null;
            }
        }

        /// <summary>
        /// 关闭窗口，进行埋点;
        /// 如果尕窗口是资源窗口，并且是重新加载的资源，则进行埋点
        /// </summary>
        private void ResWin_Closed(object sender, EventArgs e)
        {
            // Sends one analytics event when a resource window closes, then clears mResId and
            // mIsNQFlg so the next close is not reported again for the same resource.
            try
            {
                if (string.IsNullOrEmpty(mResId))
                {
                    return;                //关闭的窗口不是资源窗口   
                }

                string resActionId = string.Empty;  //调用API接口的ActionId
                // mIsNQFlg picks which of the two resource action ids is reported for this close.
                if (mIsNQFlg)        // 申请短信
                {
                    resActionId = ActionIds.Resource.引用内容;
                }
                else
                {
                    resActionId = ActionIds.Resource.播放资源;
                }

                // Passive and Params both carry mResId. Params also adds the current textbook id
                // as IndexCode, so the event can be tied to the book being read.
                TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                {
                    ActionId = resActionId,
                    Passive = mResId,
                    FromPos = "1104563A65E04877BBCF6E9D2B8204D8",         // 课本浏览
                    Params = string.Format("Passive={0}&IndexCode={1}", mResId, TextbookID)
                });


                mIsNQFlg = false;
                mResId = string.Empty;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("资源窗口关闭事件错误，原因：" + ex.ToString());
            }
        }

        /// <summary>
        /// 播放时由于下载下完成的本地资源扩展名与播放路径扩展名不一致问题，加载资源失败，解决资源播放下载中的问题，需要本方式获取资源的路径
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private string GetRealMediaPath(string filePath)
        {
            // Returns a path that exists on disk when it can. A blank or already-existing path
            // comes back unchanged.
            if (string.IsNullOrWhiteSpace(filePath) || File.Exists(filePath))
                return filePath;

            // Path.GetExtension includes the leading dot, so ExtensionMap is looked up with the
            // dot included.
            string extension = Path.GetExtension(filePath);

            if (!FileFormat.ExtensionMap.ContainsKey(extension))
                return filePath;

            // Swaps in the mapped extension. The new path is returned only if that file exists;
            // otherwise the original path comes back, even though it is missing.
            string newPath = Path.ChangeExtension(filePath, FileFormat.ExtensionMap[extension]);

            if (File.Exists(newPath))
            {
                return newPath;
            }

            return filePath;

        }
        #endregion

        #endregion

        #region  bookpage region

        /// <summary>
        /// Each subscription is removed before it is added. Calling this more than once leaves
        /// exactly one copy of each handler, so one click never runs a handler twice. Both previous
        /// buttons share one handler, and both next buttons share another.
        /// </summary>
        private void InitReaderOperator()
        {
            //ToolBar按钮控件可以响应的消息

            TextBookOperatorWin.SingleInstance().imgBtnNextPage.Click -= imgBtnNextPage_Click;
            TextBookOperatorWin.SingleInstance().imgBtnNextPage2.Click -= imgBtnNextPage_Click;

            TextBookOperatorWin.SingleInstance().imgBtnNextPage.Click += imgBtnNextPage_Click;
            TextBookOperatorWin.SingleInstance().imgBtnNextPage2.Click += imgBtnNextPage_Click;

            TextBookOperatorWin.SingleInstance().imgBtnPrePage.Click -= imgBtnPrePage_Click;
            TextBookOperatorWin.SingleInstance().imgBtnPrePage2.Click -= imgBtnPrePage_Click;
            TextBookOperatorWin.SingleInstance().imgBtnPrePage.Click += imgBtnPrePage_Click;
            TextBookOperatorWin.SingleInstance().imgBtnPrePage2.Click += imgBtnPrePage_Click;

            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.EraserMenuClicked -= ucTextBookOperator_EraserMenuClicked;
            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.EraserMenuClicked += ucTextBookOperator_EraserMenuClicked;

            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.PencilMenuClicked -= ucTextBookOperator_PencilMenuClicked;
            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.PencilMenuClicked += ucTextBookOperator_PencilMenuClicked;

            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.HighlightMenuClicked -= ucTextBookOperator_HighlightMenuClicked;
            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.HighlightMenuClicked += ucTextBookOperator_HighlightMenuClicked;

            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.PushpinMenuClicked -= ucTextBookOperator_PushpinMenuClicked;
            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.PushpinMenuClicked += ucTextBookOperator_PushpinMenuClicked;

            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.CaptureMenuClicked -= ucTextBookOperator_CaptureMenuClicked;
            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.CaptureMenuClicked += ucTextBookOperator_CaptureMenuClicked;

            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.BookMarkMenuClicked -= ucTextBookOperator_BookMarkMenuClicked;
            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.BookMarkMenuClicked += ucTextBookOperator_BookMarkMenuClicked;

            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.SpotlightMenuClicked -= TextBookOperatorUC_SpotlightMenuClicked;
            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.SpotlightMenuClicked += TextBookOperatorUC_SpotlightMenuClicked;

            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.LogoClicked -= ucTextBookOperator_LogoClicked;
            TextBookOperatorWin.SingleInstance().TextBookOperatorUC.LogoClicked += ucTextBookOperator_LogoClicked;

        }

        /// <summary>
        /// 上一页操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgBtnPrePage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Turning back is refused when the left page is 0 or 1, meaning the reader is at
                // the cover.
                int leftPage = ucTBReader.ucReader.CurLeftPage;
                if (leftPage == 1 || leftPage == 0)        //封面处翻页
                {
                    return;
                }

                // The page number is read before the turn and sent as FromLocation. GetCurPageNum
                // is called again after the turn to fill ToLocation.
                string ToLocation = GetCurPageNum().ToString();
                // PageTurnRight records the direction of the last turn: false here, true when
                // going forward.
                PageTurnRight = false;
                ucTBReader.ucReader.GoToPrevPage();
                // InternalOnPageIndexChanged runs right after the reader moves, so page-dependent
                // state follows the new page before the event is logged.
                InternalOnPageIndexChanged();
                TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                {
                    ActionId = SELMELIO.DataAnalytics.Cmd.ActionIds.Book.翻前一页,
                    Passive = TextbookID,
                    FromPos = Position.课本浏览,
                    Params = String.Format("FromLocation={0}&ToLocation={1}", ToLocation, GetCurPageNum())
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("上一页翻书错误，错误原因:" + ex.ToString());
            }
        }

        /// <summary>
        /// 下一页操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgBtnNextPage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Turning forward is refused when the left page is one of the last two indices.
                // For example, with pageCount 10 a left page of 8 or 9 stops the turn.
                int leftPage = ucTBReader.ucReader.CurLeftPage;
                int pageCount = ucTBReader.ucReader.GetPDFPageCount();
                if (leftPage == pageCount - 2 || leftPage == pageCount - 1)
                {
                    return;
                }

                string ToLocation = GetCurPageNum().ToString();
                PageTurnRight = true;
                ucTBReader.ucReader.GoToNextPage();
                InternalOnPageIndexChanged();
                TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                {
                    ActionId = SELMELIO.DataAnalytics.Cmd.ActionIds.Book.翻后一页,
                    Passive = TextbookID,
                    FromPos = Position.课本浏览,
                    Params = String.Format("FromLocation={0}&ToLocation={1}", ToLocation, GetCurPageNum())
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("下一页翻书错误，错误原因:" + ex.ToString());
            }
        }

        /// <summary>
        /// 完成向左翻页动画后的回调处理
        /// </summary>
        private void TurnLeftFinishCallback()
        {
            // Runs when the backward page-turn animation finishes. All files directly inside
            // imagePath are deleted (subfolders are not), and the animation overlay is hidden.
            // Only then does the reader move back and page-dependent state refresh.
            if (Directory.Exists(imagePath))
            {
                string[] scFile = Directory.GetFiles(imagePath);
                foreach (string filePath in scFile)
                {
                    File.Delete(filePath);
                }
            }

            // Thread.Sleep blocks the calling thread for 300 ms before the overlay is hidden and
            // the page changes.
            Thread.Sleep(300);
            TextBookOperatorWin.SingleInstance().bookPageRegion.Visibility = System.Windows.Visibility.Hidden;
            ucTBReader.ucReader.GoToPrevPage();
            InternalOnPageIndexChanged();
        }

        /// <summary>
        /// 完程向右翻页动画卡后的回调处理
        /// </summary>
        private void TurnRightFinishCallback()
        {
            // The forward twin of TurnLeftFinishCallback: it clears imagePath, waits 300 ms, hides
            // the overlay and moves to the next page. Neither callback sets PageTurnRight or sends
            // an analytics event.
            if (Directory.Exists(imagePath))
            {
                string[] scFile = Directory.GetFiles(imagePath);
                foreach (string filePath in scFile)
                {
                    File.Delete(filePath);
                }
            }

            Thread.Sleep(300);
            TextBookOperatorWin.SingleInstance().bookPageRegion.Visibility = System.Windows.Visibility.Hidden;
            ucTBReader.ucReader.GoToNextPage();
            InternalOnPageIndexChanged();
        }
        /// <summary>
        /// 屏幕点的转换;
        /// </summary>
        /// <param name="pageindex"></param>
        /// <param name="pageX"></param>
        /// <param name="pageY"></param>
        private System.Drawing.Point PageToScreenPoint(int pageindex, int pageX, int pageY)
        {
            // Converts a point in page space to screen space in two steps. The reader first maps
            // the page coordinates to client coordinates of its control, and PointToScreen then
            // offsets them by the control's position on screen.
            int clientx = 0;
            int clienty = 0;
            this.ucTBReader.ucReader.ConvertPageCoordToClientCoord(pageindex, new System.Drawing.Point(pageX, pageY), ref clientx, ref clienty);
            System.Drawing.Point client = this.ucTBReader.ucReader.PointToScreen(new System.Drawing.Point(clientx, clienty));
            return client;
        }

        /// <summary>
        /// 课本橡皮工具图元操作
        /// </summary>
        /// <param name="menuType"></param>
        private void ucTextBookOperator_EraserMenuClicked(MainMenusTypes menuType)
        {
            try
            {
                // Clear switches to the hand tool before asking, so no drawing tool stays active
                // behind the dialog. If the user declines, the method returns and no event is
                // logged.
                if (menuType == MainMenusTypes.EraserClear)
                {
                    ucTBReader.ucReader.SetHandTool();
                    bool isClearAnnot =
                        CustomMessageBox.Question("是否清除当前页面所有资源？", "", "清除批注", null);
                    if (!isClearAnnot)
                        return;
                    // BeginInvoke queues the clearing at Send priority and returns at once, so the
                    // analytics event below can be sent before the annotations are actually
                    // removed.
                    Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(delegate
                    {
                        // Passing null as the type list is the call used for the "clear all" menu.
                        ClearCurPageAnnote(null);
                    }));

                    TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                    {
                        ActionId = SELMELIO.DataAnalytics.Cmd.ActionIds.Book.清除批注,
                        Passive = TextbookID,
                        FromPos = Position.工具栏
                    });
                }
                else if (menuType == MainMenusTypes.EraserWipe)
                {
                    // Wipe only switches the reader to its rubber tool. Menu types other than
                    // Clear and Wipe do nothing.
                    ucTBReader.ucReader.SetRubberTool();
                    TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                    {
                        ActionId = SELMELIO.DataAnalytics.Cmd.ActionIds.Book.橡皮工具,
                        Passive = TextbookID,
                        FromPos = Position.工具栏
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("橡皮选择事件错误，原因：" + ex.ToString());
            }
        }

        /// <summary>
        /// 清除资源
        /// </summary>
        /// <param name="lstAnnotType"></param>
        private void ClearCurPageAnnote(List<string> lstAnnotType)
        {

            // In two-page view both visible pages are cleared, the left page and the one after it.
            // For example, left page 4 clears pages 4 and 5. In single-page view only the left
            // page is cleared.
            bool isDouble = ucTBReader.ucReader.IsDoubleSheet();
            int leftpage = ucTBReader.ucReader.CurLeftPage;
            if (isDouble)
            {
                ucTBReader.RemoveUserAnnotByIndex(leftpage, lstAnnotType);
                ucTBReader.RemoveUserAnnotByIndex(++leftpage, lstAnnotType);
            }
            else
            {
                ucTBReader.RemoveUserAnnotByIndex(leftpage, lstAnnotType);
            }
        }
        /// <summary>
        /// 笔操作
        /// </summary>
        /// <param name="pencilType"></param>
        private void ucTextBookOperator_PencilMenuClicked(MainMenusTypes pencilType)
        {
            try
            {
                // The reader is put on the hand tool first. SetPencilProperty at the end picks the
                // pencil or line tool from the updated state.
                ucTBReader.ucReader.SetHandTool();
                mTBToolInfo.EditTool = EditType.Pencil;
                // Each menu item changes only one setting: colour, stroke shape or thickness. The
                // other settings keep what earlier picks set them to.
                switch (pencilType)
                {
                    case MainMenusTypes.PencilBlack:
                        // Colours are packed with red in the low byte, green shifted 8 bits and
                        // blue shifted 16. Black packs to 0, Red to 255, Yellow (255,255,0) to
                        // 65535, and Blue (0,0,255) to 255 << 16 = 16711680.
                        mTBToolInfo.PencilColor = (uint)Colors.Black.R + ((uint)Colors.Black.G << 8) + ((uint)Colors.Black.B << 16);
                        break;
                    case MainMenusTypes.PencilBlue:
                        mTBToolInfo.PencilColor = (uint)Colors.Blue.R + ((uint)Colors.Blue.G << 8) + ((uint)Colors.Blue.B << 16);
                        break;
                    case MainMenusTypes.PencilRed:
                        mTBToolInfo.PencilColor = (uint)Colors.Red.R + ((uint)Colors.Red.G << 8) + ((uint)Colors.Red.B << 16);
                        break;
                    case MainMenusTypes.PencilYellow:
                        mTBToolInfo.PencilColor = (uint)Colors.Yellow.R + ((uint)Colors.Yellow.G << 8) + ((uint)Colors.Yellow.B << 16);
                        break;
                    case MainMenusTypes.PencilCurve:
                        mTBToolInfo.PenType = PencilType.PencilCurve;     //曲线
                        break;
                    case MainMenusTypes.PencilLine:
                        mTBToolInfo.PenType = PencilType.PencilLine;      //直接
                        break;
                    case MainMenusTypes.PencilDotSmall:
                        mTBToolInfo.Thinkniss = 1;
                        break;
                    case MainMenusTypes.PencilDotMid:
                        mTBToolInfo.Thinkniss = 2;
                        break;
                    case MainMenusTypes.PencilDotBig:
                        mTBToolInfo.Thinkniss = 3;
                        break;
                    // The default item resets shape, colour and thickness all at once. Any
                    // unlisted menu type is treated the same way.
                    case MainMenusTypes.PencilDefault:
                        mTBToolInfo.PenType = PencilType.PencilCurve;  //曲线
                        mTBToolInfo.PencilColor = 767u;
                        mTBToolInfo.Thinkniss = 2;     // 中
                        break;
                    default:
                        mTBToolInfo.PenType = PencilType.PencilCurve;  //曲线
                        mTBToolInfo.PencilColor = 767u;
                        mTBToolInfo.Thinkniss = 2;     // 中
                        break;
                }
                SetPencilProperty();
                // The analytics action depends only on the resulting pen shape, curve or line. The
                // packed colour and thickness go in Params.
                string EventActionID = mTBToolInfo.PenType == PencilType.PencilCurve ? SELMELIO.DataAnalytics.Cmd.ActionIds.Book.画笔曲线 : SELMELIO.DataAnalytics.Cmd.ActionIds.Book.画笔直线;
                string paras = string.Format("Thickness={0}&Color={1}", mTBToolInfo.Thinkniss, mTBToolInfo.PencilColor);
                var eve = new SELMELIO.DataAnalytics.Activity.EventActivity()
                {
                    ActionId = EventActionID,
                    Passive = TextbookID,
                    FromPos = Position.工具栏,
                    Params = paras
                };
                TrackerManager.Tracker.OnEvent(eve);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("画笔工具事件错误，原因：" + ex.ToString());
            }
        }

        /// <summary>
        /// 设置画笔属性
        /// </summary>
        public void SetPencilProperty()
        {
            // Turns mTBToolInfo into the reader's default annotation properties, then activates
            // the matching drawing tool. Edit tools other than Pencil and Highlight change
            // nothing.
            if (mTBToolInfo.EditTool == EditType.Pencil)
            {
                // The pen is drawn with alpha 100, at the chosen thickness and packed colour. The
                // tool is then pencil for curves and line for straight strokes.
                string strDefaultProperty = string.Format("<annot><DrawPenProperty StrokeWidth='{0}' StrokeColor='{1}' StrokeAlpha='{2}'/></annot>",
                                                                        mTBToolInfo.Thinkniss,
                                                                        mTBToolInfo.PencilColor,
                                                                           100);

                ucTBReader.ucReader.SetAnnotDefaultProperties(strDefaultProperty);
                if (mTBToolInfo.PenType == PencilType.PencilCurve)
                {
                    ucTBReader.ucReader.SetPencilTool();
                }
                else
                {
                    ucTBReader.ucReader.SetLineTool();
                }
            }
            else if (mTBToolInfo.EditTool == EditType.Highlight)
            {
                // The highlighter always uses width 10 and alpha 40 with the freehand pencil tool.
                // Pen thickness and pen shape do not affect it.
                string strDefaultProperty = string.Format("<annot><DrawPenProperty StrokeWidth='{0}' StrokeColor='{1}' StrokeAlpha='{2}'/></annot>",
                                                                              10,
                                                                                mTBToolInfo.HighlightClor,
                                                                                40);
                ucTBReader.ucReader.SetAnnotDefaultProperties(strDefaultProperty);
                ucTBReader.ucReader.SetPencilTool();
            }
        }

        /// <summary>
        /// 亮笔操作
        /// </summary>
        /// <param name="pencilType"></param>
        private void ucTextBookOperator_HighlightMenuClicked(MainMenusTypes pencilType)
        {
            try
            {
                // As with the pen, the hand tool is set first and the highlight colour is stored
                // in mTBToolInfo before SetPencilProperty applies it.
                ucTBReader.ucReader.SetHandTool();
                mTBToolInfo.EditTool = EditType.Highlight;
                switch (pencilType)
                {
                    case MainMenusTypes.HighlightGreen:
                        // Same packing as the pen colours: Lime (0,255,0) gives 255 << 8 = 65280.
                        mTBToolInfo.HighlightClor = (uint)Colors.Lime.R + ((uint)Colors.Lime.G << 8) + ((uint)Colors.Lime.B << 16);
                        break;
                    case MainMenusTypes.HighlightBlue:
                        mTBToolInfo.HighlightClor = (uint)Colors.Blue.R + ((uint)Colors.Blue.G << 8) + ((uint)Colors.Blue.B << 16);
                        break;
                    case MainMenusTypes.HighlightRed:
                        mTBToolInfo.HighlightClor = (uint)Colors.Red.R + ((uint)Colors.Red.G << 8) + ((uint)Colors.Red.B << 16);
                        break;
                    case MainMenusTypes.HighlightYellow:
                        mTBToolInfo.HighlightClor = (uint)Colors.Yellow.R + ((uint)Colors.Yellow.G << 8) + ((uint)Colors.Yellow.B << 16);
                        break;
                    // Any other menu type falls back to yellow, packed as 65535.
                    default:
                        mTBToolInfo.EditTool = EditType.Highlight;
                        mTBToolInfo.HighlightClor = (uint)Colors.Yellow.R + ((uint)Colors.Yellow.G << 8) + ((uint)Colors.Yellow.B << 16);
                        break;
                }
                SetPencilProperty();
                SELMELIO.DataAnalytics.Tracker.ITracker eventSender = TrackerManager.Tracker;
                SELMELIO.DataAnalytics.Activity.EventActivity eve = new SELMELIO.DataAnalytics.Activity.EventActivity()
                {
                    ActionId = SELMELIO.DataAnalytics.Cmd.ActionIds.Book.亮笔工具,
                    Passive = TextbookID,
                    FromPos = Position.工具栏,
                    Params = string.Format("Color={0}", mTBToolInfo.HighlightClor)
                };
                // Logs the highlighter pick with the packed colour in Params.
                eventSender.OnEvent(eve);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("亮笔工具事件错误，原因：" + ex.ToString());
            }
        }

        #endregion

        }
}
