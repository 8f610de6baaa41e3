/*
 * Handles mouse, touch, keyboard and annotation events from the embedded reader control ucReader
 * for the textbook window, and opens the resources that anchors point to. A per-page registry of
 * anchor tooltips is hit-tested on mouse move. A press point and drag flag are shared across down,
 * move and up events, so a plain click opens the pressed resource while a movement of at least 4
 * pixels on both axes starts a drag instead. When an anchor is moved with the image tool, it is
 * clamped to a 20×20 box inside the page, written back and saved. InitPdfSDKEvent must run first,
 * and handlers detach and reattach each other around their work.
 */
using AxIxlaNia;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Reader.View.UserControls;
using SELMELIO.Reader.Wrapper;
using SELMELIO.Utilities;
using System.Windows.Media;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.models;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.ViewModel;
using Point = System.Drawing.Point;
using SELMELIO.CalveNix;
using System.Windows.Shapes;
using System.Web;

namespace lantevan.sdk.reader.View.Textbook
{
    #region   Internal methods 

    /// <summary>
    /// 课本基础窗体。
    /// 为<see cref="TextbookReaderShelf"/>和<see cref="TextbookReader"/>提供公共处理。
    /// </summary>
    public partial class BaseBookReader : Window
    {
        #region 内部变量
        #region 资源文件（锚点）预警提示

        internal GetThumbRect GetThumbRectCallBack { get; set; }
        #endregion
        /// <summary>
        /// Gates arrow-key paging in UcReader_OnReaderKeyUp; it defaults to true, so the keys turn
        /// pages unless a caller switches this off.
        /// </summary>
        internal bool EnableQuickPaging { get; set; } = true;
        #endregion

        #region 锚点提示

        /// <summary>
        /// 显示锚点提示
        /// </summary>
        /// <param name="tooltip">提示内容</param>
        private void ShowAnnotTooltip(string tooltip)
        {
            // The text is updated even when the popup is already open, so moving from one anchor
            // to another swaps the title without closing and reopening the popup.
            mTextbookOverlay.annotTooltipText.Text = tooltip;
            if (!mTextbookOverlay.annotTooltipPop.IsOpen)
            {
                mTextbookOverlay.annotTooltipPop.IsOpen = true;
            }
        }

        /// <summary>
        /// 隐藏锚点提示
        /// </summary>
        private void HideAnnotTooltip()
        {
            // Closing only when open keeps repeated calls from every mouse move from touching
            // IsOpen needlessly.
            if (mTextbookOverlay.annotTooltipPop.IsOpen)
            {
                mTextbookOverlay.annotTooltipPop.IsOpen = false;
            }
        }

        /// <summary>
        /// 清空锚点提示列表
        /// </summary>
        private void ClearAnnotTooltipList()
        {
            // Drops the tooltips of every page at once, not just the current one.
            mInnerAnnotTooltipList.Clear();
        }

        /// <summary>
        /// 根据页面坐标获取锚点提示
        /// </summary>
        /// <param name="pageIndex">页面索引</param>
        /// <param name="pos">页面坐标</param>
        /// <returns></returns>
        private AnnotTooltipModel GetAnnotTooltipByPos(int pageIndex, PointF pos)
        {
            // PointF.Empty is (0,0), so a pointer exactly at the page origin counts as no position
            // and yields null, as does a negative page index.
            if (pageIndex < 0 || pos == PointF.Empty)
            {
                return null;
            }
            // A page with nothing registered returns null without scanning.
            if (!mInnerAnnotTooltipList.TryGetValue(pageIndex, out var pageTooltips))
            {
                return null;
            }
            // The hit test uses strict inequalities and needs Top greater than Bottom, so a point
            // exactly on an edge misses. When anchors overlap, the highest SortIndex wins: if
            // anchors with SortIndex 1 and 3 both contain the point, the one with 3 is returned.
            return pageTooltips.Values
                .Where(item => pos.X > item.Left && pos.X < item.Right && pos.Y > item.Bottom && pos.Y < item.Top)
                .OrderByDescending(item => item.SortIndex)
                .FirstOrDefault();
        }

        /// <summary>
        /// 添加锚点提示
        /// </summary>
        /// <param name="annot">锚点提示</param>
        private void AddAnnotTooltip(AnnotTooltipModel annot)
        {
            // Null input is ignored, so callers can pass a lookup result unchecked.
            if (annot == null)
            {
                return;
            }
            // The registry is keyed by page index, then by annotation Id. A new page gets a fresh
            // inner dictionary seeded with this entry; an existing page has the entry inserted or
            // replaced by Id, so adding the same Id twice overwrites rather than duplicates.
            // Because the page key is read from annot.PageIndex, a caller moving an anchor must
            // set PageIndex before calling this.
            mInnerAnnotTooltipList.AddOrUpdate(annot.PageIndex,
                key => new ConcurrentDictionary<string, AnnotTooltipModel> { [annot.Id] = annot },
                (key, value) =>
                {
                    value[annot.Id] = annot;
                    return value;
                });
        }

