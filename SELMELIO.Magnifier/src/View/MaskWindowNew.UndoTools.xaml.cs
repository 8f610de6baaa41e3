/*
 * Handles the toolbar and mouse actions of a mask window that frames a rectangular region drawn on
 * screen. SetModel is the single mode switch: the tool buttons call it to pick a drawing
 * operation, cursor and InkCanvas editing mode, and it updates the shared flags that the mouse
 * handlers read. Undo pops ids from HistoryList and looks up matching records in UserPaintObjects;
 * free-hand DRAW records sharing a group id are undone together. Dragging the region moves the
 * hole in mainPath, mainCanvas, its child objects and its strokes in one step. Scaling hands the
 * region's screen corners to outside handlers and waits on a worker task for IsScalCompleted.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Threading;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using SELMELIO.Enums;
using SELMELIO.Magnifier.SpotLight;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Models;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Utilities;
using SELMELIO.Controls.Adorners;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Windows.View;
namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : FrameworkBaseWindow
    {
        //文字按钮
        private void btn_Text_Click(object sender, RoutedEventArgs e)
        {
            // Only acts when the text toggle is on. isClearSelect is false here, so objects that
            // are already selected stay selected while the operation changes to TEXT_DRAW.
            if (maskViewModel.IsTextChecked)
            {
                SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.TEXT_DRAW, InkCanvasEditingMode.None, false);
                // ReSetSelectOperate receives UserOperate after SetModel has set it, so it sees
                // TEXT_DRAW unless show mode made SetModel return early.
                ReSetSelectOperate(UserOperate);
                isRevertOpt = false;
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx210016",
                    Passive = "",
                    FromPos = "MaskWindowNew.btn_Text_Click"
                });
            }
        }

        //撤销按钮
        private void btn_Revert_Click(object sender, RoutedEventArgs e)
        {
            // The toggle is unchecked at once, so the button behaves as a push button. ReStorePath
            // runs before the history checks, so it runs even when there is nothing to undo.
            this.btn_Revert.IsChecked = false;
            ReStorePath();
            if (HistoryList.Count == 0)
            {
                return;
            }
            // A positive baseObjectCount sets a floor for undo. For example, with baseObjectCount
            // 3 and 3 history entries nothing happens; with 5 entries one entry is undone and 4
            // remain.
            if (this.baseObjectCount > 0 && HistoryList.Count == baseObjectCount)
            {
                return;
            }
            Revert();
        }

        /// <summary>
        /// Undoes one history step. The last id is popped and matched to the most recent
        /// UserPaintObjects record with that id. Free-hand DRAW records are reversed on
        /// mainCanvas.Strokes directly. Other objects reverse themselves through RevertAction.
        /// </summary>
        private void Revert()
        {
            string vid = HistoryList.LastOrDefault();
            // The entry is removed before the id is checked, so an empty id still uses up one undo
            // step. The caller has already ensured the list is not empty.
            HistoryList.RemoveAt(HistoryList.Count - 1);

            if (string.IsNullOrEmpty(vid))
            {
                return;
            }
            // The same id can appear in several records, so LastOrDefault picks the latest one,
            // which matches the history entry just popped.
            InkCanvasChildItem opreateObj = UserPaintObjects.Where(v => v.ID == vid).LastOrDefault();
            if (opreateObj == null)
            {
                return;
            }
            if (opreateObj.UserOperate == UserDrawOpreateType.DRAW)
            {
                // isRevertOpt is true only while Strokes is being changed, and it is cleared right
                // after each add or remove.
                isRevertOpt = true;
                // A REMOVELINE or UPDATELINE record has its strokes taken off the canvas. Any
                // other DRAW record has its strokes put back.
                if (opreateObj.UserHistoryOperate == UserHistoryOperateEnum.REMOVELINE || opreateObj.UserHistoryOperate == UserHistoryOperateEnum.UPDATELINE)
                {
                    mainCanvas.Strokes.Remove(opreateObj.Strokes);
                    isRevertOpt = false;
                    UserPaintObjects.Remove(opreateObj);
                    // Continues with earlier DRAW records of the same group, so one click undoes a
                    // whole group of stroke records.
                    RevertDrawFreeLine(opreateObj.GroupId);
                }
                else
                {
                    mainCanvas.Strokes.Add(opreateObj.Strokes);
                    isRevertOpt = false;
                    UserPaintObjects.Remove(opreateObj);
                    RevertDrawFreeLine(opreateObj.GroupId);
                }
            }
            else
            {
                // When RevertAction returns false, the object is taken off completely: its
                // handlers are unhooked, and it is removed from the list and from the canvas, in
                // that order.
                if (!opreateObj.RevertAction())
                {
                    RemoveItemHandler(opreateObj);
                    UserPaintObjects.Remove(opreateObj);
                    mainCanvas.Children.Remove(opreateObj);
                }
            }
        }

        /// <summary>
        /// Recursively undoes DRAW records from the end of UserPaintObjects, one history entry per
        /// record. It stops at the first record that is not DRAW or whose GroupId differs from
        /// groupId. An empty groupId skips the group check, so every trailing DRAW record is
        /// undone. For example, three trailing DRAW records in group "g" followed by a call with
        /// "g" remove three history entries and three records.
        /// </summary>
        private void RevertDrawFreeLine(string groupId = "")
        {
            InkCanvasChildItem model = UserPaintObjects.LastOrDefault();
            if (model == null || model.UserOperate != UserDrawOpreateType.DRAW)
            {
                return;
            }

            if (!string.IsNullOrEmpty(groupId))
            {
                if (groupId != model.GroupId)
                {
                    return;
                }
            }
            if (model.UserOperate == UserDrawOpreateType.DRAW)
            {
                // The history pop is paired with removing this record, so HistoryList and
                // UserPaintObjects shrink together.
                HistoryList.RemoveAt(HistoryList.Count - 1);
                isRevertOpt = true;
                if (model.UserHistoryOperate == UserHistoryOperateEnum.REMOVELINE || model.UserHistoryOperate == UserHistoryOperateEnum.UPDATELINE)
                {
                    mainCanvas.Strokes.Remove(model.Strokes);
                    isRevertOpt = false;
                    UserPaintObjects.Remove(model);
                    RevertDrawFreeLine(model.GroupId);
                    return;
                }
                else
                {
                    mainCanvas.Strokes.Add(model.Strokes);
                    isRevertOpt = false;
                    UserPaintObjects.Remove(model);
                    RevertDrawFreeLine(model.GroupId);
                }
            }
        }

        /// <summary>
        /// Unhooks the six handlers that tie a paint object to this window, so a removed object no
        /// longer calls back into it. A null model is ignored.
        /// </summary>
        private void RemoveItemHandler(InkCanvasChildItem model)
        {
            if (model == null)
            {
                return;
            }
            model.MouseEnter -=RectangleBlock_MouseEnter;
            model.MouseLeftButtonDown -= VisualObject_MouseLeftButtonDown;
            model.MouseLeave -= VisualObject_MouseLeave;
            model.RestoreTargetVisualOrderHandler -= RestoreTargetVisual;
            model.WhenAddHistoryHandler -= AddHistory;
            model.WhenDragCompletedHandler -= UpdatePosition;
        }


        //放大（全屏）按钮
        private void btn_Scale_Click(object sender, RoutedEventArgs e)
        {
            // When the window is already scaled in spotlight mode, this click means "restore". The
            // icon and tooltip go back, and ReOpenMaskWindowHandler is asked to reopen the window.
            // Otherwise scaling needs a finished region and must not already be active.
            if (isScaled && IsSpotlight)
            {
                btn_Scale.IconText = "\ue777";
                btn_Scale.ToolTip = "全屏";
                this.ReOpenMaskWindowHandler?.Invoke(true, true);
                return;
            }
            if (!isDrawRectCompleted)
            {
                return;
            }
            if (isScaled)
            {
                return;
            }
            this.btn_Scale.IsChecked = false;
            btn_Scale.IconText = "\ue81E";
            btn_Scale.ToolTip = "还原";
            this.maskViewModel.IsOperateChecked = false;
            // The eraser does not carry into the scaled view. Eraser mode falls back to NORMAL and
            // the rubber toggle is cleared.
            if (UserOperate == UserDrawOpreateType.ERASER)
            {
                this.maskViewModel.IsRubberChecked = false;
                UserOperate = UserDrawOpreateType.NORMAL;
            }
            isScaled = true;
            if (maskViewModel.IsTempModel)
            {
                btn_operate.IconText = "\ue6fd";
                btn_operate.ToolTip = "演示";
            }

            // Keeps the current operation and editing mode, but isClearSelect is true, so every
            // selection is cleared before zooming.
            this.SetModel(false, false, Cursors.Arrow, this.UserOperate, this.userEditingMode, true);
            ShowOrHidePointControl(Visibility.Collapsed);
            //这个控件主要是遮盖剧聚光灯截图时候的背景色为全黑。，提高截取的效果
            this.coverUc.Visibility = Visibility.Visible;
            // Reset here so the worker task below waits until IsScalCompleted becomes true again
            // for this zoom.
            IsScalCompleted = false;

            // Queued on the dispatcher, so it runs after this handler returns. Polygon items then
            // have their PagePoint values converted from item-local to screen coordinates before
            // the zoom handler is told the region's screen corners.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //用户如果有编辑一些图形框，图形框的坐标需要更新。
                foreach (var item in UserPaintObjects)
                {
                    if (item == null || item.IsRemoved)
                    {
                        continue;
                    }
                    if (item.UserOperate != UserDrawOpreateType.POLYGON_DRAW && item.OriUserOperate != UserDrawOpreateType.POLYGON_DRAW)
                    {
                        continue;
                    }
                    double itemLeft = (double)item.GetValue(InkCanvas.LeftProperty);
                    double itemTop = (double)item.GetValue(InkCanvas.TopProperty);
                    foreach (var childItem in item.PagePoint)
                    {
                        var newPoint = item.PointToScreen(new Point(childItem.PointX, childItem.PointY));
                        childItem.PointX = newPoint.X;
                        childItem.PointY = newPoint.Y;
                    }
                }
                Point startPoint = this.rootCanvas.PointToScreen(this.drawRectStartPoint);
                Point endPoint = this.rootCanvas.PointToScreen(this.drawRectEndPoint);
                WhenUserClickZoomInHandler?.Invoke(this, new FullScreenEventArgs(startPoint, endPoint));
            }));
            // isScaleOperate stays true for the whole wait. The worker polls every 50 ms. Its
            // continuation returns to the UI thread at Render priority to clear the flag and
            // report the region's current screen corners to MoveCenterHandler.
            isScaleOperate = true;
            Task.Factory.StartNew(() =>
            {
                while (!IsScalCompleted)
                {
                    Thread.Sleep(50);
                }
            }).ContinueWith(t =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    isScaleOperate = false;
                    MoveCenterHandler?.Invoke(this.rootCanvas.PointToScreen(drawRectStartPoint), this.rootCanvas.PointToScreen(drawRectEndPoint), this);
                    
                }), DispatcherPriority.Render);
               
            });

            
        }

        /// <summary>
        /// The mouse-move handler is unhooked and the object list is cleared before Close.
        /// </summary>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.PreviewMouseMove -= this.MaskWindow_PreviewMouseMove1;
            this.UserPaintObjects.Clear();
            this.Close();
        }

        /// <summary>
        /// Tag "1" or "0" records which fill is shown. Each click swaps the mainPath fill resource,
        /// the tag and the glyph. Any other tag value leaves everything unchanged.
        /// </summary>
        private void btn_LightControl_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                Button btn = sender as Button;
                string tag = btn.Tag.ToString();
                if (tag == "1")
                {
                    this.mainPath.Fill = (this.Resources["pathBGDark"] as SolidColorBrush);
                    btn.Tag = "0";
                    btn.Content = "\ue615";
                }
                else if (tag == "0")
                {
                    this.mainPath.Fill = (this.Resources["pathBGNormal"] as SolidColorBrush);
                    btn.Tag = "1";
                    btn.Content = "\ue6e4";
                }
            }
        }

        //绘图
        private void btn_Draw_Click(object sender, RoutedEventArgs e)
        {
            // Order matters: StrokeBrush and the drawing attributes are set from the selected pen
            // color before Ink mode is switched on, so the first stroke already uses them.
            // Selection is kept, because isClearSelect is false.
            if (maskViewModel.IsDrawChecked)
            {
                maskViewModel.StrokeBrush = this.maskViewModel.SelectPenColor;
                SetDrawingAttributes();
                userEditingMode = InkCanvasEditingMode.Ink;
                SetModel(false, false, Cursors.Pen, UserDrawOpreateType.DRAW, InkCanvasEditingMode.Ink);
                ReSetSelectOperate(UserOperate);
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx210017",
                    Passive = "",
                    FromPos = "MaskWindowNew.btn_Draw_Click"
                });
                return;
            }
        }

        //聚光灯
        private void btn_spotline_Click(object sender, RoutedEventArgs e)
        {
            // This and the four shape buttons below differ only in the operation they pass. Each
            // clears the selection, sets the Arrow cursor and uses editing mode None, so the shape
            // is drawn by the window's own mouse handling rather than by InkCanvas ink.
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.SPOTLINE_DRAW);
        }

        //椭圆
        private void btn_drawEllp_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.ELILIPS_DRAW);
        }

        //矩形
        private void btn_drawRect_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.RECT_DRAW);
        }

        //箭头
        private void btn_drawArrow_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.ARROW_DRAW);
        }

        //线条
        private void btn_lineStyle_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.LINE_DRAW);
        }

        /// <summary>
        /// When PDF drag is already active, the click only unchecks the button and leaves the drag
        /// flags as they are. Otherwise it enters PDF drag mode. The event is marked handled so it
        /// does not bubble further.
        /// </summary>
        private void btn_DragPdfMove_Click(object sender, RoutedEventArgs e)
        {
            if (this.isUserDragPDFMoveRect)
            {
                this.btn_DragPdfMove.IsChecked = false;
            }
            else
            {
                SetModel(true, false, null, UserDrawOpreateType.NORMAL);
            }
            e.Handled = true;
        }

        //移动区域
        private void mainPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The region can be moved only after it has been drawn and while it is not scaled.
            // SetModel(false, true) turns on rect-drag mode.
            if (!this.isDrawRectCompleted || this.isScaled)
            {
                return;
            }
           
            SetModel(false, true);
            e.Handled = true;
        }

        /// <summary>
        /// vector2 is the previous drag position minus the current one. Dragging 10 px right and 5
        /// px down gives vector2 (-10, -5), and subtracting it moves the region by (+10, +5).
        /// </summary>
        private void mainPath_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.isUserDragMoveRect && e.LeftButton == MouseButtonState.Pressed && e.Source is Path)
            {
                if (isClickInInkCanvas)
                {
                    return;
                }
                this.IsPagePointHasValue = false;
                Point position = e.GetPosition(this.rootCanvas);
                Vector vector = new Vector(position.X, position.Y);
                Vector vector2 = Vector.Subtract(vectorDragStart, vector);
                // The drag start is updated before the bounds checks. A move that would push
                // either corner outside the PDF's screen corners is therefore dropped, not saved
                // up for later.
                this.vectorDragStart = vector;
                Point v1prePoint = new Point(this.drawRectStartPoint.X - vector2.X, this.DrawRectStartPoint.Y - vector2.Y);
                Point screenPoint = this.rootCanvas.PointToScreen(v1prePoint);

                if (screenPoint.X < PDFLeftScreenCornerPoint.X || screenPoint.Y < PDFLeftScreenCornerPoint.Y || screenPoint.X > PDFRightScreenCornerPoint.X || screenPoint.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }

                Point v2prePoint = new Point(this.drawRectEndPoint.X - vector2.X, this.drawRectEndPoint.Y - vector2.Y);
                Point screenPoint2 = this.rootCanvas.PointToScreen(v2prePoint);

                if (screenPoint2.X < PDFLeftScreenCornerPoint.X || screenPoint2.Y < PDFLeftScreenCornerPoint.Y || screenPoint2.X > PDFRightScreenCornerPoint.X || screenPoint2.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }


                this.drawRectStartPoint.X = this.drawRectStartPoint.X - vector2.X;
                this.drawRectStartPoint.Y = this.drawRectStartPoint.Y - vector2.Y;
                this.drawRectEndPoint.X = this.drawRectEndPoint.X - vector2.X;
                this.drawRectEndPoint.Y = this.drawRectEndPoint.Y - vector2.Y;
                this.drawRect.Rect = new Rect(drawRectStartPoint, this.drawRectEndPoint);
                // mainPath is the full overlay geometry with the new region cut out as a hole.
                this.mainPath.Data = Geometry.Combine(oriRectGeometry, this.drawRect, GeometryCombineMode.Exclude, null);
                RefreshTooBarPosion(drawRectEndPoint);

                // mainCanvas is repositioned and resized to cover the new region exactly.
                this.mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                this.mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                this.mainCanvas.Width = this.drawRect.Rect.Width;
                this.mainCanvas.Height = this.drawRect.Rect.Height;
                double childX = 0;
                double childY = 0;
                // mainCanvas itself moved by -vector2. Adding vector2 to each non-DRAW child's
                // InkCanvas position, Start and End leaves the child where it was on screen.
                // Removed objects are skipped.
                foreach (var item in UserPaintObjects)
                {
                    if (item.UserOperate != UserDrawOpreateType.DRAW && !item.IsRemoved)
                    {
                        childX = (double)item.GetValue(InkCanvas.LeftProperty);
                        childY = (double)item.GetValue(InkCanvas.TopProperty);
                        item.Start = new Point(item.Start.X + vector2.X, item.Start.Y + vector2.Y);
                        item.End = new Point(item.End.X + vector2.X, item.End.Y + vector2.Y);
                        item.SetValue(InkCanvas.LeftProperty, childX + vector2.X);
                        item.SetValue(InkCanvas.TopProperty, childY + vector2.Y);
                    }
                }

                // UpdateStrokesLocation subtracts its offsets, so passing -vector2 shifts the
                // strokes by +vector2 inside the canvas, the same as the child objects.
                UpdateStrokesLocation(-vector2.X, -vector2.Y);
                AddOrUpdateDragPointControls(this.drawRectStartPoint.X, this.drawRectStartPoint.Y, this.drawRectEndPoint.X, this.drawRectEndPoint.Y, true);

                return;
            }
        }

        private void btn_SelectMode_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.NORMAL);
        }

        /// <summary>
        /// Moves the selected object one step toward Order 1 by swapping Order with the neighbour
        /// whose Order is one less. The history entry, with TargetId set to that neighbour, is
        /// recorded before the swap. orderLocker makes this handler and the send-back handler run
        /// one at a time.
        /// </summary>
        private void btn_orderFont_Click(object sender, RoutedEventArgs e)
        {
            lock (orderLocker)
            {
                e.Handled = true;
                var selectObj = UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
                if (selectObj == null || selectObj.Order == 1)
                {
                    return;
                }
                var target = UserPaintObjects.Where(v => v.Order == selectObj.Order - 1 && !v.IsRemoved).FirstOrDefault();
                if (target == null)
                {
                    return;
                }
                selectObj.TargetId = target.ID;
                selectObj.AddHistory(false);
                int tempOrder = selectObj.Order;
                selectObj.Order = target.Order;
                target.Order = tempOrder;
            }
        }

        /// <summary>
        /// Mirror of the bring-forward handler, swapping with Order + 1. There is no upper-bound
        /// check: the move stops only when no live object has the next Order.
        /// </summary>
        private void btn_orderBack_Click(object sender, RoutedEventArgs e)
        {
            lock (orderLocker)
            {
                e.Handled = true;
                InkCanvasChildItem selectObj = null;
                selectObj = UserPaintObjects.Where(m => m != null && m.IsUserSelected && !m.IsRemoved).FirstOrDefault();
                if (selectObj == null)
                {
                    return;
                }
                var target = UserPaintObjects.Where(v => v.Order == selectObj.Order + 1 && !v.IsRemoved).FirstOrDefault();
                if (target == null)
                {
                    return;
                }
                selectObj.TargetId = target.ID;
                selectObj.AddHistory(false);
                int tempOrder = selectObj.Order;
                selectObj.Order = target.Order;
                target.Order = tempOrder;
            }
        }


        private void btn_Rubber_Click(object sender, RoutedEventArgs e)
        {
            // Starts a new group id on mainCanvas. Group ids are what RevertDrawFreeLine uses to
            // undo several DRAW records together.
            mainCanvas.CreateNewGroupId();
            maskViewModel.IsRubberChecked = true;
            if (maskViewModel.IsRubberChecked)
            {
                SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.ERASER, InkCanvasEditingMode.EraseByPoint);
            }

            mainCanvas.ForceCursor = true;
            // The cursor is loaded from an image under the application's base directory.
            // ForceCursor keeps child elements from overriding it.
            mainCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSourceToBitmap(new Uri($"{AppDomain.CurrentDomain.BaseDirectory}/Resources/Images/eraser.png", UriKind.RelativeOrAbsolute)));
            Mouse.UpdateCursor();

            // The eraser is a 50 by 70 rectangle, and EraseByPoint removes only the stroke parts
            // it covers.
            var shape = new RectangleStylusShape(50, 70);
            mainCanvas.EraserShape = shape;
        }


        private void btn_MoHu2_Click(object sender, RoutedEventArgs e)
        {
            // isClearBg is set before switching to CLEARBG, and it is not reset anywhere in this
            // code.
            isClearBg = true;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.CLEARBG);
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx210015",
                Passive = "",
                FromPos = "MaskWindowNew.btn_MoHu2_Click"
            });
        }


        /// <summary>
        /// Only Opacity changes, so the eight handles keep their Visibility and layout. If any
        /// handle is null, nothing changes. Any value other than Visible gives opacity 0.
        /// </summary>
        internal void ShowOrHidePointControl(Visibility visibility = Visibility.Visible)
        {
            if (pointControlLeftTop == null || pointControlTop == null || pointControlRightTop == null || pointControlRight == null || pointControlBottomRight == null || pointControlBottom == null || pointControlBottomLeft == null || pointControlLeft == null)
            {
                return;
            }

            this.pointControlLeftTop.Opacity = this.pointControlTop.Opacity = this.pointControlRightTop.Opacity = this.pointControlRight.Opacity = this.pointControlBottomRight.Opacity = this.pointControlBottom.Opacity = this.pointControlBottomLeft.Opacity = this.pointControlLeft.Opacity = visibility == Visibility.Visible ? 1 : 0;
        }
        /// <summary>
        /// Moves every stroke by the negated offsets. All strokes are selected to get their
        /// combined bounds, and a same-size rectangle shifted by -offset is mapped onto it. For
        /// example, offset (-10, 5) moves the strokes by (+10, -5). With isScale, the offsets are
        /// first multiplied by the device transform, for example by 1.5 when M11 and M22 are 1.5.
        /// </summary>
        private void UpdateStrokesLocation(double offsetX, double offsetY, bool isScale = false)
        {
            //移动标注
            if (this.mainCanvas.Strokes.Count > 0)
            {
                //如果是放大操作，offset的值已经根据屏幕缩放做了处理，所以在这里再需要做一层处理。
                if (isScale)
                {
                    Matrix matrix = VisualHelper.GetTransformToDevice(this);
                    offsetX = offsetX * matrix.M11;
                    offsetY = offsetY * matrix.M22;
                }
                this.mainCanvas.Select(this.mainCanvas.Strokes); // Select the strokes to manipulate
                // Retrieve the rectangle that surrounds the current selection.
                Rect selectionBounds = this.mainCanvas.GetSelectionBounds();
                double strokesX = selectionBounds.Location.X;
                double strokesY = selectionBounds.Location.Y;
                double strokesWidth = selectionBounds.Width;
                double strokesHeight = selectionBounds.Height;

                Rect newRect = new Rect();
                Point oriCenterPoint = new Point(selectionBounds.Location.X - offsetX, selectionBounds.Location.Y - offsetY);
                newRect.Location = oriCenterPoint;
                newRect.Width = strokesWidth;
                newRect.Height = strokesHeight;
                MoveSelection(selectionBounds, newRect);
            }
        }

        /// <summary>
        /// Builds a scale-and-translate matrix that maps source onto target. With equal sizes the
        /// scales are 1, and the matrix is a pure shift of target.Left - source.Left and target.Top
        /// - source.Top.
        /// </summary>
        private static Matrix MapRectToRect(Rect target, Rect source)
        {
            double scalingX = (target.Width / source.Width);
            double offsetX = target.Left - (scalingX * source.Left);
            double scalingY = (target.Height / source.Height);
            double offsetY = target.Top - (scalingY * source.Top);
            return new Matrix(scalingX, 0, 0, scalingY, offsetX, offsetY);
        }

        /// <summary>
        /// Applies the rectangle mapping to all strokes. It always leaves mainCanvas.EditingMode at
        /// None, while userEditingMode keeps its earlier value.
        /// </summary>
        public void MoveSelection(Rect previousRect, Rect newRect)
        {
            Matrix m = MapRectToRect(newRect, previousRect);
            if (this.mainCanvas.Strokes.Count > 0)
            {
                TransformStrokes(mainCanvas.Strokes, m);
            }
            this.mainCanvas.BringIntoView(newRect);
            this.mainCanvas.EditingMode = InkCanvasEditingMode.None;

        }

        internal void TransformStrokes(StrokeCollection strokes, Matrix matrix)
        {
            // applyToStylusTip is false, so only stroke points move and the pen tip shape stays
            // unchanged.
            strokes.Transform(matrix, false);
        }

        /// <summary>
        /// Central mode switch. The selection is cleared first, if requested, even in show mode,
        /// where the method then returns with no other change. PDF drag turns off hit testing on
        /// mainCanvas and uses the Hand cursor. Rect drag enables region moving except in edit
        /// model and uses SizeAll. The default branch uses the given cursor, or Hand when it is
        /// null. Each branch except show mode stores opreateType and editingMode, and
        /// tempDrawOperateType mirrors the resulting UserOperate.
        /// </summary>
        private void SetModel(bool isPDFDrag, bool isRectDrag, Cursor cursor = null, UserDrawOpreateType opreateType = UserDrawOpreateType.NORMAL, InkCanvasEditingMode editingMode = InkCanvasEditingMode.None, bool isClearSelect = true)
        {
            if (isClearSelect)
            {
                this.isSelected = false;
                foreach (var item in UserPaintObjects.Where(v => v.IsUserSelected))
                {
                    item.IsUserSelected = false;
                }
            }

            if (maskViewModel.IsShowMode)
            {
                return;
            }
            isRevertOpt = false;
            if (isPDFDrag)
            {
                UserDragPdfMove?.Invoke(true);
                this.isUserDragMoveRect = false;
                this.isUserDragPDFMoveRect = true;
                this.mainCanvas.Cursor = Cursors.Hand;
                if (maskViewModel.IsTempModel)
                {
                    this.mainCanvas.Background = (this.Resources["ParentMainBackground"] as SolidColorBrush);
                    this.rootCanvas.Background = (this.Resources["ParentMainBackground"] as SolidColorBrush);
                }
                mainCanvas.IsHitTestVisible = false;
                userEditingMode = editingMode;
                this.mainCanvas.EditingMode = editingMode;
                this.UserOperate = opreateType;
            }
            else if (isRectDrag)
            {
                UserDragPdfMove?.Invoke(false);
                this.isUserDragPDFMoveRect = false;
                if (maskViewModel.IsTempModel)
                {
                    this.isUserDragMoveRect = true;
                }
                else if (maskViewModel.IsEditModel)
                {
                    this.isUserDragMoveRect = false;
                }
                else
                {
                    this.isUserDragMoveRect = true;
                }

                this.mainCanvas.Cursor = Cursors.SizeAll;
                if (maskViewModel.IsTempModel)
                {
                    this.mainCanvas.Background = (this.Resources["ParentMainBackgroundMove"] as SolidColorBrush);
                    this.rootCanvas.Background = (this.Resources["ParentMainBackgroundMove"] as SolidColorBrush);
                }

                mainCanvas.IsHitTestVisible = true;
                userEditingMode = editingMode;
                this.mainCanvas.EditingMode = editingMode;
                this.UserOperate = opreateType;
            }
            else
            {
                UserDragPdfMove?.Invoke(false);
                this.isUserDragPDFMoveRect = false;
                this.isUserDragMoveRect = false;
                this.mainCanvas.Cursor = Cursors.Arrow;
                if (maskViewModel.IsTempModel || maskViewModel.IsEditModel)
                {
                    if (maskViewModel.IsTempModel)
                    {
                        this.mainCanvas.Background = (this.Resources["ParentMainBackgroundMove"] as SolidColorBrush);
                    }

                    if (maskViewModel.IsTempModel)
                    {
                        this.rootCanvas.Background = (this.Resources["ParentMainBackgroundMove"] as SolidColorBrush);
                    }
                }

                mainCanvas.IsHitTestVisible = true;
                mainCanvas.Cursor = cursor == null ? Cursors.Hand : cursor;
                userEditingMode = editingMode;
                this.mainCanvas.EditingMode = editingMode;
                this.UserOperate = opreateType;

            }
            tempDrawOperateType = UserOperate;
        }

        private void SetDrawingAttributes()
        {
            // tempDa is the canvas's own DefaultDrawingAttributes object. It is changed in place
            // and then assigned back.
            tempDa = this.mainCanvas.DefaultDrawingAttributes;
            tempDa.Width = this.maskViewModel.LineWidth;
            tempDa.Height = this.maskViewModel.LineWidth;
            // Parses the text form of SelectPenColor, so its ToString must yield something
            // ColorConverter accepts, such as a hex color.
            tempDa.Color = (Color)ColorConverter.ConvertFromString(this.maskViewModel.SelectPenColor.ToString());
            // Removes the mohuGuid property data so that new ink strokes do not carry it.
            if (tempDa.ContainsPropertyData(this.mohuGuid))
            {
                tempDa.RemovePropertyData(this.mohuGuid);
            }

            this.mainCanvas.DefaultDrawingAttributes = tempDa;
        }
    }
}
