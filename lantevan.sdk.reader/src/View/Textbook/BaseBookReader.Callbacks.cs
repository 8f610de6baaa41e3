/*
 * Event handlers for the textbook reader window. They open several embedded resources one after
 * another, react when an annotation is modified, restore the reader after a long-screenshot window
 * closes, and apply audit results to annotations, page states or the message bus. They also
 * position the audit tool window and dispatch the operator menu commands. Most handlers marshal
 * their work onto the window's Dispatcher, so they can be raised from background threads. They
 * share state fields such as isHotWaring, mOnAnnotLBtnDownDragResId and the page/index
 * dictionaries.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using IxlaNia;
using SELMELIO.Controls;
using SELMELIO.DataAnalytics;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Magnifier.SpotLight.View;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Reader;
using SELMELIO.Reader.View.UserControls;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using lantevan.sdk.models;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Converters;
using lantevan.sdk.reader.Enums;
using lantevan.sdk.reader.Helpers;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.TextbookUtils.PdfComment;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility;
using FontFamily = System.Windows.Media.FontFamily;
using Color = System.Windows.Media.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Path = System.IO.Path;
using UserControl = System.Windows.Controls.UserControl;
using System.Windows.Interactivity;
using FontStyles = System.Windows.FontStyles;
using FontStyle = System.Windows.FontStyle;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader : Window
    {
        /// <summary>
        /// Consumes the caller's list by removing each item as it is opened. The first resource
        /// opens at once; each later one waits 2 seconds on a background task and then opens on the
        /// UI thread. mBookResHelper.StopClosePlayers stays true for the whole sequence and is
        /// reset in finally, even if an open throws.
        /// </summary>
        private async void ShowMicroCapsuleResList(
           List<AnnotResMenuItem> lstAnnotMenuItem)
        {
            if (lstAnnotMenuItem == null || lstAnnotMenuItem.Count == 0)
            {
                LogHelper.Instance.Error("内嵌资源打开多条资源数据传入参数为空。");
                return;
            }

            try
            {
                mBookResHelper.StopClosePlayers = true;
                var annotMenuItem = lstAnnotMenuItem[0];
                lstAnnotMenuItem.RemoveAt(0);
                ShowResource(annotMenuItem.AnnotContent);
                //等待打开窗口之后再打开第二个
                while (lstAnnotMenuItem.Count > 0)
                {
                    // Dispatcher.Invoke is synchronous, so the background task waits for each
                    // resource to open before the loop checks the list again.
                    await TaskEx.Run(() =>
                    {
                        ThreadEx.Delay(TimeSpan.FromSeconds(2));
                        annotMenuItem = lstAnnotMenuItem[0];
                        lstAnnotMenuItem.RemoveAt(0);
                        Dispatcher.Invoke(new Action(() =>
                        {
                            ShowResource(annotMenuItem.AnnotContent);
                            // Finds the windows opened for this resource by comparing the ResId
                            // attached through WinStateHelper with the resource Id; windows
                            // without that data compare as null and are skipped.
                            foreach (var subWin in Application.Current.Windows.OfType<Window>()
                                .Where(win => WinStateHelper.GetAData(win)?.ResId == annotMenuItem.AnnotContent.Id))
                            {
                                //设置1024*768的分辨率时在打开的本地svg动画中，只能看到一个。
                                //设置成小窗体之后才能看到
                                if (subWin is EditableAudioPlayer)
                                    continue;
                                // Loaded priority defers the resize until the new window has
                                // finished its pending loading work, so the window does not
                                // override the 480x400 top-left placement.
                                subWin.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                                {
                                    subWin.WindowState = WindowState.Normal;
                                    subWin.Left = 0;
                                    subWin.Top = 0;
                                    subWin.Width = 480;
                                    subWin.Height = 400;
                                    subWin.Activate();
                                }));
                            }
                        }));
                    });
                }
            }
            finally
            {
                mBookResHelper.StopClosePlayers = false;
            }
        }

        /// <summary>
        /// Exits without action when the resource switch is off, the annotation is null or hidden,
        /// or its contents do not deserialize into an AnnotContentModel.
        /// </summary>
        private void ucReader_OnAnnotModified(object sender, IxlaNia.AnnotEventArgs e)
        {
            ucReader.OnAnnotModified -= new SELMELIO.Reader.View.UserControls.OnAnnotModifiedHandler(PdfSDK_OnAnnotModified);
            PDFAnnot annot = e.annot;
            if (!CommonParamter.Instance.ResSwitch || annot == null)
            {
                return;
            }
            if (annot.Hidden)
            {
                return;
            }

            string subType = e.annot.GetSubType();
            AnnotContentModel annotContent = mJsHelper.JsonsDeserialize<AnnotContentModel>(e.annot.GetContents());
            if (annotContent == null)
            {
                return;
            }

            //资源高亮批注的修改时不作处理
            if (isHotWaring)
            {
                //热区高亮闪烁显示
                mTextbookOverlay.HideWaringRect();
                isHotWaring = false;
                return;
            }
            // Only an Image annotation changed with the Image Tool goes on; the tool is switched
            // back to the hand tool in that case.
            string toolType = ucReader.GetCurTool();
            if (CommonParamter.Instance.ResSwitch && toolType == "Image Tool" && subType == "Image")
            {
                ucReader.SetHandTool();
                // The resource opens only when its id matches the id recorded on the
                // left-button-down drag, and clearing that field makes it open once per drag.
                if (mOnAnnotLBtnDownDragResId == annotContent.Id)
                {
                    mOnAnnotLBtnDownDragResId = string.Empty;
                    OpenAnnotRes(annotContent, "", false);
                }
            }
        }

        /// <summary>
        /// Restores the reader after the long-screenshot window closes. The default background is
        /// put back only when the current background is not an ImageBrush and a default exists. The
        /// margin comes from tempThickness, saved earlier.
        /// </summary>
        private void LongShootScreen_Closed(object sender, EventArgs e)
        {
            if (!(mTextbookCore.baseGrid.Background is ImageBrush))
            {
                if (DefaultReaderCoreBG != null)
                {
                    mTextbookCore.baseGrid.Background = DefaultReaderCoreBG;
                }
            }
            ucReader.Margin = tempThickness;
            mTextbookOverlay.SetPageButtonVisible(true);
            int state = 0;
            // If the sender is not a LongShootWindow, state stays 0, so ClosedStaticClips is still
            // raised at the end.
            if (sender is LongShootWindow window)
            {
                state = window.CloseState;
                // The widths and image list are read before the handlers are cleared, so the
                // continuation below can still use them after the window is detached.
                var maxPageWidth = window.MaxRectWidth;
                var maxWidth = window.MaxXWidth;
                var imageList = window.ImageList;
                //窗口关闭时退出对话框
                window.Owner = null;
                window.TurnPageHandler -= BookTurnPage;
                window.Closed -= LongShootScreen_Closed;
                window.ReOpenMaskWindowHandler -= OpenLongShootContinue;
                window.ReOpenMaskWindowHandler = null;
                window.WhenUserClickZoomInHandler = null;
                window.MoveCenterHandler = null;
                window.CheckUserSelectWidthValueHandler = null;
                // With CloseState 2, the next capture step runs: a background task waits 1 second,
                // then posts LongShootScreen2 at Send priority with the captured values.
                if (window.CloseState == 2)
                {
                    Task.Factory.StartNew(() =>
                    {
                        System.Threading.Thread.Sleep(1000);
                        Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                        {
                            LongShootScreen2(maxPageWidth, maxWidth, imageList);
                        }));
                    });
                }
            }

            Textbook_OnRestore();
            Dispatcher.Invoke(new Action(() =>
            {
                mBookToolBar.ShowToolBar();
            }));
            ucReader.EnableDragToScroll = true;
            Activate();
            if (state != 2)
                ClosedStaticClips?.Invoke(null);
        }

        #region 自动长截图

        #endregion

        /// <summary>
        /// Runs on the UI thread. Result code 500110 takes the branch with a Done toast; any other
        /// code takes the error branch. ObjectType 3 never shows a toast and instead sends an
        /// AuditResult message whose first argument is 1 or 0.
        /// </summary>
        private void OnAuditingCompleted(object sender, AuditingEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                var toast = new ToastInfo();
                if (e.AuditingModel.ResultCode == "500110")
                {
                    toast.Content = "操作完成";
                    toast.IconType = ToastMessageIconType.Done;
                    if (e.AuditingModel.ObjectType == 0 || e.AuditingModel.ObjectType == 2)
                    {
                        // FirstOrDefault can yield null when no audit resource on the current page
                        // has the object id, and AddAnnotImage then receives null.
                        var auditRes = mTextBookReaderVM.CurrentPageAuditResList
                            .Where(r => r.id == e.AuditingModel.ObjectId).FirstOrDefault();
                        try
                        {
                            // Returning here leaves the lambda, so no toast is shown, but the
                            // finally block still refreshes audit info. Exceptions from
                            // AddAnnotImage are swallowed.
                            if (e.AuditingModel.IsPopMenuRes)
                                return;
                            AddAnnotImage(auditRes, true);
                        }
                        catch
                        {
                        }
                        finally
                        {
                            GetAuditInfo();
                        }
                    }
                    else if (e.AuditingModel.ObjectType == 1)
                    {
                        // With left page 0, only the right page state is set, without comparing
                        // page numbers. Otherwise each visible page whose mapped number equals the
                        // audited PageNum gets the new state, and the right page is checked only
                        // if its key exists.
                        int leftPage = ucReader.CurLeftPage;
                        if (leftPage == 0)
                        {
                            _ = DicIndexByPageNum[leftPage + 1];
                            mTextBookReaderVM.RightState = e.AuditingModel.State;
                        }
                        else
                        {
                            if (DicIndexByPageNum[leftPage] == e.AuditingModel.PageNum)
                            {
                                mTextBookReaderVM.State = e.AuditingModel.State;
                            }
                            if (DicIndexByPageNum.Keys.Contains(leftPage + 1) && DicIndexByPageNum[leftPage + 1] == e.AuditingModel.PageNum)
                            {
                                mTextBookReaderVM.RightState = e.AuditingModel.State;
                            }
                        }
                    }
                    else if (e.AuditingModel.ObjectType == 3)
                    {
                        MessageBus.Default.Send(new SdkMessage
                        {
                            Command = SdkCommand.AuditResult,
                            Args = new object[] { 1, e.AuditingModel.State, "操作成功" }
                        });
                        return;
                    }
                }
                else
                {
                    if (e.AuditingModel.ObjectType == 3)
                    {
                        MessageBus.Default.Send(new SdkMessage
                        {
                            Command = SdkCommand.AuditResult,
                            Args = new object[] { 0, e.AuditingModel.State, "操作失败" }
                        });
                        return;
                    }
                    toast.Content = "操作失败：" + e.AuditingModel.Msg;
                    toast.IconType = ToastMessageIconType.Error;
                }
                ShowToastInfo(toast);
            }));
        }

        /// <summary>
        /// Creates a new audit tool window on every call. With a loaded owner, the window is stored
        /// in owner.Tag, closes when the owner closes and follows owner moves. It is shown before
        /// being positioned.
        /// </summary>
        private void ShowAuditingToolWindow(Window owner, AuditModel auditingModel)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                var mAuditingToolWindow = new AuditingToolWindow();
                mAuditingToolWindow.Closing += MAuditingToolWindow_Closing;
                mAuditingToolWindow.AuditingModel = auditingModel;
                if (owner != null && owner.IsLoaded)
                {
                    mAuditingToolWindow.Owner = owner;
                    owner.Tag = mAuditingToolWindow;
                    owner.Closed += (sender, e) =>
                    {
                        mAuditingToolWindow.Close();
                    };
                    owner.LocationChanged += Owner_LocationChanged;
                }
                mAuditingToolWindow.Show();
                // For ObjectType 2, the window is placed beside the annotation. For example, Left
                // 120.7 and Top 80.2 become page point (120,80); if that maps to screen point
                // (500,300), the window goes to Top 300 and Left 550.
                if (auditingModel.ObjectType == 2)
                {
                    int clientX = 0;
                    int clientY = 0;
                    int pageIndex = DicPageNumByIndex[auditingModel.PageNum];
                    ucReader.ConvertPageCoordToClientCoord(pageIndex, new Point((int)auditingModel.Left, (int)auditingModel.Top), ref clientX, ref clientY);
                    var screenPoint = ucReader.PointToScreen(new Point(clientX, clientY));
                    mAuditingToolWindow.Top = screenPoint.Y;
                    mAuditingToolWindow.Left = screenPoint.X + 50;
                    return;
                }
                // Otherwise the window aligns with the owner's top-left corner, or with 0,0 when
                // there is no owner. An owner that is not yet loaded still supplies its position
                // here.
                mAuditingToolWindow.Top = owner == null ? 0d : owner.Top;
                mAuditingToolWindow.Left = owner == null ? 0d : owner.Left;
            }));
        }

        /// <summary>
        /// Every command first resets the reader to the hand tool on the UI thread; values without
        /// a case do nothing more.
        /// </summary>
        private void OnOperatorMenuClick(OperatorMenueType e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ucReader.SetHandTool();
                switch (e)
                {
                    case OperatorMenueType.NoteInput:
                        SetNoteInput();
                        break;
                    case OperatorMenueType.NoteList:
                        ShowNoteList();
                        break;
                    case OperatorMenueType.Screenshot:
                        Screenshot();
                        break;
                    case OperatorMenueType.BookMark:
                        CreateBookmark();
                        break;
                    case OperatorMenueType.Spotlight:
                        Spotlight();
                        break;
                    case OperatorMenueType.Tool:
                        ToolClicked();
                        break;
                    case OperatorMenueType.Blackboard:
                        WhiteBoard();
                        break;
                    case OperatorMenueType.Timer:
                        OpenTimer();
                        break;
                    case OperatorMenueType.StartClass:
                        StartClassFun();
                        break;
                    case OperatorMenueType.Courseware:
                        int pageNum = mTextbookHelper.GetCurPageNum();
                        // The current chapter is looked up only for a positive page number and is
                        // null otherwise; the full chapter list is loaded either way.
                        CurrentChapterInfo = pageNum > 0 ? mTextBookReaderVM.GetChapterInfo(TextbookID, pageNum) : null;
                        CurrentChaptersInfo = ChapterInfoHelpers.GetChapterInfo(TextbookID);
                        break;
                    case OperatorMenueType.Logo:
                        QuiteEdit();
                        break;
                }
            }));
        }
    }
}