        #endregion

        #region  内部事件

        /// <summary>
        /// 根据qcs配置初始化SDK事件。
        /// </summary>
        protected virtual void InitPdfSDKEvent()
        {
            #region 防止事件重复绑定
            // Every handler is removed before it is added, so calling this method more than once
            // leaves each handler subscribed a single time instead of stacking duplicates.
            ucReader.OnAnnotLButtonDown -= PdfSDK_OnAnnotLButtonDown;
            ucReader.OnAnnotLButtonUp -= PdfSDK_OnAnnotLButtonUp;
            ucReader.OnAnnotModified -= PdfSDK_OnAnnotModified;
            ucReader.OnAnnotCreated -= PdfSDK_OnAnnotCreated;
            ucReader.OnAnnotDeleted -= PdfSDK_OnAnnotDeleted;
            // First group: button-up, modified, created and deleted. OnAnnotCreated is removed
            // again below and re-added once.
            ucReader.OnAnnotLButtonUp += new OnAnnotLButtonUpHandler(PdfSDK_OnAnnotLButtonUp);
            ucReader.OnAnnotModified += new OnAnnotModifiedHandler(PdfSDK_OnAnnotModified);
            ucReader.OnAnnotCreated += new OnAnnotCreatedHandler(PdfSDK_OnAnnotCreated);
            ucReader.OnAnnotDeleted += new OnAnnotDeletedHandler(PdfSDK_OnAnnotDeleted);

            ucReader.OnClick -= UcReader_OnClick;
            ucReader.OnAnnotLButtonDbClick -= PdfSDK_OnAnnotLButtonDbClick;
            ucReader.OnAnnotLButtonDown -= PdfSDK_OnAnnotLButtonDown;
            ucReader.OnReaderMouseMove -= PdfSDK_OnReaderMouseMove;
            ucReader.OnReaderMouseDown -= PdfSDK_OnReaderMouseDown;
            ucReader.OnReaderMouseUp -= UcReader_OnReaderMouseUp;
            ucReader.OnAnnotCreated -= PdfSDK_OnAnnotCreated;
            ucReader.OnZoomChanged -= PdfSDK_OnZoomChanged;
            ucReader.OnTextHyperLink -= PdfSDK_OnTextHyperLink;
            ucReader.OnErrorOccured -= PdfSDK_OnErrorOccured;
            ucReader.OnReaderDraw -= PdfSDK_OnReaderDraw;
            ucReader.OnFormFieldClick -= UcReader_OnFormFieldClick;

            ucReader.OnReaderTouchDown -= PdfSDK_OnReaderTouchDown;
            ucReader.OnReaderTouchUp -= PdfSDK_OnReaderTouchUp;
            ucReader.OnReaderTouchMove -= PdfSDK_OnReaderTouchMove;

            ucReader.OnReaderKeyUp -= UcReader_OnReaderKeyUp;
            ucReader.OnReaderKeyDown -= UcReader_OnReaderKeyDown;
            #endregion
            // Second group: mouse down, move and up drive the drag and open logic below, and
            // key-up drives quick paging.
            ucReader.OnClick += new OnClickHandler(UcReader_OnClick);
            ucReader.OnAnnotLButtonDbClick += new OnAnnotLButtonDbClickHandler(PdfSDK_OnAnnotLButtonDbClick);
            ucReader.OnAnnotLButtonDown += new OnAnnotLButtonDownHandler(PdfSDK_OnAnnotLButtonDown);
            ucReader.OnReaderMouseMove += PdfSDK_OnReaderMouseMove;
            ucReader.OnReaderMouseDown += PdfSDK_OnReaderMouseDown;
            ucReader.OnReaderMouseUp += new SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs>(UcReader_OnReaderMouseUp);
            ucReader.OnAnnotCreated += new OnAnnotCreatedHandler(PdfSDK_OnAnnotCreated);
            ucReader.OnZoomChanged += new System.EventHandler<System.EventArgs>(PdfSDK_OnZoomChanged);
            ucReader.OnTextHyperLink += new OnTextHyperLinkHandler(PdfSDK_OnTextHyperLink);
            ucReader.OnErrorOccured += new OnErrorOccuredHandler(PdfSDK_OnErrorOccured);
            ucReader.OnReaderDraw += new SELMELIO.Utilities.EventHandler<FoxitDrawEventArgs>(PdfSDK_OnReaderDraw);
            ucReader.OnFormFieldClick += new OnFormFieldClickHandler(UcReader_OnFormFieldClick);


            ucReader.OnReaderTouchDown += new SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs>(PdfSDK_OnReaderTouchDown);
            ucReader.OnReaderTouchUp += new SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs>(PdfSDK_OnReaderTouchUp);
            ucReader.OnReaderTouchMove += new SELMELIO.Utilities.EventHandler<FoxitTouchEventArgs>(PdfSDK_OnReaderTouchMove);

            ucReader.OnReaderKeyUp += new SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs>(UcReader_OnReaderKeyUp);
            ucReader.OnReaderKeyDown += new SELMELIO.Utilities.EventHandler<FoxitKeyboardEventArgs>(UcReader_OnReaderKeyDown);
        }

