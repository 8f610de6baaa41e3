/*
 * Handles the mouse and keyboard input for the mask window, in several stages. It lets the user
 * select a rectangle over the page area and resize it with edge and corner handles. Inside the
 * selection the user can draw shapes and polygon points, scroll a long screenshot, and edit the
 * text and colors of drawn items. Left-button down records start positions and sets flags such as
 * isBeginSelectRect, move extends the current shape or handle drag, and left-button up finalizes
 * whichever operation is pending. The handlers share drawRectStartPoint, drawRectEndPoint,
 * drawRect, visualObjectModel, isUserDragResize and the selection flags, so the order down, move,
 * up matters. When maskViewModel.IsShowMode is set, the handlers do not draw and only
 * long-screenshot scrolling runs.
 */
using DragControlDragBehavior = SELMELIO.SpotLightLib.SpotLight.Behaviors.DragControlDragBehavior;
using ZenlaNix.SpotLight.UserControls;
using SELMELIO.CaptureLib.CustomControl;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Interactivity;
using System.Windows.Media.Effects;
using SELMELIO.Controls.Adorners;
using SELMELIO.Controls.CustomControl;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Magnifier.Common;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.Magnifier.SpotLight.UserControls;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using SELMELIO.Windows.View;
using Path = System.Windows.Shapes.Path;

// 帮助资料
// https://www.codeproject.com/Articles/488082/Implementing-a-Simple-Diagramming-Application-with
// https://www.codeproject.com/Articles/37592/How-to-Drag-Draw-in-WPF-Canvas


namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        /// <summary>
        /// PEP画图板里面的鼠标左键松开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaskWindow_PreviewMouseLeftButtonUp1(object sender, MouseButtonEventArgs e)
        {
            // Cleared before the show-mode check so the flag set by the down handler is reset on
            // every release, including in show mode.
            isClickInInkCanvas = false;
            // In show mode there is no shape or selection to finalize, so nothing else runs.
            if (maskViewModel.IsShowMode)
            {
                return;
            }

            // visualObjectModel is the shape currently being dragged out; releasing the button
            // ends that drag here.
            if (visualObjectModel != null)
            {
                InkCanvasChildItem childItem = UserPaintObjects.LastOrDefault();
                // Only the most recently added item is finalized, and only when its ID matches the
                // shape being tracked.
                if (childItem != null && childItem.ID == visualObjectModel.ID)
                {
                    // An area under 4 square units counts as a click, not a drag: a 1x3 item (area
                    // 3) is removed, while a 2x2 item (area 4) is kept. It is removed from both
                    // the canvas children and UserPaintObjects so the two collections stay in
                    // step.
                    if (childItem.Height * childItem.Width < 4)
                    {
                        mainCanvas.Children.Remove(childItem);
                        UserPaintObjects.Remove(childItem);
                    }
                    else
                    {
                        // Shapes big enough to keep get their interaction handlers and text
                        // binding only once, when the drag ends.
                        AddItemHandler(childItem);
                        AddTextBinding(childItem);
                    }
                }

                // Cleared so that later mouse moves no longer resize this item.
                visualObjectModel = null;
            }

            // The selection rectangle is finalized once; isDrawRectCompleted stays true afterwards
            // and blocks any later release from starting this block again.
            if (!isDrawRectCompleted && isBeginSelectRect)
            {
                isDrawRectCompleted = true;
                isBeginSelectRect = false;
                // 重新计算 起始点 和 结束点
                Point tempPoint1 = new Point(Math.Min(drawRectStartPoint.X, drawRectEndPoint.X), Math.Min(drawRectEndPoint.Y, drawRectStartPoint.Y));
                Point tempPoint2 = new Point(Math.Max(drawRectStartPoint.X, drawRectEndPoint.X), Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y));
                // After normalizing, the start point is the top-left corner and the end point is
                // the bottom-right, whatever the drag direction. For example, a drag from
                // (200,150) to (50,300) gives start (50,150) and end (200,300).
                drawRectStartPoint = tempPoint1;
                drawRectEndPoint = tempPoint2;


                // 画的矩形框的左上角点屏幕坐标
                Point staRectStartTopScreenCorner = mainCanvas.PointToScreen(drawRectStartPoint);
                // 画的矩形差的右下角点屏幕坐标
                Point staRectEndBottomScreenCorner = mainCanvas.PointToScreen(drawRectEndPoint);
                // 矩形窗口的宽高
                double staRectWidth = Math.Abs(staRectStartTopScreenCorner.X - staRectEndBottomScreenCorner.X);
                // Width and height are taken before clamping, and the collapse handling below uses
                // them to push a flattened edge back out.
                double staRectHeight = Math.Abs(staRectStartTopScreenCorner.Y - staRectEndBottomScreenCorner.Y);

                // 如果时候大于最大值就要重新赋值
                if (staRectStartTopScreenCorner.X < PDFLeftScreenCornerPoint.X)
                {
                    // Each axis of the start corner is clamped, on its own, into the screen box
                    // spanned by PDFLeftScreenCornerPoint and PDFRightScreenCornerPoint.
                    staRectStartTopScreenCorner.X = PDFLeftScreenCornerPoint.X;
                }
                if (staRectStartTopScreenCorner.Y < PDFLeftScreenCornerPoint.Y)
                {
                    staRectStartTopScreenCorner.Y = PDFLeftScreenCornerPoint.Y;
                }
                if (staRectStartTopScreenCorner.X > PDFRightScreenCornerPoint.X)
                {
                    staRectStartTopScreenCorner.X = PDFRightScreenCornerPoint.X;
                }
                if (staRectStartTopScreenCorner.Y > PDFRightScreenCornerPoint.Y)
                {
                    staRectStartTopScreenCorner.Y = PDFRightScreenCornerPoint.Y;
                }

                // The end corner is clamped into the same box; the left and top bounds use <=, so
                // an end exactly on that bound is also reset to it.
                if (staRectEndBottomScreenCorner.X > PDFRightScreenCornerPoint.X) //结束点
                {
                    staRectEndBottomScreenCorner.X = PDFRightScreenCornerPoint.X;
                }
                if (staRectEndBottomScreenCorner.Y > PDFRightScreenCornerPoint.Y)
                {
                    staRectEndBottomScreenCorner.Y = PDFRightScreenCornerPoint.Y;
                }
                if (staRectEndBottomScreenCorner.X <= PDFLeftScreenCornerPoint.X)
                {
                    staRectEndBottomScreenCorner.X = PDFLeftScreenCornerPoint.X;
                }
                if (staRectEndBottomScreenCorner.Y <= PDFLeftScreenCornerPoint.Y)
                {
                    staRectEndBottomScreenCorner.Y = PDFLeftScreenCornerPoint.Y;
                }

                // 修正坐标差避免左上角和右下角完全一致
                if (staRectEndBottomScreenCorner.X == staRectStartTopScreenCorner.X && staRectEndBottomScreenCorner.X <= PDFLeftScreenCornerPoint.X)
                {
                    // When both X values were clamped onto the left bound, the end is pushed right
                    // by the original width. For example, with a left bound of 100 and a selection
                    // from 20 to 60, both corners become 100 and the end then moves to 140.
                    staRectEndBottomScreenCorner.X = staRectEndBottomScreenCorner.X + staRectWidth;
                }
                else if (staRectEndBottomScreenCorner.X == staRectStartTopScreenCorner.X && staRectStartTopScreenCorner.X >= PDFRightScreenCornerPoint.X)
                {
                    // This is the mirror case: when both X values sit on the right bound, the
                    // start is pulled left by the original width.
                    staRectStartTopScreenCorner.X = staRectStartTopScreenCorner.X - staRectWidth;
                }
                // When both Y values sit on the bottom bound, the start is moved up by the
                // original height.
                if (staRectEndBottomScreenCorner.Y == staRectStartTopScreenCorner.Y && staRectStartTopScreenCorner.Y >= PDFRightScreenCornerPoint.Y)
                {
                    staRectStartTopScreenCorner.Y = staRectStartTopScreenCorner.Y - staRectHeight;
                }
                else if (staRectEndBottomScreenCorner.Y == staRectStartTopScreenCorner.Y && staRectEndBottomScreenCorner.Y <= PDFRightScreenCornerPoint.Y)
                {
                    // After clamping, the end Y is never above the bottom bound, so this branch
                    // handles any other case where the two Y values are equal, such as both pinned
                    // to the top edge.
                    staRectEndBottomScreenCorner.Y = staRectEndBottomScreenCorner.Y + staRectHeight;
                }

                // The clamped corners are converted back from screen coordinates to mainCanvas
                // coordinates for the geometry below.
                drawRectStartPoint = mainCanvas.PointFromScreen(staRectStartTopScreenCorner);
                drawRectEndPoint = mainCanvas.PointFromScreen(staRectEndBottomScreenCorner);
                // 防止坐标重合
                Vector dragRectVector = drawRectEndPoint - drawRectStartPoint;
                // If either side is thinner than 1 unit, both sides grow by 1. For example, a
                // vector of (0.4, 50) moves the end by (+1, +1), giving a 1.4 x 51 rectangle.
                if (dragRectVector.X < 1 || dragRectVector.Y < 1)
                {
                    drawRectEndPoint = new Point(drawRectEndPoint.X + 1, drawRectEndPoint.Y + 1);
                }

                // The mask becomes the full oriRectGeometry minus the selection, so the selected
                // area shows through as a hole.
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                // The toolbar is placed relative to the bottom-right corner of the selection.
                RefreshTooBarPosion(drawRectEndPoint);
                toolBar.Visibility = Visibility.Visible;
                // mainCanvas is moved and sized to cover the selection exactly, so drawing
                // coordinates inside it are measured from the selection's top-left corner.
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                mainCanvas.Visibility = Visibility.Visible;
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X,
                    drawRectEndPoint.Y, false);
                // The as-cast leaves Fill null if the resource is not a SolidColorBrush.
                mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;

                // Unless IsTempModel is set, the new selection is scaled at once by calling the
                // scale button handler. IsNeedScalPDF is set to true first, before that call.
                if (!maskViewModel.IsTempModel)
                {
                    IsNeedScalPDF = true;
                    btn_Scale_Click(this, e);
                }

            }
            // This ends a handle drag started in UserDragMove, which hid the handles and collapsed
            // mainCanvas; both are shown again here at the new size.
            if (isUserDragResize)
            {
                // UserDragMove also clears this on every move; it is cleared again here when the
                // drag ends.
                IsPagePointHasValue = false;
                isUserDragResize = false;
                ShowOrHidePointControl(Visibility.Visible);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.Visibility = Visibility.Visible;
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X,
                    drawRectEndPoint.Y, true);
            }
        }

        /// <summary>
        /// Handles mouse moves for three cases: long-screenshot scrolling in show mode, the
        /// rubber-band line of a polygon, and live resizing of the shape being drawn.
        /// </summary>
        private void MaskWindow_PreviewMouseMove1(object sender, MouseEventArgs e)
        {
            // 加一个关闭的判断， 有一点的概率， 当用户点击关闭的时候， 没有响应真正的关闭按钮
            if (e.LeftButton == MouseButtonState.Pressed &&
                e.OriginalSource is IconHorizontalTextCheckBox &&
                ((IconHorizontalTextCheckBox)e.OriginalSource).Name == "btn_Close")
            {
                btn_Close_Click(sender, e);
                return;
            }

            // In show mode the only effect of a move is scrolling the long screenshot; everything
            // below is skipped.
            if (maskViewModel.IsShowMode)
            {
                //当前是长截图，而且是处于按下鼠标左键，那么执行屏幕滚动
                if (isLongShoot)
                {
                    //长截图的时候，检查是否PEP阅读区域已经到了屏幕边沿，如果没有则不滚动
                    //否则就会出现超长的截图
                    Matrix dpiMatrix = VisualHelper.GetTransformFromDevice(rootCanvas);
                    // Scrolling happens only while the left button is held and after
                    // initialization has completed.
                    if (e.LeftButton == MouseButtonState.Pressed && isIniCompleted)
                    {
                        var pos = e.GetPosition(rootCanvas);
                        // These are the screen positions of mainCanvas's top and bottom edges,
                        // converted through the device transform so they can be compared with the
                        // work area.
                        Point centerPoint = dpiMatrix.Transform(mainCanvas.PointToScreen(new Point(0, 0)));
                        Point bottomPoint = dpiMatrix.Transform(mainCanvas.PointToScreen(new Point(0, mainCanvas.ActualHeight)));

                        endLongShoot = new Vector(pos.X, pos.Y);
                        // This is the movement since the last applied position. Because
                        // longShootDragMoveStart is updated only after the checks below, a move
                        // that is refused keeps its movement, and that movement is added to the
                        // next delta.
                        Vector staticMoveV = Vector.Subtract(endLongShoot, longShootDragMoveStart);

                        // Dragging down (positive Y) stops once the canvas top is already on
                        // screen; dragging up stops once the canvas bottom is inside the work
                        // area's height.
                        if (staticMoveV.Y > 0)
                        {
                            if (centerPoint.Y > 0)
                            {
                                return;
                            }
                        }
                        else
                        {
                            if (bottomPoint.Y <= SystemParameters.WorkArea.Height)
                            {
                                return;
                            }
                        }
                        // For example, a current Top of -300 and a delta of 20 give a new Top of
                        // -280.
                        double nTop = (double)mainCanvas.GetValue(Canvas.TopProperty) + staticMoveV.Y;
                        // Scrolling stops if Canvas.Top was never set (NaN) or the image height is
                        // unknown or zero, which also prevents dividing by zero below.
                        if (double.IsNaN(nTop) || double.IsNaN(longImageHeight) || longImageHeight == 0)
                        { return; }
                        longShootDragMoveStart = endLongShoot;

                        // The canvas and the background grid are moved by the same Top so they
                        // stay aligned.
                        mainCanvas.SetValue(Canvas.TopProperty, nTop);
                        backgroundGrid.SetValue(Canvas.TopProperty, nTop);

                        // The handler is detached while the bar is set from code so that this
                        // update does not trigger a scroll back. The value is the fraction
                        // scrolled: a Top of -500 with an image height of 2000 gives 0.25.
                        longImageScrollBar.ValueChanged -= longImageScrollBar_ValueChanged;
                        longImageScrollBar.Value = -nTop / longImageHeight;
                        longImageScrollBar.ValueChanged += longImageScrollBar_ValueChanged;
                    }
                }
                // The event is left unhandled so other elements still receive it.
                e.Handled = false;
                return;
            }

            // The position is taken relative to mainCanvas, the coordinate space in which shapes
            // and polygon points are stored.
            Point pointPosi = e.GetPosition(mainCanvas);
            // While a polygon is being built, the move only updates the rubber-band end point and
            // redraws.
            if (mainCanvas.IsDrawNewPoint && UserOperate == UserDrawOpreateType.AddPloygon)
            {
                mainCanvas.MouseMovePoint = pointPosi;
                mainCanvas.InvalidateVisual();
                return;
            }

            // A shape is being dragged out; its start point stays fixed and the mouse position
            // becomes its end point.
            if (visualObjectModel != null)
            {
                Point tempStart = visualObjectModel.Start;
                //判断鼠标的位置，只有在PEP区域内才绘制

                Point mousePoint = e.GetPosition(rootCanvas);
                // The mouse, in rootCanvas coordinates, must lie between 0 and drawRectEndPoint on
                // both axes. Outside that range nothing changes and tracking continues.
                if (mousePoint.X >= 0 && mousePoint.X <= drawRectEndPoint.X && mousePoint.Y >= 0 &&
                    mousePoint.Y < drawRectEndPoint.Y)
                {
                    if (e.LeftButton == MouseButtonState.Pressed && mainCanvas.EditingMode == InkCanvasEditingMode.None)
                    {
                        if (visualObjectModel == null)
                        {
                            visualObjectModel = UserPaintObjects.LastOrDefault();
                        }
                        if (visualObjectModel == null)
                        {
                            return;
                        }
                        visualObjectModel.End = pointPosi;
                        if (visualObjectModel != null)
                        {
                            // The bounding size is the absolute difference between start and
                            // mouse, so dragging in any direction gives a positive size.
                            visualObjectModel.Width = Math.Abs(tempStart.X - pointPosi.X);
                            visualObjectModel.Height = Math.Abs(tempStart.Y - pointPosi.Y);

                            if (visualObjectModel.Content is Path)
                            {
                                // Path shapes get 15 units of padding on each side, 30 per axis.
                                // For example, a drag from (10,10) to (110,60) gives size 130x80
                                // at left -5, top -5.
                                visualObjectModel.Width = visualObjectModel.Width + 30;
                                visualObjectModel.Height = visualObjectModel.Height + 30;
                                visualObjectModel.SetValue(InkCanvas.LeftProperty,
                                    Math.Min(tempStart.X, pointPosi.X) - 15);
                                visualObjectModel.SetValue(InkCanvas.TopProperty,
                                    Math.Min(tempStart.Y, pointPosi.Y) - 15);

                                Path path = visualObjectModel.Content as Path;
                                if (path == null)
                                {
                                    return;
                                }

                                // Start and End are translated into the item's own coordinates
                                // because the path geometry is drawn relative to the item, which
                                // now includes the padding.
                                Point tran1 = mainCanvas.TranslatePoint(visualObjectModel.Start, visualObjectModel);
                                Point tran2 = mainCanvas.TranslatePoint(visualObjectModel.End, visualObjectModel);
                                switch (visualObjectModel.UserOperate)
                                {
                                    case UserDrawOpreateType.DrawArrow:
                                        // The arrow is built with an angle of π/12 (15 degrees)
                                        // and a value of 20 passed to DrawArrow.
                                        path.Data = DrawArrow(tran1, tran2, Math.PI / 12, 20);
                                        break;
                                    case UserDrawOpreateType.StraightLine:
                                    case UserDrawOpreateType.FreeLine:
                                        path.Data = DrawLine(tran1, tran2, visualObjectModel.UserOperate == UserDrawOpreateType.FreeLine);
                                        break;
                                }
                            }
                            else
                            {
                                // Shapes that are not Paths are placed at the smaller corner, with
                                // no padding.
                                visualObjectModel.SetValue(InkCanvas.TopProperty, tempStart.Y > pointPosi.Y ? pointPosi.Y : tempStart.Y);
                                visualObjectModel.SetValue(InkCanvas.LeftProperty, tempStart.X > pointPosi.X ? pointPosi.X : tempStart.X);
                            }
                        }
                    }
                    else
                    {
                        // Releasing the button, or using an editing mode other than None, ends
                        // tracking of the current shape.
                        visualObjectModel = null;
                    }
                }
            }
        }

        /// <summary>
        /// Handles left-button down, which starts long-screenshot drags, polygon points, shape
        /// drawing context and the initial selection rectangle.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                // The anchor for long-screenshot scrolling is taken in rootCanvas coordinates, the
                // same space the move handler uses.
                if (isLongShoot)
                {
                    var pos = e.GetPosition(rootCanvas);
                    longShootDragMoveStart = new Vector(pos.X, pos.Y);
                }
                return;
            }

            // When ProcessPloygon returns true, it has consumed the click and nothing else runs.
            if (ProcessPloygon(e))
            {
                return;
            }

            // Marks clicks that land directly on the ink canvas; the release handler clears the
            // flag.
            if (e.OriginalSource is LANTEVANInkCanvas)
            {
                isClickInInkCanvas = true;
            }

            try
            {
                Point tempP = e.GetPosition(mainCanvas);
                // The click must lie strictly inside the selection, in mainCanvas coordinates,
                // with the selection's width and height as the limits.
                if (tempP.X > 0 && tempP.X < drawRect.Rect.Width && tempP.Y > 0 && tempP.Y < drawRect.Rect.Height)
                {
                    // Any shape that was still being tracked is dropped before a new action
                    // starts.
                    visualObjectModel = null;
                    if (UserOperate == UserDrawOpreateType.AddPloygon)
                    {
                        mainCanvas.IsDrawNewPoint = true;
                        // A polygon's data model is created on its first point and reused for
                        // later clicks while dataModel stays non-null. Its ID is "polygon_"
                        // followed by a GUID in "N" format, which is 32 hex digits with no dashes.
                        if (dataModel == null)
                        {
                            dataModel = new DataModel()
                            {
                                ID = "polygon_" + Guid.NewGuid().ToString("N")
                            };
                            dataModel.Name = dataModel.ID;
                            mainCanvas.CurrentId = dataModel.ID;
                            mainCanvas.DataModels.Add(dataModel);
                            mainCanvas.MouseMovePoint = tempP;
                        }
                        // Each click adds a 10x10 draggable handle centered on the point; a click
                        // at (40,60) places it at left 35, top 55. The handle carries the
                        // polygon's ID and is added to both the canvas and the model.
                        DragPointControl dragPointControl = new DragPointControl();
                        var behavior = new DragControlDragBehavior();
                        Interaction.GetBehaviors(dragPointControl).Add(behavior);
                        dragPointControl.Height = 10;
                        dragPointControl.Width = 10;
                        dragPointControl.ControlPoint = tempP;
                        dragPointControl.SetValue(InkCanvas.LeftProperty, dragPointControl.ControlPoint.X - 5);
                        dragPointControl.SetValue(InkCanvas.TopProperty, dragPointControl.ControlPoint.Y - 5);

                        dragPointControl.ID = dataModel.ID;
                        mainCanvas.Children.Add(dragPointControl);
                        dataModel.PointControls.Add(dragPointControl);
                        mainCanvas.InvalidateVisual();
                    }
                }
            }
            catch (Exception)
            {
            }

            // While the view is scaled or an item is selected, no new selection drag starts.
            if (isScaled)
            {
                return;
            }
            else if (isSelected)
            {
                return;
            }

            Point pp = e.GetPosition(rootCanvas);
            // The drag anchor is recorded in rootCanvas coordinates.
            vectorDragStart = new Vector(pp.X, pp.Y);
            // A new selection starts only while none has been completed and only when the click
            // lands on the mask Path. The rectangle starts with zero size at the click point.
            if (!isDrawRectCompleted && e.Source is Path)
            {
                isBeginSelectRect = true;
                drawRectStartPoint = e.GetPosition(mainCanvas);

                drawRect.Rect = new Rect(drawRectStartPoint, drawRectStartPoint);
            }
        }

        /// <summary>
        /// Resizes the selection while a PointControl handle is dragged. It moves the edges that
        /// belong to that handle and shifts the drawn items so they keep their screen position.
        /// </summary>
        private void UserDragMove(object o, MouseEventArgs e)
        {
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            // Cleared on every call, even when the button is not pressed.
            IsPagePointHasValue = false;
            try
            {
                if (e.LeftButton != MouseButtonState.Pressed) //左键按下时才可以拖动
                {
                    return;
                }

                // Only drags that come from PointControl handles resize the selection.
                if (o is PointControl)
                {
                    //LANTEVAN pages区域屏幕左上角坐标
                    Point pDFLeftTopScreenCorner = new Point(PDFLeftScreenCornerPoint.X, PDFLeftScreenCornerPoint.Y);
                    //pDF阅读区域屏幕右下角坐标
                    Point pDFRightBottonScreenCorner = new Point(PDFRightScreenCornerPoint.X, PDFRightScreenCornerPoint.Y);

                    PointControl control = o as PointControl;
                    if (control == null)
                    {
                        return;
                    }
                    Point pp = e.GetPosition(rootCanvas);
                    Point ttpp = rootCanvas.PointToScreen(pp);
                    // Moves that leave the page box on screen are ignored. dragMoverStart is not
                    // updated then, so the next move inside the box applies the whole accumulated
                    // movement.
                    if (ttpp.X < pDFLeftTopScreenCorner.X || ttpp.Y < pDFLeftTopScreenCorner.Y || ttpp.X > pDFRightBottonScreenCorner.X || ttpp.Y > pDFRightBottonScreenCorner.Y)
                    {
                        return;
                    }

                    // On the first move of a drag the handles are hidden and the anchor is set;
                    // isUserDragResize marks the later moves.
                    if (!isUserDragResize)
                    {
                        ShowOrHidePointControl(Visibility.Collapsed);
                    }

                    // The canvas is collapsed during the drag; the release handler makes it
                    // visible again.
                    mainCanvas.Visibility = Visibility.Collapsed;
                    if (!isUserDragResize)
                    {
                        dragMoverStart = new Vector(pp.X, pp.Y);
                    }

                    isUserDragResize = true;
                    Point currentPoint = e.GetPosition(rootCanvas);
                    Vector dragMoveEnd = new Vector(currentPoint.X, currentPoint.Y);
                    // The delta is measured from the previous move, not from the drag start. For
                    // example, a move from (100,100) to (104,97) gives (4,-3).
                    Vector staticMoveV = Vector.Subtract(dragMoveEnd, dragMoverStart);
                    dragMoverStart = dragMoveEnd;
                    // Corner handles move two edges and middle handles move one. RightTopCorner
                    // moves the top edge (start Y) and the right edge (end X); LeftBottomCorner
                    // moves the left edge (start X) and the bottom edge (end Y).
                    switch (control.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + staticMoveV.X,
                                    drawRectStartPoint.Y + staticMoveV.Y);

                            break;
                        case PointControlPosionEnum.TopMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X, drawRectStartPoint.Y + staticMoveV.Y);
                            break;
                        case PointControlPosionEnum.RightTopCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X,
                                drawRectStartPoint.Y + staticMoveV.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X + staticMoveV.X,
                                drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + staticMoveV.X,
                                drawRectEndPoint.Y);
                            break;
                        case PointControlPosionEnum.RightBottomCorner:
                            drawRectEndPoint = new Point(drawRectEndPoint.X + staticMoveV.X,
                                drawRectEndPoint.Y + staticMoveV.Y);
                            break;
                        case PointControlPosionEnum.BottomMiddle:
                            drawRectEndPoint = new Point(drawRectEndPoint.X,
                              drawRectEndPoint.Y + staticMoveV.Y);
                            break;
                        case PointControlPosionEnum.LeftBottomCorner:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + staticMoveV.X,
                              drawRectStartPoint.Y);
                            drawRectEndPoint = new Point(drawRectEndPoint.X,
                              drawRectEndPoint.Y + staticMoveV.Y);
                            break;
                        case PointControlPosionEnum.LeftMiddle:
                            drawRectStartPoint = new Point(drawRectStartPoint.X + staticMoveV.X,
                              drawRectStartPoint.Y);
                            break;
                        default:
                            break;
                    }
                    // The mask hole and the canvas position and size are rebuilt the same way as
                    // when a selection is finished.
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                    mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                    mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                    mainCanvas.Width = drawRect.Rect.Width;
                    mainCanvas.Height = drawRect.Rect.Height;

                    var tempLeft = 0.0;
                    var tempTop = 0.0;
                    // Only handles that move the left or top edge shift the strokes, because only
                    // those edges move the canvas origin.
                    switch (control.PosionType)
                    {
                        case PointControlPosionEnum.LeftTopCorner:
                            UpdateStrokesLocation(staticMoveV.X, staticMoveV.Y, false);
                            break;
                        case PointControlPosionEnum.TopMiddle:
                            UpdateStrokesLocation(0, staticMoveV.Y, false);
                            break;
                        case PointControlPosionEnum.RightTopCorner:
                            UpdateStrokesLocation(0, staticMoveV.Y, false);
                            break;
                        case PointControlPosionEnum.LeftBottomCorner:
                            UpdateStrokesLocation(staticMoveV.X, 0, false);
                            break;
                        case PointControlPosionEnum.LeftMiddle:
                            UpdateStrokesLocation(staticMoveV.X, 0, false);
                            break;
                        default:
                            break;
                    }

                    // 拖动改变鼠标选择区域的时候，同比改变绘制对象的位置
                    foreach (var childItem in UserPaintObjects)
                    {
                        // Erasers, strokes, text highlights and removed items are skipped. Every
                        // other item is moved by the opposite of the delta: if the left edge moves
                        // right by 10, the item's Left and its Start and End X all drop by 10,
                        // keeping it in place on screen.
                        if (childItem.UserOperate == UserDrawOpreateType.Eresier || childItem.IsStroke || childItem.UserOperate == UserDrawOpreateType.TextHighlight || childItem.IsRemoved)
                        {
                            continue;
                        }
                        tempLeft = (double)(childItem.GetValue(InkCanvas.LeftProperty));
                        tempTop = (double)(childItem.GetValue(InkCanvas.TopProperty));
                        switch (control.PosionType)
                        {
                            case PointControlPosionEnum.LeftTopCorner:
                                childItem.Start = new Point(childItem.Start.X - staticMoveV.X, childItem.Start.Y - staticMoveV.Y);
                                childItem.End = new Point(childItem.End.X - staticMoveV.X, childItem.End.Y - staticMoveV.Y);

                                childItem.SetValue(InkCanvas.LeftProperty, tempLeft - staticMoveV.X);
                                childItem.SetValue(InkCanvas.TopProperty, tempTop - staticMoveV.Y);
                                break;
                            case PointControlPosionEnum.TopMiddle:
                                childItem.Start = new Point(childItem.Start.X, childItem.Start.Y - staticMoveV.Y);
                                childItem.End = new Point(childItem.End.X, childItem.End.Y - staticMoveV.Y);

                                childItem.SetValue(InkCanvas.TopProperty, tempTop - staticMoveV.Y);
                                break;
                            case PointControlPosionEnum.RightTopCorner:
                                // 矩形区域右上角调整后， Item 应该向下移动
                                childItem.Start = new Point(childItem.Start.X, childItem.Start.Y - staticMoveV.Y);
                                childItem.End = new Point(childItem.End.X, childItem.End.Y - staticMoveV.Y);

                                childItem.SetValue(InkCanvas.TopProperty, tempTop - staticMoveV.Y);
                                break;
                            case PointControlPosionEnum.LeftBottomCorner:
                                // 矩形区域左下角调整， Item 应该向右移动
                                childItem.Start = new Point(childItem.Start.X - staticMoveV.X, childItem.Start.Y);
                                childItem.End = new Point(childItem.End.X - staticMoveV.X, childItem.End.Y);

                                childItem.SetValue(InkCanvas.LeftProperty, tempLeft - staticMoveV.X);
                                break;
                            case PointControlPosionEnum.LeftMiddle:
                                // 矩形区域左边调整，Item 应该向右移动
                                childItem.Start = new Point(childItem.Start.X - staticMoveV.X, childItem.Start.Y);
                                childItem.End = new Point(childItem.End.X - staticMoveV.X, childItem.End.Y);

                                childItem.SetValue(InkCanvas.LeftProperty, tempLeft - staticMoveV.X);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Pressing Escape closes the window.
        /// </summary>
        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Each text change re-measures the text box so its item can grow to fit the content.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = (sender as TextBox);
                RefreshTextBox(textBox);
            }
        }

        /// <summary>
        /// The drawn item is found by matching its ID to the TextBox's Name.
        /// </summary>
        private void RefreshTextBox(TextBox textBox)
        {
            InkCanvasChildItem firstOrDefault = UserPaintObjects.Where(v => v != null && v.ID == textBox.Name).FirstOrDefault();
            if (textBox == null)
            {
                return;
            }
            // One line of text is measured with CRLF removed. The item's required height is that
            // line height times LineCount plus 10; with a 20-unit line and 3 lines, that is 70.
            var formattedText = new FormattedText(
                    textBox.Text.Replace("\r\n", ""),
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch),
                    textBox.FontSize,
                    textBox.Foreground);
            // The item grows when needed but never shrinks.
            if (firstOrDefault.Height < formattedText.Height * textBox.LineCount + 10)
            {
                firstOrDefault.Height = formattedText.Height * textBox.LineCount + 10;
            }
        }
        /// <summary>
        /// When focus leaves, the text box becomes borderless, read-only and ignores hit testing,
        /// and the drawing operation returns to Idle.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                var textBox = (sender as TextBox);
                if (textBox == null)
                {
                    return;
                }
                textBox.BorderBrush = new SolidColorBrush(Colors.Transparent);
                textBox.BorderThickness = new Thickness(0);
                textBox.IsReadOnly = true;
                textBox.IsHitTestVisible = false;

                UserOperate = UserDrawOpreateType.Idle;
            }
        }

        /// <summary>
        /// A double-click makes the text box editable again.
        /// </summary>
        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox == null)
            {
                return;
            }
            textbox.IsReadOnly = false;
        }

        /// <summary>
        /// Picks the fill color: both SelectedColor and StrokeBrush take the clicked Border's
        /// background.
        /// </summary>
        private void color1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                var border = sender as Border;
                maskViewModel.SelectedColor = border.Background as SolidColorBrush;
                maskViewModel.StrokeBrush = maskViewModel.SelectedColor;
                // 如果有图形被选中，那么修改颜色
                var first = UserPaintObjects.Where(vv => vv.IsUserSelected == true);
                // History is recorded before the color changes. The loop breaks after its first
                // pass, so at most the first selected item is recolored.
                foreach (var item in first)
                {
                    item.AddHistory(false);
                    item.UserHistoryOperate = UserHistoryOperateEnum.ChangeColor;
                    item.Brush = maskViewModel.SelectedColor;
                    item.StrokeBrush = maskViewModel.StrokeBrush;
                    // Items showing a rectangle get opacity 0.7; all others get 0.95.
                    item.Opacity = item.IsShowRect ? 0.7 : 0.95;
                    if (item.Content is Shape)
                    {
                        var tmepPath = item.Content as Shape;
                        tmepPath.Fill = maskViewModel.SelectedColor;
                        tmepPath.Stroke = maskViewModel.StrokeBrush;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Picks the pen color: SelectPenColor and StrokeBrush take the clicked Border's
        /// background, and SetDrawingAttributes is called before any selected item is changed.
        /// </summary>
        private void color2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                var border = sender as Border;
                maskViewModel.SelectPenColor = border.Background as SolidColorBrush;
                maskViewModel.StrokeBrush = maskViewModel.SelectPenColor;
                SetDrawingAttributes();
                var first = UserPaintObjects.Where(vv => vv.IsUserSelected == true);
                foreach (var item in first)
                {
                    item.AddHistory(false);
                    item.UserHistoryOperate = UserHistoryOperateEnum.ChangeColor;
                    item.Brush = maskViewModel.StrokeBrush;
                    item.StrokeBrush = maskViewModel.StrokeBrush;
                    item.Opacity = item.IsShowRect ? 0.7 : 0.95;
                    if (item.Content is Shape)
                    {
                        var tmepPath = item.Content as Shape;
                        // Rectangles and circles change only their outline; arrows and lines
                        // change both outline and fill; other shape kinds keep their brushes on
                        // the Shape itself.
                        switch (item.UserOperate)
                        {
                            case UserDrawOpreateType.AddRectangle:
                            case UserDrawOpreateType.AddCircle:
                                tmepPath.Stroke = item.StrokeBrush;
                                break;
                            case UserDrawOpreateType.DrawArrow:
                            case UserDrawOpreateType.StraightLine:
                            case UserDrawOpreateType.FreeLine:
                                tmepPath.Stroke = item.StrokeBrush;
                                tmepPath.Fill = item.StrokeBrush;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Switches to mosaic mode: the stroke brush is reset to the fill color, isClearBg is
        /// cleared, and SetModel is called with the Mosaic operation and editing mode None.
        /// </summary>
        private void btn_MoHu_Click(object sender, RoutedEventArgs e)
        {
            maskViewModel.StrokeBrush = maskViewModel.SelectedColor;
            isClearBg = false;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.Mosaic, InkCanvasEditingMode.None, true);

            // Records an analytics event with a fixed action ID and this handler's name as its
            // origin.
            TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
            {
                ActionId = "jx210014",
                Passive = "",
                FromPos = "MaskWindowNew.btn_MoHu_Click"
            });
        }

        /// <summary>
        /// Calls SetModel again with the current operation and editing mode, passing the same flags
        /// as the mosaic button.
        /// </summary>
        private void btn_SelectColor7LineStyle_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserOperate, userEditingMode, true);
        }


    }
}
