/*
 * Handles the reader's clip actions: saving static clips, and opening, centring, redrawing, saving
 * and closing the dynamic clip overlay (MaskProWindowNew). Opening deep-copies the saved data,
 * switches layout and page to match it, locks reader navigation, wires the overlay's callbacks and
 * shows it. On save, screen coordinates are turned into page coordinates and passed to an external
 * handler or to the local favourites store. ResizeChildren maps those page coordinates back onto
 * the overlay canvas. Centring runs in three steps gated by the isCallMove and isCallMoveStep3
 * flags on the overlay, and CallWhenReDraw advances them on successive redraws.
 */
using lantevan.sdk.models;
using ZenlaNix.SpotLight.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.Common;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using lantevan.sdk.reader;
using SELMELIO.Windows;
using SELMELIO.Windows.BaseConstants;
using lantevan.sdk.utility.Interfaces;
using SELMELIO.Magnifier.SpotLight.View;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.Attributes;
using SELMELIO.LantevanUtility;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LocalDB;
using SELMELIO.CaptureLib;
using System.Windows.Threading;
using System.Windows.Interop;
using SELMELIO.Controls.Adorners;
using SELMELIO.Controls;

namespace lantevan.sdk.reader.View.Textbook
{
    // BaseBookReader 的Action方法 静态资源，动态资源，截屏和Magnifier
    public partial class BaseBookReader : Window
    {
        #region 静态资源