        private void UcReader_OnReaderKeyDown(object sender, FoxitKeyboardEventArgs e)
        {
            
        }

        #region pdfSDK事件

        /// <summary>
        /// 锚点鼠标松开事件。
        /// 用于处理锚点资源的开启逻辑。
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="_DFoxitPDFSDKEvents_OnAnnotLButtonUpEvent"/> instance containing the event data.</param>
        protected virtual void PdfSDK_OnAnnotLButtonUp(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotLButtonUpEvent e)
        {
            try
            {
                // Release clears the left-button flag and the drag guide line, and zeroes the
                // offsets that the mouse-move handler subtracts when placing that line.
                IsLeftMouseDown = false;
                //拖动资源过程中 [async加载资源，无需等待]
                mTextbookOverlay.HideLine();
                offsetX = 0;
                offsetY = 0;
                OnAction(() =>
                {
                    // OnAnnotModified is detached while the release is handled so the move-commit
                    // logic cannot run in the middle of it; the finally block re-adds it.
                    this.ucReader.OnAnnotModified -= this.PdfSDK_OnAnnotModified;
                    IxlaNia.PDFAnnot a = e.annot;
                    // Nothing happens when resources are switched off, when there is no
                    // annotation, or when it is hidden.
                    if (!CommonParamter.Instance.ResSwitch || a == null || a.Hidden) return;
                    string subType = e.annot.GetSubType();
                    // The annotation Contents hold JSON for AnnotContentModel; when it yields
                    // null, there is nothing to open.
                    var annotContent = mJsHelper.JsonsDeserialize<AnnotContentModel>(e.annot.GetContents());
                    if (annotContent == null) return;
                    // While the hot-warning rectangle is showing, this release only dismisses it
                    // and consumes the click.
                    if (isHotWaring)
                    {
                        mTextbookOverlay.HideWaringRect();
                        isHotWaring = false;
                        return;
                    }
                    string curToolName = this.ucReader.GetCurTool();
                    // Only an image annotation released under the image tool is handled. The tool
                    // goes back to the hand tool, and the resource opens only if its Id matches
                    // the one recorded at button-down. That Id is cleared first, so a second
                    // release cannot open it again.
                    if (CommonParamter.Instance.ResSwitch && curToolName == "Image Tool" && subType == "Image")
                    {
                        this.ucReader.SetHandTool();
                        if (mOnAnnotLBtnDownDragResId == annotContent.Id)
                        {
                            mOnAnnotLBtnDownDragResId = string.Empty;
                            OpenAnnotRes(annotContent, "");
                        }
                    }
                });
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error($"锚点鼠标松开事件失败[MSDK_OnAnnotLButtonUp]！{ex}");
            }
            finally
            {
                //设置当前使用的工具
                if (ucReader.GetCurTool() == "Image Tool")
                {
                    ucReader.SetHandTool();
                }
                this.ucReader.OnAnnotModified += new OnAnnotModifiedHandler(PdfSDK_OnAnnotModified);
            }
        }



        /// <summary>
        /// 锚点删除事件。
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="_DFoxitPDFSDKEvents_OnAnnotDeletedEvent"/> instance containing the event data.</param>
        protected virtual void PdfSDK_OnAnnotDeleted(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotDeletedEvent e)
        {
            return;
        }

