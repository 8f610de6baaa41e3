/*
 * Handles the mask window's toolbar clicks and rectangle dragging. Each tool button calls
 * SetModel, which clears the selection and sets the drag flag, cursor, background brushes, hit
 * testing, InkCanvas editing mode and UserOperate. After the rectangle drag mode is set,
 * mainPath_MouseMove moves the cut-out rectangle and mainCanvas together. It shifts child shapes
 * and ink strokes the opposite way so they keep their place on screen. Strokes are moved as one
 * block by selecting them all, taking their bounds, and applying a rect-to-rect matrix. The
 * ordering buttons swap the selected item's Order with a neighbour's under orderLocker.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Ink;
using SELMELIO.Controls;
using SELMELIO.Utilities;
using System.Windows.Shapes;
using SELMELIO.Controls.Adorners;
using System.Windows.Threading;
using System.Timers;
using SELMELIO.Enums;
using SELMELIO.Models;
using ZenlaNix.SpotLight.UserControls;
using SELMELIO.SpotLightLib.SpotLight.Behaviors;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using UserDrawOpreateType = SELMELIO.Enums.UserDrawOpreateType;
using System.Windows.Interactivity;
using ZenlaNix.SpotLight.ViewModel;
using SELMELIO.Windows;

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : Window, IDisposable
    {
        #region 按钮功能

        /// <summary>
        /// 灯光用户控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_LightControl_Click(object sender, RoutedEventArgs e)
        {
            // Only Button senders are handled: Tag holds the light state as "1" or "0", and each
            // click flips it along with the mask fill and the icon glyph.
            if ((sender as Button) is Button)
            {
                Button btn = sender as Button;
                string im = btn.Tag.ToString();
                if (im == "1")
                {
                    mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;
                    btn.Tag = "0";
                    btn.Content = "\xE615";
                }
                // im was read before Tag changed above, so only one branch runs per click; any Tag
                // other than "1" or "0" leaves everything unchanged.
                if (im == "0")
                {
                    mainPath.Fill = this.Resources["pathBGNormal"] as SolidColorBrush;
                    btn.Tag = "1";
                    btn.Content = "\xE6E4";
                }
            }
        }
        /// <summary>
        /// 绘制自由画笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_Draw_Click(object sender, RoutedEventArgs e)
        {
            // The pen is set up only while the view model reports the draw tool as checked;
            // otherwise the click keeps the current mode.
            if (maskViewModel.IsDrawChecked)
            {
                maskViewModel.StrokeBrush = maskViewModel.SelectPenColor;
                // Copies LineWidth and SelectPenColor into the canvas defaults and drops the
                // mohuGuid property data, so the next strokes are plain pen strokes.
                SetDrawingAttributes();
                userEditingMode = InkCanvasEditingMode.Ink;
                SetModel(false, false, Cursors.Pen, UserDrawOpreateType.Free, InkCanvasEditingMode.Ink);
                // UserOperate has just been set to Free by SetModel, so that value is what gets
                // passed here.
                ReSetSelectOperate(this.UserOperate, null);
            }
        }
        /// <summary>
        /// 绘制聚光灯线条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_spotline_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.SpotLineLight, InkCanvasEditingMode.None);
        }
        /// <summary>
        /// 绘制椭圆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_drawEllp_Click(object sender, RoutedEventArgs e)
        {
            // The editing mode defaults to None, so the InkCanvas collects no ink while this shape
            // tool is active.
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.EllipseLight);
        }
        /// <summary>
        /// 绘制矩形
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_drawRect_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.RectLight);
        }

        /// <summary>
        /// 绘制箭头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_drawArrow_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.Arrow);
        }
        /// <summary>
        /// 绘制直线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_lineStyle_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow,
            UserDrawOpreateType.StraightLineDark);
        }
        /// <summary>
        /// 拖动PDF
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btn_DragPdfMove_Click(object sender, RoutedEventArgs e)
        {
            // With isPDFDrag, SetModel turns off hit testing on mainCanvas so the mouse reaches
            // what lies under it; marking the event handled stops further routing.
            SetModel(true, false);
            e.Handled = true;
        }


        /// <summary>
        /// 路径填充，支持用户拖动矩形选择框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
  
        private void mainPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A rectangle drag can begin only once the rectangle is complete and the view is not
            // scaled; SetModel(false, true) sets isUserDragMoveRect, which the move handler
            // checks.
            if (!isDrawRectCompleted || isScaled)
                return;
            SetModel(false, true);
            e.Handled = true;
        }
        private void mainPath_MouseMove(object sender, MouseEventArgs e)
        {
            if (isUserDragMoveRect)
            {
                if (e.LeftButton == MouseButtonState.Pressed && e.Source is System.Windows.Shapes.Path)
                {
                    // A press that started inside the ink canvas must not move the rectangle.
                    if (isClickInInkCanvas)
                        return;
                    Point ps = e.GetPosition(rootCanvas);
                    Vector vectorPos = new Vector(ps.X, ps.Y);
                    // va is previous minus current position, the opposite of the mouse motion:
                    // from (100,100) to (110,95) gives va = (-10,5), so subtracting it moves both
                    // corners by (+10,-5). Storing the new position makes each move event
                    // incremental.
                    Vector va = Vector.Subtract(this.vectorDragStart, vectorPos);
                    this.vectorDragStart = vectorPos;
                    drawRectStartPoint.X -= va.X;
                    drawRectStartPoint.Y -= va.Y;
                    drawRectEndPoint.X -= va.X;
                    drawRectEndPoint.Y -= va.Y;
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    // Excluding the rectangle from the full geometry leaves a hole in the mask
                    // where the rectangle now sits.
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                    RefreshTooBarPosion(drawRectEndPoint);
                    //同时修改画布起点和范围
                    mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                    mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                    mainCanvas.Width = drawRect.Rect.Width;
                    mainCanvas.Height = drawRect.Rect.Height;
                    //处理绘制对象的位置偏移
                    double ol = 0;
                    double ot = 0;
                    // Child positions are relative to mainCanvas, which just moved by the mouse
                    // delta, so adding va (the opposite delta) to non-free, non-removed items
                    // keeps them fixed on screen.
                    foreach (var item in UserPaintObjects)
                    {
                        if (item.UserOperate != UserDrawOpreateType.Free && item.IsRemoved == false)
                        {
                            ol = (double)item.GetValue(InkCanvas.LeftProperty);
                            ot = (double)item.GetValue(InkCanvas.TopProperty);
                            item.Start = new Point(item.Start.X + va.X, item.Start.Y + va.Y);
                            item.End = new Point(item.End.X + va.X, item.End.Y + va.Y);
                            item.SetValue(InkCanvas.LeftProperty, ol + va.X);
                            item.SetValue(InkCanvas.TopProperty, ot + va.Y);
                        }
                    }
                    //处理自由绘制曲线的位置偏移
                    UpdateStrokesLocation(-va.X, -va.Y);//绘制线条位置偏移
                    AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, isUpdate: true);
                }
            }
        }

        private void btn_SelectMode_Click(object sender, RoutedEventArgs e)
        {
            // Leaves UserOperate at the enum's default value and the editing mode at None,
            // clearing any selection.
            SetModel(false, false, Cursors.Arrow);
        }

        private void btn_orderFont_Click(object sender, RoutedEventArgs e)
        {
            lock (orderLocker)
            {
                e.Handled = true;
                // Only the first selected, non-removed item is reordered.
                InkCanvasChildItem selectObj = (from m in this.UserPaintObjects where m != null && m.IsUserSelected == true && m.IsRemoved == false select m).FirstOrDefault();
                if (selectObj == null)
                    return;
                // Order 1 is the front limit. Otherwise the item swaps with the one whose Order is
                // one lower: Order 3 with Order 2 gives the selected item 2 and the neighbour 3.
                if (selectObj.Order == 1)
                    return;
                InkCanvasChildItem tempItem3 = (from v in this.UserPaintObjects where v.Order == (selectObj.Order - 1) && v.IsRemoved == false select v).FirstOrDefault();
                if (tempItem3 == null)
                    return;
                // TargetId and AddHistory run before the swap, so the history entry is made while
                // both Order values are still unchanged.
                selectObj.TargetId = tempItem3.ID;
                selectObj.AddHistory(false);
                int tempOrder3 = selectObj.Order;
                selectObj.Order = tempItem3.Order;
                tempItem3.Order = tempOrder3;
            }
        }

        private void btn_orderBack_Click(object sender, RoutedEventArgs e)
        {
            lock (orderLocker)
            {
                e.Handled = true;
                InkCanvasChildItem selectObj = null;
                selectObj = (from m in this.UserPaintObjects where m != null && m.IsUserSelected == true && m.IsRemoved == false select m).FirstOrDefault();
                if (selectObj == null)
                    return;
                // No upper bound is checked; when no live item has Order + 1, nothing changes.
                var tempItem4 = (from v in this.UserPaintObjects where v.Order == (selectObj.Order + 1) && v.IsRemoved == false select v).FirstOrDefault();
                if (tempItem4 == null)
                    return;
                selectObj.TargetId = tempItem4.ID;
                selectObj.AddHistory(false);
                int tempOrder4 = selectObj.Order;
                selectObj.Order = tempItem4.Order;
                tempItem4.Order = tempOrder4;
            }

        }

        private void btn_Rubber_Click(object sender, RoutedEventArgs e)
        {
            // A new group id is created before erasing starts.
            mainCanvas.CreateNewGroupId();
            maskViewModel.IsRubberChecked = true;
            if (maskViewModel.IsRubberChecked)
            {
                SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.Rubber, InkCanvasEditingMode.EraseByPoint);
            }
            // ForceCursor makes the canvas cursor override its children's. The eraser image is
            // loaded from the application base directory, and UpdateCursor applies it at once.
            mainCanvas.ForceCursor = true;
            mainCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSourceToBitmap(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/eraser.png", UriKind.RelativeOrAbsolute)));
            System.Windows.Input.Mouse.UpdateCursor();
            // Points within a 50-wide, 70-high rectangle under the eraser are removed in
            // EraseByPoint mode.
            RectangleStylusShape rectEraserShape = new RectangleStylusShape(50, 70);
            mainCanvas.EraserShape = rectEraserShape;
        }

        private void btn_MoHu2_Click(object sender, RoutedEventArgs e)
        {
            // isClearBg is set before SetModel switches to ClearBg with no ink collection.
            this.isClearBg = true;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.ClearBg, InkCanvasEditingMode.None);
        }
        #endregion
        #region 功能方法

        #region 显示隐藏矩形区域控制点
        /// <summary>
        /// 显示和隐藏边缘控制点
        /// </summary>
        /// <param name="visibility"></param>
        internal void ShowOrHidePointControl(Visibility visibility = Visibility.Visible)
        {
            // If any of the eight handles is missing, nothing is changed.
            if (this.pointControlLeftTop == null || this.pointControlTop == null || this.pointControlRightTop == null || this.pointControlRight == null || this.pointControlBottomRight == null || this.pointControlBottom == null || this.pointControlBottomLeft == null || this.pointControlLeft == null)
                return;
            // Opacity is used instead of Visibility, so hidden handles keep their layout and can
            // still be hit-tested. Any value other than Visible, including Collapsed, gives 0.
            this.pointControlLeftTop.Opacity = this.pointControlTop.Opacity = this.pointControlRightTop.Opacity = this.pointControlRight.Opacity = this.pointControlBottomRight.Opacity = this.pointControlBottom.Opacity = this.pointControlBottomLeft.Opacity = this.pointControlLeft.Opacity = visibility == Visibility.Visible ? 1 : 0;
        }
        #endregion

        /// <summary>
        /// 图层位置变动时，绘制的线条位置测试
        /// </summary>
        /// <param name="offsetX">偏移方向及大小</param>
        /// <param name="offsetY">偏移方向及大小</param>
        private void UpdateStrokesLocation(double offsetX, double offsetY, bool isScale = false)
        {
            // With no strokes there is nothing to move.
            if (mainCanvas.Strokes.Count > 0)
            {
                // Offsets are scaled by the X and Y factors of the device transform: an offset of
                // 10 with a factor of 1.5 becomes 15.
                if (isScale)//如果是绘图及UI布局进行了拉伸变形，需要同时让坐标点进行相关变化
                {
                    var matrix = VisualHelper.GetTransformToDevice(this);
                    offsetX = offsetX * matrix.M11;
                    offsetY = offsetY * matrix.M22;
                }
                // Selecting every stroke gives their combined bounds. The target rect keeps that
                // size and moves by minus the offsets: bounds at (200,100) with offsets (-10,5) go
                // to (210,95).
                mainCanvas.Select(mainCanvas.Strokes);
                var selectionBounds = mainCanvas.GetSelectionBounds();
                double left = selectionBounds.Location.X;
                double top = selectionBounds.Location.Y;
                double width = selectionBounds.Width;
                double height = selectionBounds.Height;
                var newRect = new Rect();
                var newPoint = new Point();
                newPoint.X = selectionBounds.Location.X - offsetX;
                newPoint.Y = selectionBounds.Location.Y - offsetY;
                newRect.Location = newPoint;
                newRect.Width = width;
                newRect.Height = height;
                MoveSelection(selectionBounds, newRect);
            }
        }

        public void MoveSelection(Rect previousRect, Rect newRect)
        {
            // The matrix maps previousRect onto newRect. For equal sizes the scale is 1 and the
            // translation is the location difference.
            Matrix matrix = MapRectToRect(newRect, previousRect);
            if (mainCanvas.Strokes.Count > 0)
            {
                TransformStrokes(mainCanvas.Strokes, matrix);
            }
            mainCanvas.BringIntoView(newRect);
            // Moving strokes leaves the canvas in None mode whatever tool was active; the
            // userEditingMode field is not touched.
            mainCanvas.EditingMode = InkCanvasEditingMode.None;
        }
        private static Matrix MapRectToRect(Rect target, Rect source)
        {
            // Scale is target over source size, and the translation is chosen so source.Left lands
            // on target.Left: source left 200, target left 210, same width, gives scale 1 and newX
            // 10. A source with zero width or height makes the division produce an infinite or NaN
            // factor.
            double scaleX = target.Width / source.Width;
            double newX = target.Left - (scaleX * source.Left);

            double scaleY = target.Height / source.Height;
            double newY = target.Top - (scaleY * source.Top);

            return new Matrix(scaleX, 0, 0, scaleY, newX, newY);
        }

        /// <summary>
        /// This method perfroms the provided matrix transformation on the 
        /// entirety of the input StrokeCollection
        /// </summary>
        internal void TransformStrokes(StrokeCollection strokes, Matrix matrix)
        {
            // Passing false leaves the stylus tip shape untransformed, so pen thickness stays the
            // same while points move.
            strokes.Transform(matrix, false);//参照https://msdn.microsoft.com/zh-cn/library/ms744826(v=vs.110).aspx
        }

        /// <summary>
        /// 设置操作状态
        /// </summary>
        /// <param name="isPDFDrag"></param>
        private void SetModel(bool isPDFDrag, bool isRectDrag, Cursor cursor = null, UserDrawOpreateType opreateType = default(UserDrawOpreateType), InkCanvasEditingMode editingMode = InkCanvasEditingMode.None, bool isClearSelect = true)
        {
            // The selection is cleared even in show mode. Show mode then returns, leaving cursor,
            // editing mode and UserOperate as they were.
            if (isClearSelect)
            {
                this.isSelected = false;
                //清除框选状态
                foreach (var item in UserPaintObjects.Where(v => v.IsUserSelected == true))
                {
                    item.IsUserSelected = false;
                }
            }
            if (maskViewModel.IsShowMode)
            {
                return;
            }
            this.isRevertOpt = false;
            // There are three cases. PDF drag uses a hand cursor and turns hit testing off.
            // Rectangle drag uses SizeAll with hit testing on. Otherwise the given cursor is used,
            // or Hand when none is passed. Backgrounds change only in the temporary model.
            if (isPDFDrag)
            {
                this.isUserDragMoveRect = false;
                this.mainCanvas.Cursor = Cursors.Hand;
                if (maskViewModel.IsTempModel)
                {
                    mainCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                    rootCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;
                }
                mainCanvas.IsHitTestVisible = false;
                this.userEditingMode = editingMode;
                this.mainCanvas.EditingMode = editingMode;
                this.UserOperate = opreateType;
            }
            else
            {
                if (isRectDrag)
                {
                    this.isUserDragMoveRect = true;
                    this.mainCanvas.Cursor = Cursors.SizeAll;
                    if (maskViewModel.IsTempModel)
                    {
                        mainCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                        rootCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                    }
                    mainCanvas.IsHitTestVisible = true;
                    this.userEditingMode = editingMode;
                    this.mainCanvas.EditingMode = editingMode;
                    this.UserOperate = opreateType;
                }
                else
                {
                    this.isUserDragMoveRect = false;
                    this.mainCanvas.Cursor = Cursors.Arrow;
                    // Edit model alone leaves the backgrounds unchanged; only the temporary model
                    // swaps them.
                    if (maskViewModel.IsTempModel || maskViewModel.IsEditModel)
                    {
                        if (maskViewModel.IsTempModel)
                        {
                            mainCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                            rootCanvas.Background = this.Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                        }
                    }
                    mainCanvas.IsHitTestVisible = true;
                    this.mainCanvas.Cursor = cursor == null ? Cursors.Hand : cursor;
                    this.userEditingMode = editingMode;
                    this.mainCanvas.EditingMode = editingMode;
                    this.UserOperate = opreateType;
                }
            }
            // tempDrawOperateType mirrors the operation just set, including on the drag paths.
            this.tempDrawOperateType = UserOperate;
        }
        /// <summary>
        /// 设置笔刷属性
        /// </summary>
        void SetDrawingAttributes()
        {
            tempDa = mainCanvas.DefaultDrawingAttributes;
            tempDa.Width = this.maskViewModel.LineWidth;
            tempDa.Height = this.maskViewModel.LineWidth;
            // The color is taken by parsing SelectPenColor's string form, so that string must be
            // one ColorConverter accepts, such as #FFFF0000; otherwise ConvertFromString throws.
            tempDa.Color = (Color)ColorConverter.ConvertFromString(maskViewModel.SelectPenColor.ToString());
            //绘制普通涂鸦
            if (tempDa.ContainsPropertyData(mohuGuid))
            {
                tempDa.RemovePropertyData(mohuGuid);
            }

            mainCanvas.DefaultDrawingAttributes = tempDa;
        }

        #endregion
    }
}
