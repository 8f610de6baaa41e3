/*
 * Handles touch input on the PDF reader in the textbook view. A touch-down records the start
 * point. A move either drags an anchor image annotation, moving it within a page or rebuilding it
 * on another visible page, or turns the page on a horizontal swipe when nothing is being dragged.
 * A touch-up saves the dragged anchor's final rectangle. Drag state is kept in the mAnnotDrag
 * fields and mAnnotContentDragInstance, and the move handler acts only when all three are set and
 * the pointer is on a page. Anchor tooltips are kept per page in mInnerAnnotTooltipList, and
 * SetHotInfo highlights hot areas under the pointer.
 */
using SELMELIO.LantevanUtility;
using IxlaNia;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Models;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using SELMELIO.Reader.View.UserControls;
using SELMELIO.Reader.Wrapper;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader
    {       
        /// <summary>
        /// Only records the screen position; the move handler measures later positions against it
        /// to detect a swipe.
        /// </summary>
        protected virtual void PdfSDK_OnReaderTouchDown(object sender, FoxitTouchEventArgs e)
        {
            try
            {
                mTouchStartPoint = e.ScreenPos;
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("PdfSDK_OnReaderTouchDown出错。" + ex.ToString());
            }
        }

        protected virtual void PdfSDK_OnReaderTouchMove(object sender, FoxitTouchEventArgs e)
        {
            try
            {
                // Detached for the whole move so that SetRect, DelAnnot and AddImageAnnot below do
                // not raise the reader's annotation handlers; the finally block reattaches them.
                this.ucReader.OnAnnotModified -= new OnAnnotModifiedHandler(PdfSDK_OnAnnotModified);
                this.ucReader.OnAnnotCreated -= new OnAnnotCreatedHandler(PdfSDK_OnAnnotCreated);
                this.ucReader.OnAnnotDeleted -= new OnAnnotDeletedHandler(PdfSDK_OnAnnotDeleted);
                // With no drag in progress, the method returns with IsHandled still false, so the
                // finally block may treat the move as a swipe.
                if (mAnnotDragInstance == null || mAnnotContentDragInstance == null || mAnnotDragSPage == -1)
                {
                    return;
                }
                if (e.PagePos == System.Drawing.PointF.Empty || e.PageIndex == -1)
                {
                    return;
                }
                // The line and the hot-area highlight follow the pointer even when the
                // visible-page check below rejects the placement.
                mTextbookOverlay.SetLinePos(e.ScreenPos.X, e.ScreenPos.Y);
                this.SetHotInfo(e.PageIndex, e.PagePos.X, e.PagePos.Y, e.ScreenPos.X, e.ScreenPos.Y);
                // From here on the event counts as handled, which also suppresses the swipe check
                // in finally, even if a later step returns early.
                e.IsHandled = true;

                // Range of pages on screen: only the left page, or the left page and the next one
                // in double-sheet mode; moves over any other page are ignored.
                int[] arrTemp = new int[2];
                arrTemp[0] = ucReader.CurLeftPage;
                if (this.ucReader.IsDoubleSheet())
                    arrTemp[1] = arrTemp[0] + 1;
                else
                    arrTemp[1] = arrTemp[0];

                if (e.PageIndex < arrTemp[0] || e.PageIndex > arrTemp[1])
                    return;

                float annotWidth = 20f;  // 锚点在PDF文档中的宽度。
                float annotHeight = 20f; // 锚点在PDF文档中的高度。

                // Placement is in PDF page units with y growing upward (bottom = top - height).
                // Content wider than the anchor puts left at the pointer X, pulled back so the
                // 20-unit anchor stays inside the page width; smaller content centres the anchor
                // on X. Example: page width 600, X 590, content width 50: 590+20 > 600, so left is
                // 580 and right is 600.
                float annotPosLeft = (mAnnotContentDragInstance.Width > annotWidth) ? (e.PagePos.X + annotWidth <= this.ucReader.SinglePageWidth ? e.PagePos.X : (this.ucReader.SinglePageWidth - annotWidth)) :
                    e.PagePos.X - annotWidth / 2;
                // Taller content puts top at Y (at least 20, so bottom is not below 0) and then
                // caps it at the page height. Smaller content centres on Y and raises top to 20 if
                // bottom would go below 0. Example: small content at Y 5 gives 15, which is raised
                // to 20, so bottom is 0.
                float annotPosTop = (mAnnotContentDragInstance.Height > annotHeight) ? (e.PagePos.Y - annotHeight >= 0 ? e.PagePos.Y : annotHeight) :
                    e.PagePos.Y + annotHeight / 2;
                if (mAnnotContentDragInstance.Height > annotHeight)
                    annotPosTop = annotPosTop > this.ucReader.SinglePageHeight ? this.ucReader.SinglePageHeight : annotPosTop;
                else
                    annotPosTop = annotPosTop - annotHeight < 0 ? annotHeight : annotPosTop;
                
                float annotPosRight = annotPosLeft + annotWidth;
                float annotPosBottom = annotPosTop - annotHeight;
                // A false result cancels this step and leaves the annotation where it was; on
                // success the returned rectangle replaces the computed one.
                Tuple<bool, PdfAnnotPoint> retTuple = GetAnnotPosition(annotPosLeft, annotPosTop, annotPosRight, annotPosBottom, e.PageIndex, mAnnotDragSPage);
                if (!retTuple.Item1)
                {
                    return;
                }
                annotPosLeft = retTuple.Item2.Left;
                annotPosTop = retTuple.Item2.Top;
                annotPosRight = retTuple.Item2.Right;
                annotPosBottom = retTuple.Item2.Bottom;

                if (mAnnotDragSPage == e.PageIndex)
                {
                    mAnnotDragInstance.SetRect(annotPosLeft, annotPosTop, annotPosRight, annotPosBottom);
                }
                else
                {
                    // Crossing to another visible page deletes the annotation from the old page
                    // and rebuilds it as a new image annotation, named with the serialized
                    // content, on the new page; the drag state then points at the new annotation
                    // and page.
                    ucReader.DelAnnot(mAnnotDragSPage, mAnnotDragInstance);
                    bool isContainsLocalDirect = true;
                    // Cloud resources pass false as the last argument of GetImagePath, which
                    // changes the image path it builds.
                    if (this.mTextBookReaderVM.IsCloudRes(mAnnotContentDragInstance.Id))
                    {
                        isContainsLocalDirect = false;
                    }
                    string src = LantevanPathHelper.GetImagePath(System.IO.Path.GetExtension(mAnnotContentDragInstance.FilePath), false, isContainsLocalDirect);
                    string strCallObjectName = mJsHelper.SerializeString(mAnnotContentDragInstance);
                    PDFAnnot annot = this.ucReader.AddImageAnnot(src, annotPosLeft, annotPosTop, annotPosRight,
                        annotPosBottom, strCallObjectName, e.PageIndex);
                    mAnnotDragInstance = annot;
                    // The index is taken as the last position in the new page's annotation list.
                    mAnnotDragIndex = ucReader.GetPageAnnots(e.PageIndex).GetAnnotsCount() - 1;
                    mAnnotDragSPage = e.PageIndex;
                }
            }
            catch (Exception ex)
            {
                // Any failure ends the drag by clearing all drag state, so later moves return at
                // the first check.
                mAnnotDragInstance = null;
                mAnnotDragSPage = -1;
                mAnnotDragIndex = -1;
                mAnnotContentDragInstance = null;
                SELMELIO.Logs.LogHelper.Instance.Error("PdfSDK_OnReaderTouchMove失败。" + ex.ToString());
            }
            finally
            {
                // Removing before adding keeps each handler attached once, however many times this
                // runs.
                this.ucReader.OnAnnotModified -= new OnAnnotModifiedHandler(PdfSDK_OnAnnotModified);
                this.ucReader.OnAnnotCreated -= new OnAnnotCreatedHandler(PdfSDK_OnAnnotCreated);
                this.ucReader.OnAnnotDeleted -= new OnAnnotDeletedHandler(PdfSDK_OnAnnotDeleted);
                this.ucReader.OnAnnotModified += new OnAnnotModifiedHandler(PdfSDK_OnAnnotModified);
                this.ucReader.OnAnnotCreated += new OnAnnotCreatedHandler(PdfSDK_OnAnnotCreated);
                this.ucReader.OnAnnotDeleted += new OnAnnotDeletedHandler(PdfSDK_OnAnnotDeleted);

                // Swipe page turn: this runs only when draw mode is off, the move was not used by
                // a drag, a start point exists and the hand tool is active. distanceX is the start
                // X minus the current X. Example: start 500, now 390 gives 110, which is over 80,
                // so the next page is shown and the start point is cleared; that allows one turn
                // per gesture until the next touch-down.
                if (mLessonControllerOverlay.IsDrawModelOpened == false && e.IsHandled == false && mTouchStartPoint != System.Drawing.PointF.Empty && ucReader.GetCurTool() == "Hand Tool")
                {
                    float distanceX = mTouchStartPoint.X - e.ScreenPos.X;
                    if (Math.Abs(distanceX) > 80)
                    {
                        mTouchStartPoint = System.Drawing.PointF.Empty;
                    }
                    if (distanceX > 80)
                    {
                        // Queued on the dispatcher so the page turn runs after this touch handler
                        // returns.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            TextbookOverlay_OnGotoNextPage(null, null);
                        }));
                    }
                    else if (distanceX < -80)
                    {
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            TextbookOverlay_OnGotoPrePage(null, null);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Ends a drag: hides the line and, if an anchor was being dragged, moves its tooltip entry
        /// to the final rectangle and page. It then saves the position against the page number
        /// mapped from the reader page index.
        /// </summary>
        protected virtual void PdfSDK_OnReaderTouchUp(object sender, FoxitTouchEventArgs e)
        {
            try
            {
                mTouchUpFlg = 1;
                this.ucReader.OnAnnotLButtonUp -= new OnAnnotLButtonUpHandler(PdfSDK_OnAnnotLButtonUp);
                mTextbookOverlay.HideLine();
                if (mAnnotDragInstance == null || mAnnotContentDragInstance == null)
                {
                    return;
                }
                e.IsHandled = true;

                // Without a page-number mapping for the drag page, nothing is saved, although the
                // event is already marked handled.
                if (this.DicIndexByPageNum == null || !this.DicIndexByPageNum.ContainsKey(mAnnotDragSPage))
                    return;
                int pageNum = this.DicIndexByPageNum[mAnnotDragSPage];
                float left = mAnnotDragInstance.GetRectLeft();
                float top = mAnnotDragInstance.GetRectTop();
                float bottom = mAnnotDragInstance.GetRectBottom();
                float right = mAnnotDragInstance.GetRectRight();

                // The tooltip is removed by id from whichever page held it and re-added with the
                // new rectangle and page index.
                var annotTooltipRemove = DeleteAnnotTooltip(mAnnotContentDragInstance.Id);
                if (annotTooltipRemove != null)
                {
                    annotTooltipRemove.Left = left;
                    annotTooltipRemove.Top = top;
                    annotTooltipRemove.Right = right;
                    annotTooltipRemove.Bottom = bottom;
                    annotTooltipRemove.PageIndex = mAnnotDragSPage;
                    AddAnnotTooltip(annotTooltipRemove);
                }
                mTextBookReaderVM.SaveUserResInfo(mAnnotContentDragInstance.Id, this.TextbookID, pageNum, left, top, right, bottom);

                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx200065",
                    Passive = mAnnotContentDragInstance?.Id,
                    FromPos = $"{mClassPath}.PdfSDK_OnReaderTouchUp",
                    Params = $"锚点内容:{mJsHelper.SerializeString(mAnnotContentDragInstance)}"
                });
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("PdfSDK_OnReaderTouchUp失败！" + ex.ToString());
            }
        }

        /// <summary>
        /// Hit-tests a page point against the hot areas of the page found through
        /// mDicIndexByPageNnum. On a hit it converts the area's top-left and bottom-right corners
        /// to client coordinates and draws the highlight, offset by offsetX and offsetY, on the
        /// resource-mark viewer when bResMarkWin is set, otherwise on the textbook overlay.
        /// isHotWaring remembers that a highlight is shown.
        /// </summary>
        private void SetHotInfo(int pageIndex, float pageX, float pageY, int screenX, int screenY, bool bResMarkWin = false)
        {
            if (!mDicIndexByPageNnum.ContainsKey(pageIndex))
                return;

            int index = mDicIndexByPageNnum[pageIndex];
            List<PdfAnnotPoint> listFltArea = null;
            if (!mDicPageHotPoint.TryGetValue(index, out listFltArea))
                return;

            foreach (PdfAnnotPoint posInfo in listFltArea)
            {
                // The area is widened by 10 units left, right and below and by 15 above, and
                // points past the single-page width never match. Example: Left 100 and Right 200
                // accept X from 90 to 210.
                if (pageX >= posInfo.Left - 10 && pageX <= posInfo.Right + 10 && pageY >= posInfo.Bottom - 10 && pageY <= posInfo.Top + 15 && pageX <= ucReader.SinglePageWidth)
                {
                    int resMarkx = 0;
                    int resMarky = 0;
                    int rightresMarkX = 0;
                    int rightresMarkY = 0;
                    ucReader.ConvertPageCoordToClientCoord(pageIndex, new System.Drawing.Point((int)posInfo.Left, (int)posInfo.Top), ref resMarkx, ref resMarky);

                    ucReader.ConvertPageCoordToClientCoord(pageIndex, new System.Drawing.Point((int)posInfo.Right, (int)posInfo.Bottom), ref rightresMarkX, ref rightresMarkY);

                    if (bResMarkWin)
                    {
                        mResMarkViewer?.SetHotWaringTextRect(screenX - offsetX + 4, screenY - offsetY + 3);
                        // Width and height are absolute corner differences, so the order of the
                        // corners in client space does not matter.
                        mResMarkViewer?.SetHotWaringRect(resMarkx - offsetX + 3, resMarky - offsetY + 10, Math.Abs(rightresMarkX - resMarkx), Math.Abs(resMarky - rightresMarkY));
                    }
                    else
                    {
                        mTextbookOverlay.SetHotWaringTextRect(screenX - offsetX + 4, screenY - offsetY + 3);
                        mTextbookOverlay.SetHotWaringRect(resMarkx - offsetX + 3, resMarky - offsetY + 10, Math.Abs(rightresMarkX - resMarkx), Math.Abs(resMarky - rightresMarkY));
                    }

                    isHotWaring = true;
                    break;
                }
                else if (isHotWaring)
                {
                    if (bResMarkWin)
                    {
                        mResMarkViewer?.HideWaringRect();
                    }
                    else
                    {
                        mTextbookOverlay.HideWaringRect();
                    }
                    isHotWaring = false;
                }
            }
        }

        /// <summary>
        /// Removes one tooltip from the given page and drops that page's entry once it is empty;
        /// returns the removed model, or null if the page or id is absent.
        /// </summary>
        protected AnnotTooltipModel DeleteAnnotTooltip(int pageIndex, string annotId)
        {
            ConcurrentDictionary<string, AnnotTooltipModel> record;
            if (!mInnerAnnotTooltipList.TryGetValue(pageIndex, out record))
                return null;

            AnnotTooltipModel tooltipModel;
            record.TryRemove(annotId, out tooltipModel);
            if (record.Count == 0)
                mInnerAnnotTooltipList.TryRemove(pageIndex, out record);

            return tooltipModel;
        }

        /// <summary>
        /// Searches every page for the id and removes it from the first dictionary that holds it.
        /// If that dictionary is then empty, the page entry keyed by the tooltip's own PageIndex is
        /// removed. Returns null when no page has the id.
        /// </summary>
        private AnnotTooltipModel DeleteAnnotTooltip(string annotId)
        {
            AnnotTooltipModel tooltipModel = null;
            ConcurrentDictionary<string, AnnotTooltipModel> record = null;
            foreach (var item in this.mInnerAnnotTooltipList.Values)
            {
                if (!item.ContainsKey(annotId))
                    continue;

                if (item.TryRemove(annotId, out tooltipModel))
                {
                    record = item;
                    break;
                }
            }

            if (tooltipModel != null && record?.Count == 0)
                mInnerAnnotTooltipList.TryRemove(tooltipModel.PageIndex, out record);

            return tooltipModel;
        }

        /// <summary>
        /// Read-only lookup that gives null for an empty id, an unknown page or an unknown id.
        /// </summary>
        private AnnotTooltipModel GetAnnotTooltipById(int pageIndex, string annotId)
        {
            if (string.IsNullOrEmpty(annotId))
                return null;

            ConcurrentDictionary<string, AnnotTooltipModel> record;
            if (!mInnerAnnotTooltipList.TryGetValue(pageIndex, out record))
                return null;

            AnnotTooltipModel tooltipModel;
            if (!record.TryGetValue(annotId, out tooltipModel))
                return null;

            return tooltipModel;
        }
    }
}