        /// <summary>
        /// 锚点修改事件。
        /// 用于处理锚点移动后的坐标存储。
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="_DFoxitPDFSDKEvents_OnAnnotModifiedEvent"/> instance containing the event data.</param>
        protected virtual void PdfSDK_OnAnnotModified(object sender, _DFoxitPDFSDKEvents_OnAnnotModifiedEvent e)
        {
            // Same reset as on release. The tool name is read before the try block so the catch
            // block can use it.
            mTextbookOverlay.HideLine();
            offsetX = 0;
            offsetY = 0;
            string curToolName = this.ucReader.GetCurTool();
            IxlaNia.PDFPageAnnots pdfPageAnnots = null;
            IxlaNia.PDFAnnot an = null;
            try
            {
                // Button-up is detached while the move is committed so its open logic does not
                // fire on the same gesture; the finally block reattaches it.
                this.ucReader.OnAnnotLButtonUp -= PdfSDK_OnAnnotLButtonUp;
                //取消批注面板选中
                this.ucReader.SetPDFFocus();
                pdfPageAnnots = this.ucReader.GetPageAnnots(e.pageIndex);
                // The annotation object obtained here must be released with ReleaseLTAnnot; an
                // mirrors a so the finally block can do that.
                IxlaNia.PDFAnnot a = pdfPageAnnots.GetLTAnnot(e.annotIndex);
                an = a;
                if (a == null)
                {
                    return;
                }
                // Only moves made with the image tool are normalised and saved; other
                // modifications fall straight through to the finally block.
                if (curToolName == "Image Tool")
                {

                    string contents = a.GetContents();
                    var annotContent = mJsHelper.JsonsDeserialize<AnnotContentModel>(contents);
                    // The anchor is normalised to a 20×20 box in page units.
                    int width = 20, height = 20;
                    RectangleF rect = ucReader.GetPageRectangle(e.pageIndex);
                    float left = float.MinValue, top = float.MinValue,
                        right = float.MinValue, bottom = float.MinValue;
                    // A nonzero return from GetRect ends the handler; the finally block still
                    // restores the tool and handlers.
                    if (a.GetRect(ref left, ref top, ref right, ref bottom) != 0)
                    {
                        return;
                    }

                    // Horizontal clamp. If left is before the page, the box snaps to the page's
                    // left edge; if right passes the right edge, it snaps there; otherwise left is
                    // kept and right is recomputed. Example: rect.X=0, Width=600, left=590,
                    // right=620 gives right=600, left=580.
                    if (left < rect.X)
                    {
                        left = rect.X;
                        right = left + width;
                    }
                    else if (right > rect.X + rect.Width)
                    {
                        right = rect.X + rect.Width;
                        left = right - width;
                    }
                    else
                    {
                        right = left + width;
                    }

                    // Vertical clamp in coordinates where top is above bottom. Example: rect.Y=0,
                    // Height=800, top=810 gives top=800, bottom=780. Otherwise top is kept and
                    // bottom becomes top-20.
                    if (bottom < rect.Y)
                    {
                        bottom = rect.Y;
                        top = bottom + height;
                    }
                    else if (top > rect.Y + rect.Height)
                    {
                        top = rect.Y + rect.Height;
                        bottom = top - height;
                    }
                    else
                    {
                        bottom = top - height;
                    }

                    // When the first item of the returned tuple is true, its rectangle replaces
                    // the clamped one.
                    var ps = GetAnnotPosition(left, top, right, bottom, e.pageIndex, e.annotIndex);
                    if (ps.Item1)
                    {
                        left = ps.Item2.Left;
                        top = ps.Item2.Top;
                        right = ps.Item2.Right;
                        bottom = ps.Item2.Bottom;
                    }

                    // The rectangle is written to the PDF before the page-number check, so the
                    // anchor moves on screen even when no page mapping exists and nothing is
                    // saved.
                    a.SetRect(left, top, right, bottom);
                    if (DicIndexByPageNum == null || !DicIndexByPageNum.ContainsKey(e.pageIndex))
                    {
                        return;
                    }
                    // Maps the PDF page index to the page number used when saving user resource
                    // positions.
                    var curPageIndex = DicIndexByPageNum[e.pageIndex];
                    // If an entry is returned for this Id, it gets the new rectangle and page and
                    // is re-added, so tooltip hit-testing follows the moved anchor, including onto
                    // another page.
                    var annotIndex = DeleteAnnotTooltip(annotContent?.Id);
                    if (annotIndex != null)
                    {
                        annotIndex.Left = left;
                        annotIndex.Top = top;
                        annotIndex.Right = right;
                        annotIndex.Bottom = bottom;
                        annotIndex.PageIndex = e.pageIndex;
                        AddAnnotTooltip(annotIndex);
                    }
                    // The Id is read null-conditionally, so Contents that fail to parse still save
                    // with a null Id rather than throwing.
                    this.mTextBookReaderVM.SaveUserResInfo(annotContent?.Id, TextbookID, curPageIndex, left, top, right, bottom);
                    //取消对资源文件点击处理
                    this.ucReader.SetHandTool();
                    //埋点记录
                    SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                    {
                        ActionId = "jx200065",
                        Passive = annotContent?.Id,
                        FromPos = mClassPath + ".PdfSDK_OnAnnotModified",
                        Params = "锚点内容:" + contents
                    });
                    // Removing and then adding the mouse-up handler leaves it attached exactly
                    // once after a move.
                    ucReader.OnReaderMouseUp -= UcReader_OnReaderMouseUp;
                    ucReader.OnReaderMouseUp += new SELMELIO.Utilities.EventHandler<FoxitMouseEventArgs>(UcReader_OnReaderMouseUp);
                }
            }
            catch (System.Exception ex)
            {
                // On failure, the image tool is not left active.
                if (curToolName == "Image Tool")
                {
                    this.ucReader.SetHandTool();
                }
                LogHelper.Instance.Error($"修改注释事件失败[mSDK_OnAnnotModified]！{ex}");
            }
            finally
            {
                if (ucReader.GetCurTool() == "Image Tool")
                {
                    ucReader.SetHandTool();
                }
                this.ucReader.OnAnnotLButtonUp += new OnAnnotLButtonUpHandler(PdfSDK_OnAnnotLButtonUp);
                // Releases the annotation object only when both it and its page collection were
                // obtained.
                if (an != null && pdfPageAnnots != null)
                {
                    //释放内存
                    pdfPageAnnots.ReleaseLTAnnot(an);
                }
            }
        }