        /// <summary>
        /// 当点击“保存到收藏”按钮
        /// </summary>
        /// <param name="fillRectData"></param>
        private void SaveStaticClipsData(FillRectDataRoot fillRectData)
        {
            ClosedStaticClips = null;

            // The sidebar's chapter info is captured now and handed to the handler along with the
            // clip data.
            var chaptersInfo = GetSidebarChaptersInfo();

            // With no subscriber nothing is stored here; unlike the dynamic path, there is no
            // fallback to the local favourites store.
            SavedStaticClips?.Invoke(fillRectData, chaptersInfo);

            // Both actions are queued with BeginInvoke, so they run after this method returns and
            // in queue order: the overlay is activated before the toast appears.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                mTextbookOverlay.Activate();
            }));

            Dispatcher.BeginInvoke(new Action(() =>
             {
                 ShowToastInfo(new ToastInfo() { Content = "已保存到收藏夹", IconType = ToastMessageIconType.Succeed });
             }));
        }

         #endregion

        #region 动态资源

        #region Magnifier动态资源
        

        private bool SaveDynamicClipsData(FillRectDataRoot fillRectData, MaskProWindowNew proWindow)
        {
            // Nothing was saved in the window yet (its Save button sets FillRect).
            if (fillRectData == null)
            {
                return false;
            }
            // The layout is recorded so that OpenDynamicClips can switch the reader back to the
            // same single or double layout when the clip is reopened.
            fillRectData.IsDoubleSheet = ucReader.IsDoubleSheet();

            int tempIndex = 0;
            // Converts the top-left screen point into page space; the out index is the page hit,
            // and -1 means the point lies on no page, which is only logged below.
            var tempPoint = ucReader.ScreenPointToPagePoint(fillRectData.LeftPointX, fillRectData.LeftPointY, out tempIndex);
            fillRectData.LeftPointX = tempPoint.X;
            fillRectData.LeftPointY = tempPoint.Y;
            fillRectData.CurrentPageIndex = tempIndex;

            if (fillRectData.CurrentPageIndex == -1)
            {
                LogHelper.Instance.Error(string.Format("方法[SaveDynamicClipsData，所在行991]获取当前页索引失败，值：{0}", tempIndex));
            }

            tempIndex = 0;
            // In double layout the bottom-right corner can fall on the other page, so its page
            // index is stored separately as RightPageIndex; this conversion is not checked for -1.
            tempPoint = ucReader.ScreenPointToPagePoint(fillRectData.RightPointX, fillRectData.RightPointY, out tempIndex);
            fillRectData.RightPointX = tempPoint.X;
            fillRectData.RightPointY = tempPoint.Y;
            fillRectData.RightPageIndex = tempIndex;

            // Shapes that already carry page coordinates are skipped, so converting again on a
            // later save cannot overwrite them with coordinates from a scrolled view.
            foreach (var item in fillRectData.DataList)
            {
                if (!item.IsPagePointHasValue)
                {
                    // Rectangles, circles and double-side shapes are described by two corners,
                    // each converted with its own page index, and the item is then marked as
                    // converted.
                    if (item.UserOperate == UserDrawOpreateType.DrawRect || item.UserOperate == UserDrawOpreateType.DrawCircle || item.UserOperate == UserDrawOpreateType.DrawDoubleSide)
                    {
                        tempIndex = 0;
                        tempPoint = ucReader.ScreenPointToPagePoint(item.LeftPointX, item.LeftPointY, out tempIndex);

                        item.CurrentPageIndex = tempIndex;
                        item.PageLeftPointX = tempPoint.X;
                        item.PageLeftPointY = tempPoint.Y;

                        tempIndex = 0;
                        tempPoint = ucReader.ScreenPointToPagePoint(item.RightPointX, item.RightPointY, out tempIndex);
                     
                        item.PageRightPointX = tempPoint.X;
                        item.PageRightPointY = tempPoint.Y;
                       
                        item.RightPageIndex = tempIndex;
                        item.IsPagePointHasValue = true;
                    }
                    else if (item.UserOperate == UserDrawOpreateType.DrawPolygon)
                    {
                        // Polygons are converted vertex by vertex, and each vertex keeps the index
                        // of the page it falls on.
                        foreach (var item2 in item.PagePoint)
                        {
                            if (!item2.IsPagePointHasValue)
                            {
                                tempIndex = 0;
                                tempPoint = ucReader.ScreenPointToPagePoint(item2.PointX, item2.PointY, out tempIndex);
                                item2.CurrentPageIndex = tempIndex;
                                item2.PagePointX = tempPoint.X;
                                item2.PagePointY = tempPoint.Y;
                            }
                        }
                    }
                }
            }

            // Detaches ClosedDynamicClips before the saved handler is raised.
            ClosedDynamicClips = null;
            var chaptersInfo = GetSidebarChaptersInfo();

            var savedHandler = SavedDynamicClips;
            savedHandler?.Invoke(fillRectData, chaptersInfo);
            // The overlay is closed after the callback has been given the page-space data, and
            // this close triggers MaskProWindow_Closed, which clears SavedDynamicClips.
            // The close that follows a save passes through ProWindow_Closing without saving again.
            isUserClose = true;
            proWindow?.Close();

            // The analytics event is recorded on every successful save, whether or not an external
            // handler took the data.
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx210008",
                Passive = TextbookID,
                FromPos = mClassPath + ".SaveDynamicClipsData"
            });

            // This test uses the handler read before proWindow.Close(), which clears
            // SavedDynamicClips in MaskProWindow_Closed. The local favourites store and the toast
            // are used only when no external handler was attached.
            if (savedHandler == null)
            {
                MyCollectionViewModel.Instance.AddDynamicClip(fillRectData, chaptersInfo);

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ShowToastInfo(new ToastInfo() { Content = "已保存到收藏夹", IconType = ToastMessageIconType.Succeed });
                }));
            }
            // Returns true to the overlay's SaveAction. The only false return is when the window
            // has nothing to save.
            return true;
        }

        /// <summary>
        /// First centring step. It scrolls the reader to the selection's top-left page point and
        /// sets isCallMove so that MoveRectCenterStep2 acts on the next redraw pass.
        /// </summary>
        private void MoveRectCenter(MaskProWindowNew proWindow, Point start, Point end)
        {
            // Clears any margin that Step2 applied on an earlier pass, so this scroll starts from
            // the unshifted reader.
            ucReader.Margin = new Thickness(0);
            ucReader.Dispatcher.BeginInvoke(new Action(() =>
            {
                float PageLeftPointX_temp = (float)proWindow.PageLeftPointX;

                int ScreenToPageConvertor0_X_Old = 0;
                int ScreenToPageConvertor0_Y_Old = 0;

                // A -1 page index is logged, but the conversion and scroll still go ahead with it.
                if (proWindow.CurrentPageIndex == -1)
                {
                    LogHelper.Instance.Error("方法[MoveRectCenter，所在行1451]检测到当前页索引为-1");
                }

                ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY),
               ref ScreenToPageConvertor0_X_Old, ref ScreenToPageConvertor0_Y_Old);
                float PageLeftPointY_temp = (float)proWindow.PageLeftPointY;

                int ScreenToPageConvertor0_X_New = 0;
                int ScreenToPageConvertor0_Y_New = 0;
                ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)PageLeftPointX_temp, (int)PageLeftPointY_temp),
               ref ScreenToPageConvertor0_X_New, ref ScreenToPageConvertor0_Y_New);

                offsetPageX = ScreenToPageConvertor0_X_New - ScreenToPageConvertor0_X_Old;

                // Scrolls so that the given page point of the selection's page comes into view.
                ucReader.GoToPagePos(proWindow.CurrentPageIndex, PageLeftPointX_temp, PageLeftPointY_temp);

                proWindow.isCallMove = true;
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// 移动窗口方框到中心第二步按照另一个中心点计算出中心
        /// </summary>
        private void MoveRectCenterStep2(MaskProWindowNew proWindow)
        {
            // Runs only after MoveRectCenter has set the flag, so the steps keep their order.
            if (proWindow == null || !proWindow.isCallMove)
            {
                return;
            }

            // The flag is cleared before the work is queued, so a second redraw that comes before
            // the queued work runs cannot queue it again.
            proWindow.isCallMove = false;

            ucReader.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (proWindow.CurrentPageIndex == -1)
                {
                    LogHelper.Instance.Error("方法[MoveRectCenterStep2，所在行1238]检测到当前页索引为-1");
                }

                #region 已知左上点，求窗口显示在屏幕上的中心

                int ScreenToPageConvertor0_X_Old = 0;
                int ScreenToPageConvertor0_Y_Old = 0;
                int ScreenToPageConvertor0_X_Old2 = 0;
                int ScreenToPageConvertor0_Y_Old2 = 0;
                // Page to client to screen conversion of the top-left corner gives device pixels,
                // and the transform below turns them into device-independent units.
                ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY),
                ref ScreenToPageConvertor0_X_Old, ref ScreenToPageConvertor0_Y_Old);

                System.Drawing.Point FixClientPosition = ucReader.PointToScreenEx(new System.Drawing.Point(ScreenToPageConvertor0_X_Old, ScreenToPageConvertor0_Y_Old));

                Matrix tempTransform = VisualHelper.GetTransformFromDevice(this);

                Point FixClientPosition2 = tempTransform.Transform(new Point(FixClientPosition.X, FixClientPosition.Y));

                Vector TopLeftMinus = new Vector(FixClientPosition2.X, FixClientPosition2.Y);

                ucReader.ConvertPageCoordToClientCoord(proWindow.RightPageIndex, new System.Drawing.Point((int)proWindow.PageRightPointX, (int)proWindow.PageRightPointY),
               ref ScreenToPageConvertor0_X_Old2, ref ScreenToPageConvertor0_Y_Old2);

                System.Drawing.Point BottomRightWindow33 = ucReader.PointToScreenEx(new System.Drawing.Point(ScreenToPageConvertor0_X_Old2, ScreenToPageConvertor0_Y_Old2));

                Point BottomRightWindow333 = tempTransform.Transform(new Point(BottomRightWindow33.X, BottomRightWindow33.Y));

                // Selection size in device-independent units; for example, corners (200,150) and
                // (600,450) give 400 x 300.
                double FixSelectedBorderWidth = Math.Abs(FixClientPosition2.X - BottomRightWindow333.X);
                double FixSelectedBorderHeight = Math.Abs(FixClientPosition2.Y - BottomRightWindow333.Y);

                // The reader's on-screen origin is scaled by the device-to-DIP factors M11 and M22
                // so that it matches the units of the other values.
                System.Drawing.Point TopLeftInScreen = ucReader.PointToScreenEx(new System.Drawing.Point(0, 0));
                TopLeftInScreen.X = (int) (TopLeftInScreen.X * tempTransform.M11);
                TopLeftInScreen.Y = (int)(TopLeftInScreen.Y * tempTransform.M22);

                // Top-left that would centre the selection in the work area; for a 1920 x 1040
                // work area and a 400 x 300 selection this is (760,370).
                double XCenterScreenNewLeft = (SystemParameters.WorkArea.Width - FixSelectedBorderWidth) / 2;
                double YCenterScreenNewTop = (SystemParameters.WorkArea.Height - FixSelectedBorderHeight) / 2;

                // Shift from the current top-left to the centred one, for example (760-200,
                // 370-150) = (560,220), to which the absolute reader origin is then added.
                Vector ScreenCenterMinus = Vector.Subtract(new Vector(XCenterScreenNewLeft, YCenterScreenNewTop),TopLeftMinus);

                double ScreenCenterMinusX = ScreenCenterMinus.X + Math.Abs(TopLeftInScreen.X);
                double ScreenCenterMinusY = ScreenCenterMinus.Y + Math.Abs(TopLeftInScreen.Y);

                // Only the out page index is kept, in leftTopPageIndex; the returned point is
                // discarded.
                ucReader.ScreenPointToPagePoint(XCenterScreenNewLeft, YCenterScreenNewTop, out leftTopPageIndex);

                // The shift is applied as a margin, with the same value used for opposite sides.
                ucReader.Margin = new Thickness(ScreenCenterMinusX, ScreenCenterMinusY, ScreenCenterMinusX, ScreenCenterMinusY);

                // Arms MoveRectCenterStep3 for the next redraw pass.
                proWindow.isCallMoveStep3 = true;
                #endregion
            }), DispatcherPriority.Render);
        }

        private void MoveRectCenterStep3(MaskProWindowNew proWindow)
        {
            // Runs only after Step2 has armed it, and disarms at once so that each arming triggers
            // a single move.
            if (proWindow == null || !proWindow.isCallMoveStep3)
            {
                return;
            }
            proWindow.isCallMoveStep3 = false;

            ucReader.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Re-checked inside the queued action, which runs later at Render priority.
                if (proWindow == null)
                {
                    return;
                }

                if (proWindow.CurrentPageIndex == -1)
                {
                    LogHelper.Instance.Error("方法[MoveRectCenterStep3，所在行1290]检测到当前页索引为-1");
                }

                #region box click scale//获取窗口方框读点缩放至之前进截图状态时候的窗口读点

                int ScreenToPageConvertor0_X_Old = 0;
                int ScreenToPageConvertor0_Y_Old = 0;
                int ScreenToPageConvertor0_X_Old2 = 0;
                int ScreenToPageConvertor0_Y_Old2 = 0;

                // Both corners are recomputed after Step2's margin has moved the reader, and are
                // kept in screen device pixels with no DIP transform, unlike in Step2.
                ucReader.ConvertPageCoordToClientCoord(proWindow.CurrentPageIndex, new System.Drawing.Point((int)proWindow.PageLeftPointX, (int)proWindow.PageLeftPointY),
                ref ScreenToPageConvertor0_X_Old, ref ScreenToPageConvertor0_Y_Old);

                System.Drawing.Point FixClientPosition = ucReader.PointToScreenEx(new System.Drawing.Point(ScreenToPageConvertor0_X_Old, ScreenToPageConvertor0_Y_Old));
                Point startPoint = new Point(FixClientPosition.X, FixClientPosition.Y);

                ucReader.ConvertPageCoordToClientCoord(proWindow.RightPageIndex, new System.Drawing.Point((int)proWindow.PageRightPointX, (int)proWindow.PageRightPointY),
                ref ScreenToPageConvertor0_X_Old2, ref ScreenToPageConvertor0_Y_Old2);

                System.Drawing.Point BottomRightWindow33 = ucReader.PointToScreenEx(new System.Drawing.Point(ScreenToPageConvertor0_X_Old2, ScreenToPageConvertor0_Y_Old2));
                Point endPoint = new Point(BottomRightWindow33.X, BottomRightWindow33.Y);

                (proWindow.mainCanvas).Dispatcher.BeginInvoke(new Action(() =>
                {
                    proWindow?.MoveSpotWindow(startPoint, endPoint, ResizeChildren);
                }), DispatcherPriority.Render);
                #endregion
            }), DispatcherPriority.Render);
        }
        #region 动态剪辑窗口关闭时候的动作
        private void MaskProWindow_Closed(object sender, EventArgs e)
        {
            // Reader state is restored for any sender; only the detaching further down depends on
            // the sender being a MaskProWindowNew.
            CommonParamter.Instance.IsDynamicClipsWindowOpened = false;

            MaskProWindowNew proWindow = null ;
            ucReader.EnableDragToScroll = true;
            EnableQuickPaging = true;
            mTextbookOverlay.SetPageButtonVisible(true);
            // Undoes the background swap made by ResizeChildren, unless an image background is
            // already set or no default was stored.
            if (!(mTextbookCore.baseGrid.Background is ImageBrush) && DefaultReaderCoreBG != null)
            {
                mTextbookCore.baseGrid.Background = DefaultReaderCoreBG;
            }
            if (!(sender is MaskProWindowNew))
            {
                return;
            }
            proWindow = sender as MaskProWindowNew;
            if (proWindow != null)
            {
                if (!string.IsNullOrEmpty(proWindow.ObjectId))
                {
                    DataStatistic?.CloseCommonRes(proWindow.ObjectId, "");
                }
                // The callbacks and event subscriptions set in OpenDynamicClips are removed, so
                // the closed window no longer references this reader and cannot call back into it.
                proWindow.SaveAction = null;
            
                proWindow.Owner = null;
                proWindow.WhenUserClickZoomInHandler = null;
                proWindow.Closing -= ProWindow_Closing;
                proWindow.Closed -= MaskProWindow_Closed;

                proWindow.ReOpenMaskWindowHandler = null;
                proWindow.MoveCenterHandler = null;
            }
            // Clearing SavedDynamicClips here detaches the saved-clip handler once the overlay
            // has closed.
            SavedDynamicClips = null;


            // Runs synchronously at Send priority. Outside teaching mode the resource window is
            // closed and the reader reactivated, and the toolbar is shown in every case.
            Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
             {
                 if (!CommonParamter.Instance.IsTeaching)
                 {
                     this.mBookResHelper.CloseResWindow(true, true);
                     this.Activate();
                 }
                 mBookToolBar.ShowToolBar();
             }));

        }
        #endregion
        //打开动态剪辑，判断窗口和状态
        public void OpenDynamicClipsDelay(FillRectDataRoot fillRectData, bool isShowModel = true, string id = "", bool isFromPreviewFun = false, object obj = null)
        {
            tempScale = 1.0;
            scale = 1.0;

            // A JSON round trip makes an independent copy, so the overlay receives the copy and
            // not the caller's instance.
            string text = JsonHelper.Instance.SerializeString(fillRectData);
            var fillRectData2 = JsonHelper.Instance.JsonsDeserialize<FillRectDataRoot>(text);
            // Analytics uses the original object's CourseId.
            DataStatistic?.OpenUserRes(fillRectData.CourseId, "DynamicClips");

            ucReader.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    // The reader is restored before the overlay opens, so the page navigation in
                    // OpenDynamicClips runs against the restored view.
                    Textbook_OnRestore();
                    OpenDynamicClips(fillRectData2, isShowModel, id, isFromPreviewFun, obj);
                }
            ));

            return;

        }

        /// <summary>
        /// Aligns the reader with the saved clip and opens the overlay on it. Any exception is
        /// caught and logged, and no overlay is shown.
        /// </summary>
        public void OpenDynamicClips(FillRectDataRoot fillRectData, bool isShowModel = true, string pageId = "", bool isFromPreviewFun = false, object obj = null)
        {

            try
            {
                tempScale = 1.0;
                scale = 1.0;

                //页面布局与收藏时不一致时切换布局
                if (ucReader.IsDoubleSheet() != fillRectData.IsDoubleSheet)
                {
                    // Toggles the layout when the current layout differs from the saved one, so
                    // that page indices and coordinates match those stored at save time.
                    BookToolBar_OnChangePageLayout();
                }

                if (fillRectData.IsDoubleSheet)
                {
                    //双页布局
                    if  (ucReader.CurLeftPage != fillRectData.CurrentPageIndex && ucReader.CurLeftPage + 1 != fillRectData.RightPageIndex)
                    {
                        ucReader.GoToPage(fillRectData.CurrentPageIndex);
                    }
                }
                else
                {
                    if (ucReader.CurLeftPage != fillRectData.CurrentPageIndex)
                    {
                        ucReader.GoToPage(fillRectData.CurrentPageIndex);
                    }
                }
                // Synchronous, so the overlay is open and the flag is set before this method
                // returns.
                Dispatcher.Invoke(new Action(() =>
               {
                   // Drag scrolling, quick paging and page buttons stay locked while the overlay
                   // is open; MaskProWindow_Closed re-enables them.
                   ucReader.EnableDragToScroll = false;
                   EnableQuickPaging = false;
                   mTextbookOverlay.SetPageButtonVisible(false);
                   ResetDrawModel(false);
                   ucReader.SetHandTool();

                   var proWindow = new MaskProWindowNew();
                   proWindow.ObjectId = pageId;
                   if (CommonParamter.Instance.IsInternalUse&&isFromPreviewFun)
                   {
                       
                       Instance.OpenResMethod2(proWindow, obj);
                   }
                   if (CommonParamter.Instance.IsTeaching)
                   {
                       WinStateHelper.SetAData(proWindow, new BookResAnalyticsData() { BookId = TextbookID, PageId = pageId });
                   }
                   // Saving routes through SaveDynamicClipsData, which converts the points, raises
                   // the handlers and closes the window.
                   proWindow.SaveAction = (data, window) => SaveDynamicClipsData(data, window);
                   proWindow.Owner = mTextbookOverlay;
                   proWindow.WhenUserClickZoomInHandler += (o, a) =>
                   {
                       ScaleDynamicClips(proWindow, a);
                   };
                   proWindow.Closing += ProWindow_Closing;
                   proWindow.Closed += MaskProWindow_Closed;
                   proWindow.ReOpenMaskWindowHandler += ReOpenMaskPro;
                   proWindow.MoveCenterHandler = MoveRectCenter;
                   proWindow.PlayCompleted = WhenPlayCompleted;

                   // The reader's PDF corner points are written straight into the window's fields
                   // by reference.
                   this.GetPDFLimitPoints(ref proWindow.PDFLeftScreenCornerPoint, ref proWindow.PDFRightScreenCornerPoint);

                   proWindow.Show();

                   // The saved shapes go back once the window has its screen position; the
                   // opener's OpenedDynamicClips runs when they are loaded.
                   proWindow.IniData(fillRectData, ResizeChildren, isShowModel, () => this.OpenedDynamicClips?.Invoke());

                   // Cleared again at the start of MaskProWindow_Closed.
                   CommonParamter.Instance.IsDynamicClipsWindowOpened = true;
               }));
            }
            catch (Exception ex)
            {
                 SELMELIO.Logs.LogHelper.Instance.Error("OpenDynamicClips失败！"+ex.ToString());
            }
        }

        private void WhenPlayCompleted()
        {
        }

        /// <summary>
        /// Re-applies scaling and centring for every open clip overlay of the three kinds. Because
        /// Step2 arms Step3 only inside a queued action, the Step3 call that follows in the same
        /// pass finds its flag clear, so a full centring takes successive redraws.
        /// </summary>
        private void CallWhenReDraw()
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window is MaskWindowNew)
                {
                    MaskWindowNew screenShotWindow = window as MaskWindowNew;
                    if (screenShotWindow != null)
                    {
                        // Each overlay kind runs its own scale, step 2 and step 3 methods, then
                        // refreshes the PDF corner points it holds.
                        GetScaledPoint(window);
                        ScaleSpotlight(screenShotWindow, null);
                        MoveScaleWindowCenterStep2(screenShotWindow);
                        MoveScaleWindowCenterStep3(screenShotWindow);

                        if (screenShotWindow != null)
                        {
                            this.GetPDFLimitPoints(ref screenShotWindow.PDFLeftScreenCornerPoint, ref screenShotWindow.PDFRightScreenCornerPoint);
                        }
                    }
                }

                if (window is MaskProWindowNew)
                {
                    MaskProWindowNew screenShotWindow = window as MaskProWindowNew;
                    if (screenShotWindow != null)
                    {
                        GetScaledPoint(window);
                        ScaleDynamicClips(screenShotWindow, null);
                        MoveRectCenterStep2(screenShotWindow);
                        MoveRectCenterStep3(screenShotWindow);

                        if (screenShotWindow != null)
                        {
                            this.GetPDFLimitPoints(ref screenShotWindow.PDFLeftScreenCornerPoint, ref screenShotWindow.PDFRightScreenCornerPoint);
                        }
                    }
                }

                if (window is LongShootWindow)
                {
                    LongShootWindow screenShotWindow = window as LongShootWindow;
                    if (screenShotWindow != null)
                    {
                        GetScaledPoint(window);
                        ScaleLongShootScreen(screenShotWindow, null);
                        LongShootScreenMoveCenterStep2(screenShotWindow);
                        LongShootScreenMoveCenterStep3(screenShotWindow);
                        if (screenShotWindow != null)
                        {
                            this.GetPDFLimitPoints(ref screenShotWindow.PDFLeftScreenCornerPoint, ref screenShotWindow.PDFRightScreenCornerPoint);


                        }
                    }
                }

            }
        }

        private void ReOpenMaskPro(object sender, EventArgs e)
        {
            // DynamicClips is queued at Send priority, the highest, so it runs ahead of other
            // pending dispatcher work.
            Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
            {
                DynamicClips();
            }));
        }

        /// <summary>
        /// ResizeToChildren
        /// </summary>
        /// <param name="proWindow"></param>
        /// <param name="isShowModel"></param>
        private void ResizeChildren(MaskProWindowNew proWindow, bool isShowModel)
        {
            if (proWindow == null)
            {
                return;
            }

            proWindow.mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                int ScreenToPageConvertor0_X_Old2 = 0;
                int ScreenToPageConvertor0_Y_Old2 = 0;

                var tempMatrix = VisualHelper.GetTransformToDevice(this);
                System.Drawing.Point ScreenToPageConvertor0_Old1 = new System.Drawing.Point();

                #region ResizeToChildren


                foreach (InkCanvasChildItem i in proWindow.UserPaintObjects)
                {
                    // Null and removed shapes are skipped.
                    if (i == null || i.IsRemoved == true)
                    {
                        continue;
                    }

                    if (!i.IsPagePointHasValue)
                    {
                        // A shape without page coordinates is only reported to the console; it is
                        // still converted with whatever values it holds.
                        Console.WriteLine("没有页面坐标");
                    }

                    ScreenToPageConvertor0_X_Old2 = 0;
                    ScreenToPageConvertor0_Y_Old2 = 0;

                    if (i.UserOperate == UserDrawOpreateType.DrawPolygon || i.OriUserOperate == UserDrawOpreateType.DrawPolygon)
                    {


                        foreach (var item in i.PagePoint)
                        {
                            ScreenToPageConvertor0_X_Old2 = 0;
                            ScreenToPageConvertor0_Y_Old2 = 0;

                            // pdfOffsetXValue and pdfOffsetYValue are added to the page
                            // coordinates before each conversion.
                            ucReader.ConvertPageCoordToClientCoord(item.CurrentPageIndex, new System.Drawing.Point((int)item.PagePointX + pdfOffsetXValue, (int)item.PagePointY + pdfOffsetYValue),
                     ref ScreenToPageConvertor0_X_Old2, ref ScreenToPageConvertor0_Y_Old2);
                            ScreenToPageConvertor0_Old1 = ucReader.PointToScreenEx(new System.Drawing.Point(ScreenToPageConvertor0_X_Old2, ScreenToPageConvertor0_Y_Old2));

                            // Each vertex's screen position is written back onto the vertex so
                            // that the bounding box below can be computed from it.
                            item.PointX = ScreenToPageConvertor0_Old1.X;
                            item.PointY = ScreenToPageConvertor0_Old1.Y;

                        }


                        var path = i.Content as System.Windows.Shapes.Path;

                        double unknowDouble = 0;

                        // The polygon's bounding box comes from the minimum and maximum vertex
                        // coordinates, converted from screen to canvas coordinates.
                        i.Start = proWindow.mainCanvas.PointFromScreen(new Point(
                            i.PagePoint.Min(p => p.PointX), i.PagePoint.Min(p => p.PointY)));

                        i.End = proWindow.mainCanvas.PointFromScreen(new Point(
                            i.PagePoint.Max(p => p.PointX), i.PagePoint.Max(p => p.PointY)));

                        var ToWidth = i.Start.X;
                        var ToHeight = i.Start.Y;

                        var height = i.End.Y;

                        unknowDouble = i.End.X;



                        path.Name = i.Name;
                        // Shapes are fully opaque in show mode and 0.7 otherwise.
                        path.Opacity = isShowModel ? 1 : 0.7;
                        path.Fill = i.Brush;
                        path.StrokeThickness = i.LineWidth;
                        path.Stroke = i.Brush;

                        // For example, canvas vertices (100,50), (160,50) and (130,90) give Start
                        // (100,50), End (160,90) and a 60 x 40 item.
                        i.Width = Math.Abs(unknowDouble - ToWidth);
                        i.Height = Math.Abs(height - ToHeight);


                        i.SetValue(InkCanvas.TopProperty, i.Start.Y);
                        i.SetValue(InkCanvas.LeftProperty, i.Start.X);

                        var points = new List<Point>();
                        Point tp;
                        // Vertices are made relative to the box's top-left so that the path draws
                        // inside the item; the example above gives (0,0), (60,0) and (30,40).
                        foreach (var item in i.PagePoint)
                        {
                            tp = proWindow.mainCanvas.PointFromScreen(new Point(item.PointX, item.PointY));
                            points.Add(new Point(tp.X - ToWidth, tp.Y - ToHeight));
                        }

                        var geometry = proWindow.mainCanvas.GetPathFromPoints(points);

                        path.Data = geometry;
                        i.Content = path;
                        // Keeps the serialised path string in step with the new geometry.
                        i.PathGeometryData = proWindow.mainCanvas.GetPathString(path.Data as PathGeometry);
                    }
                    else
                    {
                        // If the first conversion returns false, it is tried once more with the
                        // same arguments, and the result is used either way.
                        if (!ucReader.ConvertPageCoordToClientCoord(i.CurrentPageIndex, new System.Drawing.Point((int)i.PageLeftPointX + pdfOffsetXValue, (int)i.PageLeftPointY + pdfOffsetYValue),
 ref ScreenToPageConvertor0_X_Old2, ref ScreenToPageConvertor0_Y_Old2))
                        {
                            ucReader.ConvertPageCoordToClientCoord(i.CurrentPageIndex, new System.Drawing.Point((int)i.PageLeftPointX + pdfOffsetXValue, (int)i.PageLeftPointY + pdfOffsetYValue),
 ref ScreenToPageConvertor0_X_Old2, ref ScreenToPageConvertor0_Y_Old2);
                        }
                        ScreenToPageConvertor0_Old1 = ucReader.PointToScreenEx(new System.Drawing.Point(ScreenToPageConvertor0_X_Old2, ScreenToPageConvertor0_Y_Old2));

                        i.Start = new Point(ScreenToPageConvertor0_Old1.X, ScreenToPageConvertor0_Old1.Y);
                        ScreenToPageConvertor0_X_Old2 = 0;
                        ScreenToPageConvertor0_Y_Old2 = 0;
                        ucReader.ConvertPageCoordToClientCoord(i.RightPageIndex, new System.Drawing.Point((int)i.PageRightPointX + pdfOffsetXValue, (int)i.PageRightPointY + pdfOffsetYValue),
               ref ScreenToPageConvertor0_X_Old2, ref ScreenToPageConvertor0_Y_Old2);
                        ScreenToPageConvertor0_Old1 = ucReader.PointToScreenEx(new System.Drawing.Point(ScreenToPageConvertor0_X_Old2, ScreenToPageConvertor0_Y_Old2));


                        i.End = new Point(ScreenToPageConvertor0_Old1.X, ScreenToPageConvertor0_Old1.Y);

                        // Both corners are moved from screen to canvas coordinates before the size
                        // and position are taken; Abs keeps the size positive whatever the corner
                        // order.
                        i.Start = proWindow.mainCanvas.PointFromScreen(i.Start);
                        i.End = proWindow.mainCanvas.PointFromScreen(i.End);

                        var fWidth = Math.Abs(i.End.X - i.Start.X);
                        var fHeight = Math.Abs(i.End.Y - i.Start.Y);



                        i.Height = fHeight;
                        i.Width = fWidth;

                        i.SetValue(InkCanvas.TopProperty, i.Start.Y);
                        i.SetValue(InkCanvas.LeftProperty, i.Start.X);
                    }



                }

                #endregion

                // Swaps the reader background while the overlay is shown; MaskProWindow_Closed
                // puts the default back.
                mTextbookCore.baseGrid.Background = TempReaderCoreBG;

                proWindow.CallLastStep();
            }), DispatcherPriority.Render);
        }
        #endregion
        #region Legacy方法
        /// <summary>
        /// 隐藏工具栏按钮
        /// </summary>
        private void HideToolbarBtn(MaskViewModel vm)
        {
            // Collapses eight parts of the mask toolbar through its view model.
            vm.ScaleVisibility = System.Windows.Visibility.Collapsed;
            vm.RubberVisibility = System.Windows.Visibility.Collapsed;
            vm.TextBoxVisibility = System.Windows.Visibility.Collapsed;
            vm.ShapeVisibility = System.Windows.Visibility.Collapsed;
            vm.RevertVisibility = System.Windows.Visibility.Collapsed;
            vm.TextbookControlVisibility = System.Windows.Visibility.Collapsed;
            vm.SaveAsToVisibility = System.Windows.Visibility.Collapsed;
            vm.ToolbarOperateVisibility = System.Windows.Visibility.Collapsed;
        }

        #region 来自BaseBookReader2的方法
        /// <summary>
        /// 获取文件大小字符串结果，包含单位
        /// </summary>
        /// <param name="totalSize"></param>
        /// <returns></returns>
        private string GetFileSizeString(long totalSize)
        {
            // Below 1 MB the size is shown in K, above 1 GB in G rounded to two places, and
            // otherwise in whole M.
            string temp_totalSize = string.Empty;
            //小于1M 显示K
            if (totalSize < 1048576)
            {
                //小于1K 显示 0.1K
                if (totalSize < 1024)
                {
                    // Bytes below 1K show a single tenth digit: 500 gives "0.5K", while 50 and 150
                    // both give "0.1K".
                    var ddd = totalSize / 100;
                    temp_totalSize = "0." + (ddd > 1 ? ddd : 1) + "K";
                }
                else
                {
                    // Integer division truncates, so 1536 bytes show as "1K", and 3.5 MB below
                    // shows as "3M".
                    temp_totalSize = (totalSize / 1024).ToString() + "K";
                }

            }
            else if (totalSize > 1073741824)//大于1G 显示G
            {
                // For example, 1610612736 bytes give "1.5G". Exactly 1 GB is not greater than the
                // limit, so it falls through to "1024M".
                temp_totalSize = Math.Round(totalSize / (1073741824.0), 2, MidpointRounding.AwayFromZero).ToString() + "G";


            }
            else
            {
                //显示M
                temp_totalSize = (totalSize / 1048576).ToString() + "M";
            }
            return temp_totalSize;
        }
        /// <summary>
        /// 读取动态剪辑数据文件
        /// </summary>
        /// <param name="imageFilePath"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        internal FillRectDataRoot GetFillRectData(string imageFilePath, string resId)
        {
            // An empty path returns null without touching the disk.
            if (string.IsNullOrEmpty(imageFilePath))
                return null;
            try
            {
                // The stored path is relative to the AES data directory.
                string filePath = Path.Combine(LantevanPathHelper.GetDataAesEncDir(), imageFilePath);
                //如果给定的物理文件路径不存在，放弃读取
                if (!File.Exists(filePath))
                {
                    LogHelper.Instance.Error($"文件{filePath}不存在");
                    return null;
                }

                // While the token is invalid no data is read, and null is returned.
                if(BaseConstant.IsTokenInvalid)
                {
                    return null;
                }

                // The overload is called with the full path; any exception is logged and null
                // returned.
                return GetFillRectData(filePath);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(@"GetFillRectData 失败，详情：" + ex.ToString());
            }
            return null;
        }
        #endregion

        #endregion
        #endregion
    }
}