        #region PDF画布 鼠标/触摸/触控板手势 事件


        /* 资源可拖动，钢笔和橡皮擦工具可使用
         * 点击画布后，阻止资源拖动，允许continue批注
         * 鼠标up事件后，清除相应属性和坐标等操作
         * 触摸点击画布后，阻止资源拖动
         * 触摸move状态，不允许拖动
         * 触摸up后，清除相应属性和坐标等操作
         * 触摸移动速度不稳定
         */


        protected virtual void PdfSDK_OnReaderMouseDown(object sender, FoxitMouseEventArgs e)
        {
            try
            {
                // A press hides the audit window and tooltip, and records the screen point used as
                // the origin for the drag threshold in the mouse-move handler.
                mAuditResourcesWindow?.HideAuditWin();
                HideAnnotTooltip();
                //获取书页对应侧边栏编号
                mAnnotDragDownPoint = e.ScreenPos;
                // Converts the PDF page index into the sidebar page number before collection data
                // is refreshed.
                mSidebarPageNum = mTextbookHelper.GetPageNum(e.PageIndex);
                RefreshCollectionData();
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error($"鼠标在阅读内页按下处理失败[PdfSDK_OnReaderMouseDown]。{ex}");
            }
        }

        /// <summary>
        /// 鼠标移动状态下
        /// 当鼠标移动所在的位置为锚点位置，并且允许拖动的情况下，发送拖动资源消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void PdfSDK_OnReaderMouseMove(object sender, FoxitMouseEventArgs e)
        {
            try
            {
                // While EntryTouch is set, any movement marks isSelectText.
                if (EntryTouch)
                {
                    isSelectText = true;
                }
                //超过白色纸张区域
                if (e.PagePos.X < 0 || e.PagePos.Y < 0 || e.PagePos.Y > ucReader.SinglePageHeight || e.PagePos.X > ucReader.SinglePageWidth)
                {
                    return;
                }

                // With the image tool active (an anchor being dragged), the guide line follows the
                // pointer and SetHotInfo receives both page and screen coordinates; tooltip logic
                // is skipped.
                if (ucReader.GetCurTool() == "Image Tool")
                {
                    int x = 0, y = 0;
                    // Gets the client coordinates of page origin (0,0); only y is used below.
                    ucReader.ConvertPageCoordToClientCoord(e.PageIndex, new Point(0, 0), ref x, ref y);
                    //这里是ios设备的问题，如果没有移动，鼠标会一直处于mousemove状态。
                    if (((e.ScreenPos.Y - (y - 10 - 10)) >= 0))
                    {
                        // Moves whose screen Y is at least the origin's y minus 20 are marked
                        // handled and dropped. Example: with y=100, a screen Y of 80 or more is
                        // swallowed, and 79 proceeds.
                        e.IsHandled = true;
                        return;
                    }

                    // The +4/+3 shift offsets the line from the pointer; offsetX/offsetY are
                    // zeroed on every release.
                    mTextbookOverlay.SetLinePos(e.ScreenPos.X - offsetX + 4, e.ScreenPos.Y - offsetY + 3);
                    SetHotInfo(e.PageIndex, e.PagePos.X, e.PagePos.Y, e.ScreenPos.X, e.ScreenPos.Y);

                    return;
                }

                //进入拖动模式的判断
                if (!mAnnotIsInDrag)//未进入拖动模式
                {
                    // A drag starts only after a press with a selected resource (mDataInstance)
                    // and movement of at least 4 pixels on both axes. A move of 10 px right and 2
                    // px down does not qualify.
                    if (!mAnnotDragDownPoint.IsEmpty && mDataInstance != null)//非左键拖动模式按下鼠标时
                    {
                        if ((Math.Abs(e.ScreenPos.X - mAnnotDragDownPoint.X) >= 4) && (Math.Abs(e.ScreenPos.Y - mAnnotDragDownPoint.Y) >= 4))//移动的距离超出阈值
                        {
                            // Once set, the flag stays true for answer activities and for users
                            // outside the own-book, non-teaching case, so later moves only hide
                            // the tooltip and mouse-up returns without opening. In the own-book
                            // case, SetDragAnnotData runs and the state is reset immediately.
                            mAnnotIsInDrag = true;
                            if (mDataInstance.ResType == MM_RES_TYPE.ANSWER_ACTIVITY)
                                return;
                            if (CommonParamter.Instance.IsSeeMyBook && !CommonParamter.Instance.IsTeaching)
                            {
                                //开始资源拖动
                                SetDragAnnotData();
                                ReleaseDragOperation();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // In drag mode there is no tooltip hit-testing.
                    HideAnnotTooltip();
                    return;
                }

                //超过纸张范围
                float left = 0, right = ucReader.SinglePageWidth, bottom = ucReader.SinglePageHeight, top = 0;
                var cropBox = ucReader.GetPageBoxRectangle(e.PageIndex, "CropBox");
                if (cropBox != null)
                {
                    left = cropBox.Left;
                    right = cropBox.Right;
                    bottom = cropBox.Bottom;
                    top = cropBox.Top;
                }
                if (e.PagePos.X < left || e.PagePos.Y < top || e.PagePos.Y > bottom || e.PagePos.X > right)
                {
                    return;
                }

                //书页重渲染时，鼠标在书页上不会触发mouse move事件
                if (!CommonParamter.Instance.ResSwitch)
                {
                    return;
                }
                // Shows the title of the topmost anchor under the pointer, or hides the tooltip
                // when none is hit.
                var annot = GetAnnotTooltipByPos(e.PageIndex, e.PagePos);
                if (annot == null)
                {
                    HideAnnotTooltip();
                    return;
                }
                ShowAnnotTooltip(annot.Title);
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error($"鼠标在阅读内页移动处理失败[PdfSDK_OnReaderMouseMove]。{ex}");
            }
        }


        protected virtual void UcReader_OnReaderMouseUp(object sender, FoxitMouseEventArgs e)
        {
            try
            {
                // The modified handler is detached while the click is processed; the finally block
                // removes and re-adds it so exactly one subscription remains.
                this.ucReader.OnAnnotModified -= this.PdfSDK_OnAnnotModified;
                string tool = ucReader.GetCurTool();
                IsLeftMouseDown = false;
                //拖动资源过程中
                mTextbookOverlay.HideLine();
                offsetX = 0;
                offsetY = 0;
                // A drag does not open anything; the finally block still clears the drag state.
                if (mAnnotIsInDrag)
                {
                    //处理拖动锚点直接返回
                    return;
                }
                // Without a resource selected at press time, the release does nothing.
                if (mDataInstance == null)
                {
                    return;
                }

                // The rest of the method works on this local, because ReleaseDragOperation in the
                // finally block sets mDataInstance to null.
                var annotContent = mDataInstance.Clone();
                if (isHotWaring)
                {
                    mTextbookOverlay.HideWaringRect();
                    isHotWaring = false;
                    return;
                }
                //解决鼠标点击资源触发MouseUp资源重复打开 约定当鼠标点击打开资源后释放数据源
                if (annotContent.ResType == MM_RES_TYPE.ANSWER_ACTIVITY)
                {
                    PageAnswerAnnot(e, annotContent);
                }
                else if(annotContent.ResType == MM_RES_TYPE.HANDWRITING)
                {
                    InpuTopicHandwritingClick(annotContent);
                }
                else if (annotContent.ResType == MM_RES_TYPE.HANDWRITING_MF)
                {
                    InpuTopicHandwritingClick(annotContent);
                }
                else
                {
                    var resInfo = mResourcesDataAccess.GetResInfoByResId(annotContent.Id);
                    if (resInfo != null && string.Compare(resInfo.FileFormat, ".voice", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        e.IsHandled = true;
                        ShowSpeechEvaluatorMenu(resInfo);
                    }
                    else
                    {
                        // For OpenMode, the list and menu modes fall back to ShowResource when
                        // Menu is null or empty; 0 and any other value call ShowResource.
                        switch (annotContent.OpenMode)
                        {
                            case 0:
                                ShowResource(annotContent);
                                break;
                            //打开资源列表
                            case ResOpenMode.OpenMode_MoreResList:
                                //添加锚点容错
                                if (annotContent.Menu == null || annotContent.Menu.Count <= 0)
                                    ShowResource(annotContent);
                                else
                                    OpenMultiResources(annotContent.Menu);
                                break;
                            case ResOpenMode.OpenMode_ShowResMenu:
                                //添加锚点容错
                                if (annotContent.Menu == null || annotContent.Menu.Count <= 0)
                                    ShowResource(annotContent);
                                else
                                    ShowAnnotResMenu(annotContent);
                                break;
                            default:
                                ShowResource(annotContent);
                                break;
                        }
                    }
                }
                return;
            }
            catch (System.Exception ex)
            {
                LogHelper.Instance.Error($"处理锚点打开失败[UcReader_OnReaderMouseUp]。{ex}");
                return;
            }
            finally
            {
                this.ucReader.OnAnnotModified -= this.PdfSDK_OnAnnotModified;
                this.ucReader.OnAnnotModified += new OnAnnotModifiedHandler(PdfSDK_OnAnnotModified);
                if (ucReader.GetCurTool() == "Image Tool")
                {
                    ucReader.SetHandTool();
                }
                // Every mouse-up resets the press point, drag flag, selected resource and drag
                // image, including early returns and exceptions.
                ReleaseDragOperation();
            }
        }

        private void ReleaseDragOperation()
        {
            // An empty press point makes the mouse-move threshold check skip until the next press.
            mAnnotDragDownPoint = System.Drawing.Point.Empty;
            mAnnotIsInDrag = false;
            mDataInstance = null;
            mDragResId = string.Empty;
            mTextbookOverlay.HideImage();

            HideAnnotTooltip();
        }
        #endregion

        /// <summary>
        /// 快翻键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UcReader_OnReaderKeyUp(object sender, FoxitKeyboardEventArgs e)
        {
            // Right or Down goes to the next page, Left or Up to the previous page; other keys are
            // ignored. The overlay handlers receive null sender and arguments.
            if (EnableQuickPaging)
            {
                switch (e.KeyData)
                {
                    case Keys.Right:
                    case Keys.Down:
                        TextbookOverlay_OnGotoNextPage(null, null);
                        break;
                    case Keys.Left:
                    case Keys.Up:
                        TextbookOverlay_OnGotoPrePage(null, null);
                        break;
                }
            }
        }

        #endregion
        #endregion

        #region 资源展示
        /// <summary>
        /// 展示资源对应文件媒体类型
        /// </summary>
        /// <param name="annotContent"></param>
        public void ShowResource(AnnotContentModel annotContent)
        {
            try
            {
                // The play manager is created lazily for ucReader. EndMonitor runs before the null
                // check, so even a null argument stops any earlier monitoring.
                if (mEmbededPlayManager == null)
                    mEmbededPlayManager = new EmbededPlayManager(ucReader);
                mEmbededPlayManager.EndMonitor();

                if (annotContent == null)
                    return;

                // Tab and unknown show types open through OpenAnnotRes with an empty second
                // argument. ResWindow and EmbededPlay use OpenNQRes, and EmbededPlay also starts
                // monitoring for extensions in lstFormateMV or .html.
                switch (annotContent.ShowType)
                {
                    case MediaEnums.EShowType.Tab:
                        OpenAnnotRes(annotContent, "");
                        break;
                    case MediaEnums.EShowType.ResWindow:
                        OpenNQRes(annotContent);
                        break;
                    case MediaEnums.EShowType.EmbededPlay:
                        OpenNQRes(annotContent);
                        // The extension is lowercased, so ".MP4" and ".mp4" match alike. A path
                        // without an extension gives an empty string, and a null path gives null.
                        string extension = System.IO.Path.GetExtension(annotContent.FilePath)?.ToLowerInvariant();
                        if (FileFormat.lstFormateMV.Contains(extension) || extension == ".html")
                        {
                            mEmbededPlayManager.StartMonitor(annotContent);
                        }
                        break;
                    default:
                        OpenAnnotRes(annotContent,"");
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("打开资源失败：[{0}]", ex));
            }
        }

        private async void OpenMultiResources(List<AnnotResMenuItem> lstAnnotMenuItem)
        {
            try
            {
                //更新资源名称
                foreach (var item in lstAnnotMenuItem)
                {
                    // Each menu item's Header is replaced by the resource title when the resource
                    // is found; items without info keep their header. An exception stops the loop
                    // and is logged.
                    var resInfo = mResourcesDataAccess.GetResInfoByResId(item.AnnotContent.Id);
                    if (resInfo != null)
                    {
                        item.Header = resInfo.Title;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"资源锚点打开多资源失败:[{ex}]");
            }
        }


        private void ShowAnnotResMenu(AnnotContentModel annotContent)
        {
            try
            {
                // A menu needs at least one entry; otherwise an error is logged and nothing is
                // shown.
                if (annotContent.Menu == null || annotContent.Menu.Count == 0)
                {
                    LogHelper.Instance.Error($"锚点弹窗菜单时菜单数据为空。");
                    return;
                }
                PointF pPaccPt = new PointF();

                int pageIndex = 0;
                // Only the page index from the current mouse point is used below.
                if (!ucReader.GetPageMousePoint(out pPaccPt, out pageIndex))
                {
                    LogHelper.Instance.Error("[内嵌播放]未找到页码");
                    return;
                }

                int x = 0, y = 0;

                var resInfo = mResDA.GetResInfoByResId(annotContent.Id);
                
                AnnotRectF annotRectData = null;
                if (resInfo != null && !string.IsNullOrEmpty(resInfo.OriTreePos))
                {
                    // OriTreePos is comma-separated; fields 2 to 5 are read as left, top, right
                    // and bottom, and at least six fields are required. Example: "a,b,10,20,50,5"
                    // gives left 10, top 20, right 50, bottom 5.
                    var arrs = resInfo.OriTreePos.Split(',');
                    if (arrs.Length >= 6)
                    {
                        if (float.TryParse(arrs[2], out float annotLeft) && float.TryParse(arrs[3], out float annotTop) &&
                            float.TryParse(arrs[4], out float annotRight) && float.TryParse(arrs[5], out float annotBottom))
                        {
                            annotRectData = new AnnotRectF { Left = annotLeft, Top = annotTop, Right = annotRight, Bottom = annotBottom };
                        }
                    }
                }
                else
                {
                    LogHelper.Instance.Error("未找到坐标位置");
                    return;
                }

                // Both corners are converted from page to client to screen coordinates, and
                // absolute differences give the size regardless of orientation. Example: top-left
                // (100,200) and bottom-right (180,150) give width 80 and height 50.
                if (!this.ucReader.ConvertPageCoordToClientCoord(pageIndex, annotRectData.Left, annotRectData.Top, ref x, ref y))
                {
                    return;
                }
                Point pTl = new Point(x, y);
                pTl = this.ucReader.PointToScreenEx(pTl);
                if (!this.ucReader.ConvertPageCoordToClientCoord(pageIndex, annotRectData.Right, annotRectData.Bottom, ref x, ref y))
                {
                    return;
                }
                Point pBr = new Point(x, y);
                pBr = this.ucReader.PointToScreenEx(pBr);
                var rect = new System.Windows.Rect(pTl.X, pTl.Y, Math.Abs(pBr.X - pTl.X), Math.Abs(pTl.Y - pBr.Y));
                ResCircularItemModel model = null;
                List<ResCircularItemModel> items = new List<ResCircularItemModel>();
                // One item is built per menu entry. Display info, icon and extension come from the
                // resource lookup (null when it is not found). The state is taken from the
                // matching Id in CurrentPageAuditResList, or 0 when there is no match.
                using (var enumerator = annotContent.Menu.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        var menu = enumerator.Current;
                        resInfo = mResDA.GetResInfoByResId(menu.AnnotContent.Id);
                        model = new ResCircularItemModel
                        {
                            Data = menu.AnnotContent,
                            DisplayInfo = resInfo?.DisplayInfo,
                            IconPath = resInfo?.Icon,
                            FileExtension = resInfo?.FileFormat
                        };
                        var resListCurrentPageTagFind = mTextBookReaderVM.CurrentPageAuditResList.Where(r => r.id == menu.AnnotContent.Id).FirstOrDefault();
                        model.State = resListCurrentPageTagFind is null ? 0 : resListCurrentPageTagFind.state;
                        items.Add(model);
                    }
                }
                // The circular menu window is tagged with the anchor Id, laid out around the
                // anchor's screen rectangle, kept topmost and shown without blocking.
                ResCircularWin cm = new ResCircularWin();
                WinStateHelper.SetId(cm, annotContent.Id);
                cm.Init(rect, items);
                cm.Topmost = true;
                cm.Show();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"资源锚点打开菜单失败:[{ex}]");
            }
        }

        #endregion
    }

    #endregion
}
