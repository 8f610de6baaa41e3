/*
 * Handles the mask window's toolbar clicks and the dragging of its highlighted rectangle. The main
 * pieces are revert, zoom, mode switching through SetModel, dimming the mask, moving the rectangle
 * together with its annotations, and moving a numbered annotation one place forward. The shared
 * state is the UserPaintObjects history list. Each entry is a VisualObjectModel tagged with a
 * UserHistoryOperate kind, and revert pops the newest entry and, for most kinds, restores the
 * previous entry whose ID matches the popped entry's SourceId. The numbers shown in ShowOrder
 * labels are renumbered on paint undo, delete undo and reorder so that visible numbered items keep
 * consecutive orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Windows.View;
using SELMELIO.Models.Interface;
using SELMELIO.Enums;
using System.Windows.Input;
using SELMELIO.Magnifier.SpotLight.UserControls;
using System.Threading;
using System.Threading.Tasks;
using SELMELIO.Models;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindow : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        /// <summary>
        /// 用户擦除操作
        /// </summary>
        private void btn_Revert_Click(object sender, RoutedEventArgs e)
        {
            // Clears the toggle straight away so revert acts like a push button and shows no
            // checked state after each click.
            btn_Revert.IsChecked = false;
            if (UserPaintObjects.Count == 0)
                return;
            else
            {
                // When baseObjectCount is positive, that many leading entries are never undone:
                // with baseObjectCount 3, a list of 3 entries returns here, and a list of 4 undoes
                // the fourth.
                if (baseObjectCount > 0 && UserPaintObjects.Count == baseObjectCount) 
                    return;
                // Each click undoes only the newest history entry.
                var last = this.UserPaintObjects.LastOrDefault();
                if (last == null)
                    return;

                // SourceId on a history entry is matched against ID on earlier entries, which lets
                // the cases below find the state the object had before this step.
                string id = last.SourceId;
                switch (last.UserHistoryOperate)
                {
                    // Paint undoes a newly drawn object: its visual and its history entry are
                    // removed outright rather than hidden.
                    case UserHistoryOperateEnum.Paint:
                        {
                            mainCanvas.Children.Remove(last.VisualObject);
                            // A numbered object also loses its label, and the gap it leaves is
                            // closed. With visible numbered items 1, 2, 3 and 4, undoing number 2
                            // turns 3 and 4 into 2 and 3. The removed item itself is skipped
                            // because its Order is not greater than curOrder.
                            if (last.IsShowRect && last.ShowOrder != null)
                            {
                                var curOrder = last.Order;
                                mainCanvas.Children.Remove(last.ShowOrder);
                                foreach (var item in UserPaintObjects)
                                {
                                    if (item.IsShowRect && !item.IsRemoved && item.IsVisivile)
                                    {
                                        if (item.Order > curOrder)
                                        {
                                            item.Order = item.Order - 1;
                                            item.ShowOrder.Text = $"{item.Order}";
                                        }
                                    }
                                }
                            }
                            UserPaintObjects.Remove(last);
                            break;
                        }
                    // Undoes an ink stroke entry by taking its stroke off the canvas; isRevertOpt
                    // is set before the Strokes collection changes so the change is flagged as
                    // coming from revert.
                    case UserHistoryOperateEnum.DeleteStroke:
                        {
                            isRevertOpt = true;
                            mainCanvas.Strokes.Remove(last.Stroke);
                            UserPaintObjects.Remove(last);
                            break;
                        }
                    // The entry records a stroke that had been taken off the canvas, so revert
                    // adds the same Stroke instance back.
                    case UserHistoryOperateEnum.RevertRemoveStroke:
                        {
                            isRevertOpt = true;
                            mainCanvas.Strokes.Add(last.Stroke);
                            UserPaintObjects.Remove(last);
                            break;
                        }
                    // A deleted object was only hidden, so undo makes it visible again. When the
                    // newest entry is a copy, it is dropped and the latest entry with the original
                    // ID is restored in its place.
                    case UserHistoryOperateEnum.Delete:
                        {
                            if (last.IsCopyModel)
                            {
                                UserPaintObjects.Remove(last);
                                last = UserPaintObjects.Where(a => a.ID == id).LastOrDefault();
                            }
                            if (last == null)
                                return;
                            last.VisualObject.Visibility = Visibility.Visible;
                            if (last.ShowOrder != null)
                            {
                                last.ShowOrder.Visibility = Visibility.Visible;
                                // int.Parse throws if the label text is not an integer.
                                var curOrder = int.Parse(last.ShowOrder.Text);

                                // Reinserting pushes every other visible numbered item at or above
                                // the restored order up by one. Restoring order 2 among items
                                // numbered 1, 2 and 3 gives 1, 3 and 4 around the restored 2.
                                foreach (var item in UserPaintObjects)
                                {
                                    if (!item.Equals(last) && item.IsShowRect && item.IsVisivile)
                                    {
                                        if (item.Order >= last.Order)
                                        {
                                            item.Order++;
                                            item.ShowOrder.Text = $"{item.Order}";
                                        }
                                    }
                                }
                            }
                            last.IsRemoved = false;
                            last.IsVisivile = true;
                            break; ;
                        }
                    // Undoes a colour change by dropping the entry and reapplying the Brush of the
                    // previous entry for the same object, choosing which brush properties to set
                    // by the kind of shape drawn.
                    case UserHistoryOperateEnum.HighLightChanged:
                        {
                            UserPaintObjects.Remove(last);
                            var lastPaintObj = UserPaintObjects.Where(a => a.ID == id).LastOrDefault();
                            if (lastPaintObj == null)
                                return;
                            lastPaintObj.IsVisivile = true;
                            switch (lastPaintObj.UserOperate)
                            {
                                case UserDrawOpreateType.DrawBrush:
                                    {
                                        var _visual = lastPaintObj.VisualObject as System.Windows.Shapes.Rectangle;
                                        if (_visual == null)
                                            return;
                                        // Opacity is 1 in temp model; otherwise it is 0.7 for
                                        // numbered rectangles and 0.95 for others.
                                        _visual.Opacity = maskViewModel.IsTempModel ? 1 : lastPaintObj.IsShowRect ? 0.7d : 0.95d;
                                        _visual.Fill = lastPaintObj.Brush;
                                        _visual.Stroke = lastPaintObj.Brush;
                                        break;
                                    }
                                case UserDrawOpreateType.DrawSingleArrow:
                                case UserDrawOpreateType.DrawDoubleArrow:
                                case UserDrawOpreateType.DrawSingleDoubleArrow:
                                    {
                                        // Arrow paths get both Fill and Stroke reset, while
                                        // circles and rectangles below get only Stroke.
                                        var _visual = lastPaintObj.VisualObject as Path;
                                        if (_visual == null)
                                            return;
                                        _visual.Fill = lastPaintObj.Brush;
                                        _visual.Stroke = lastPaintObj.Brush;
                                    }
                                    break;
                                case UserDrawOpreateType.DrawCircle:
                                case UserDrawOpreateType.DrawRect:
                                    {
                                        var _path = lastPaintObj.VisualObject as Shape;
                                        if (_path == null)
                                            return;
                                        _path.Stroke = lastPaintObj.Brush;
                                    }
                                    break;
                                case UserDrawOpreateType.DrawTxt:
                                    {
                                        // Text boxes carry their colour in Foreground.
                                        var _visual = lastPaintObj.VisualObject as TextBox;
                                        if (_visual == null)
                                            return;
                                        _visual.Foreground = lastPaintObj.Brush;
                                    }
                                    break;
                                default: break;
                            }
                        }
                        break;
                    // Undoes a move or resize by restoring the geometry stored in Start and End of
                    // the previous entry for this object.
                    case UserHistoryOperateEnum.MoveImage:
                        {
                            UserPaintObjects.Remove(last);
                            last = UserPaintObjects.Where(a => a.ID == id).LastOrDefault();
                            if (last == null)
                                return;

                            last.IsVisivile = true;
                            // A Path is sized to the Start–End box plus 30 and shifted up and left
                            // by 15. For Start (100,40) and End (60,80), width and height become
                            // 70, left becomes 45 and top becomes 25.
                            if (last.VisualObject is System.Windows.Shapes.Path)
                            {
                                var path = last.VisualObject as Path;
                                if (path == null)
                                    return;
                                path.Width = Math.Abs(last.Start.X - last.End.X);
                                path.Height = Math.Abs(last.Start.Y - last.End.Y);

                                var oriX = last.Start.X > last.End.X ? last.End.X : last.Start.X;

                                path.Width += 30;
                                oriX -= 15;


                                var oriY = last.Start.Y > last.End.Y ? last.End.Y : last.Start.Y;
                                path.Height += 30;
                                oriY -= 15;

                                path.SetValue(InkCanvas.TopProperty, oriY);
                                path.SetValue(InkCanvas.LeftProperty, oriX);
                            }
                            else
                            {
                                // Other shapes take their size from Start and End and are placed
                                // with Start as the top-left corner; the number label sits 1 px
                                // inside that corner.
                                last.VisualObject.Width = Math.Abs(last.End.X - last.Start.X);
                                last.VisualObject.Height = Math.Abs(last.End.Y - last.Start.Y);

                                if (last.IsShowRect)
                                {
                                    if (last.ShowOrder != null)
                                    {
                                        last.ShowOrder.SetValue(InkCanvas.LeftProperty, last.Start.X + 1);
                                        last.ShowOrder.SetValue(InkCanvas.TopProperty, last.Start.Y + 1);
                                    }
                                }

                                last.VisualObject.SetValue(InkCanvas.LeftProperty, last.Start.X);
                                last.VisualObject.SetValue(InkCanvas.TopProperty, last.Start.Y);
                            }

                            break;
                        }
                    // Restores geometry the same way as MoveImage, from the previous entry's Start
                    // and End.
                    case UserHistoryOperateEnum.MoveImageOut:
                        {
                            UserPaintObjects.Remove(last);
                            last = UserPaintObjects.Where(a => a.ID == id).LastOrDefault();
                            if (last == null)
                                return;

                            last.IsVisivile = true;
                            if (last.VisualObject is System.Windows.Shapes.Path)
                            {
                                var path = last.VisualObject as Path;
                                if (path == null)
                                    return;
                                path.Width = Math.Abs(last.Start.X - last.End.X);
                                path.Height = Math.Abs(last.Start.Y - last.End.Y);

                                var oriX = last.Start.X > last.End.X ? last.End.X : last.Start.X;

                                path.Width += 30;
                                oriX -= 15;


                                var oriY = last.Start.Y > last.End.Y ? last.End.Y : last.Start.Y;
                                path.Height += 30;
                                oriY -= 15;



                                path.SetValue(InkCanvas.TopProperty, oriY);
                                path.SetValue(InkCanvas.LeftProperty, oriX);
                            }
                            else
                            {
                                last.VisualObject.Width = Math.Abs(last.End.X - last.Start.X);
                                last.VisualObject.Height = Math.Abs(last.End.Y - last.Start.Y);

                                if (last.IsShowRect)
                                {
                                    if (last.ShowOrder != null)
                                    {
                                        last.ShowOrder.SetValue(InkCanvas.LeftProperty, last.Start.X + 1);
                                        last.ShowOrder.SetValue(InkCanvas.TopProperty, last.Start.Y + 1);
                                    }
                                }

                                last.VisualObject.SetValue(InkCanvas.LeftProperty, last.Start.X);
                                last.VisualObject.SetValue(InkCanvas.TopProperty, last.Start.Y);
                            }

                            break;
                        }
                    // Undoes a reorder by swapping orders back. last.Order holds the order the
                    // moved item gained, and target still holds the one it gave up. If item 3
                    // moved forward past item 2, then last.Order is 2 and target has 3, and the
                    // swap gives cur 3 and target 2 again.
                    case UserHistoryOperateEnum.BackOrder:
                    case UserHistoryOperateEnum.ForwardOrder:
                        {
                            UserPaintObjects.Remove(last);
                            string targetId = last.TargetId;
                            var cur = UserPaintObjects.Where(v => v.ID == id).LastOrDefault();
                            var target = UserPaintObjects.Where(v => v.ID == targetId).LastOrDefault();
                            if (cur == null || target == null)
                                return;
                            else
                            {
                                int t = last.Order;
                                cur.IsVisivile = true;
                                cur.Order = target.Order;
                                target.Order = t;
                                cur.ShowOrder.Text = $"{cur.Order}";
                                target.ShowOrder.Text = $"{target.Order}";
                            }
                        }
                        break;
                    // Restores line thickness, kept in TextSize, for circles, rectangles, double
                    // arrows and single-double arrows; for other kinds only IsVisivile is set.
                    case UserHistoryOperateEnum.SizeTxt:
                        {
                            UserPaintObjects.Remove(last);
                            last = UserPaintObjects.Where(a => a.ID == id).LastOrDefault();
                            if (last == null)
                                return;
                            last.IsVisivile = true;
                            if (last.UserOperate == UserDrawOpreateType.DrawCircle || last.UserOperate == UserDrawOpreateType.DrawRect
                                || last.UserOperate == UserDrawOpreateType.DrawDoubleArrow || last.UserOperate == UserDrawOpreateType.DrawSingleDoubleArrow)
                            {
                                var _visual = last.VisualObject as Shape;
                                if (_visual == null)
                                    return;
                                _visual.StrokeThickness = last.TextSize;
                            }
                        }
                        break;
                    // Restores a text box's font size from TextSize and then passes the box to
                    // RefreshTextBox.
                    case UserHistoryOperateEnum.TxtFontSize:

                        UserPaintObjects.Remove(last);
                        last = UserPaintObjects.Where(a => a.ID == id).LastOrDefault();
                        if (last == null)
                            return;
                        last.IsVisivile = true;
                        if (last.UserOperate == UserDrawOpreateType.DrawTxt)
                        {
                            var _visual = last.VisualObject as TextBox;
                            if (_visual == null)
                                return;
                            _visual.FontSize = last.TextSize;
                            RefreshTextBox(_visual);
                        }

                        break;
                    // Restores the text box's font family from the previous entry's TextFamily.
                    case UserHistoryOperateEnum.TxtFontFamilyName:
                        {
                            UserPaintObjects.Remove(last);
                            last = UserPaintObjects.Where(a => a.ID == id).LastOrDefault();
                            if (last == null)
                                return;
                            last.IsVisivile = true;
                            if (last.UserOperate == UserDrawOpreateType.DrawTxt)
                            {
                                var _visual = last.VisualObject as TextBox;
                                if (_visual == null)
                                    return;
                                _visual.FontFamily = last.TextFamily;
                            }
                        }
                        break;
                    // Any other kind is undone like a plain paint, with the visual and entry
                    // removed but no order renumbering.
                    default:
                        mainCanvas.Children.Remove(last.VisualObject);
                        UserPaintObjects.Remove(last);
                        break;
                }
            }


        }
        /// <summary>
        /// 用户放大普通模式
        /// </summary>

        private void btn_Scale_Click(object sender, RoutedEventArgs e)
        {
            // Zoom needs a finished highlight rectangle and runs once; isScaled blocks further
            // clicks until it is reset.
            if (!isDrawRectCompleted)
                return;
            //防止重复点击
            if (isScaled)
                return;
            maskViewModel.IsOperateChecked = false;
            // Leaves eraser mode before zooming by unchecking the rubber button and clearing the
            // operation.
            if (UserOperate == UserDrawOpreateType.DrawBrushRubber)
            {
                maskViewModel.IsRubberChecked = false;
                UserOperate = UserDrawOpreateType.NoOpreate;
            }
            // Set before anything is dispatched so a second click during the zoom returns at the
            // guard above.
            isScaled = true;
            if (maskViewModel.IsTempModel)
            {
                btn_operate.IconText = "\ue6fd";
                btn_operate.ToolTip = "演示";
            }
            SetModel(false, false, System.Windows.Input.Cursors.Arrow, this.UserOperate, userEditingMode, true);

            ShowOrHidePointControl(Visibility.Collapsed);
            coverUc.Visibility = Visibility.Visible;
            IsScalCompleted = false;
            // The rectangle's corners are converted to screen coordinates and passed to
            // WhenUserClickZoomInHandler. BeginInvoke queues this to run after the current click
            // handler has finished.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Windows.Point _sp = rootCanvas.PointToScreen(drawRectStartPoint);
                System.Windows.Point _ep = rootCanvas.PointToScreen(drawRectEndPoint);
                WhenUserClickZoomInHandler?.Invoke(this, new FullScreenEventArgs(_sp, _ep));
            }));

            isScaleOperate = true;
            // A worker task polls IsScalCompleted every 50 ms, and its continuation goes back to
            // the dispatcher at Render priority to clear isScaleOperate and raise
            // MoveCenterHandler with the corners' screen points. If the flag never turns true, the
            // task keeps polling and MoveCenterHandler is not raised.
            Task.Factory.StartNew(() =>
            {
                while (!IsScalCompleted)
                {
                    Thread.Sleep(50);
                }
            }).ContinueWith(t =>
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    isScaleOperate = false;
                    MoveCenterHandler?.Invoke(rootCanvas.PointToScreen(drawRectStartPoint), rootCanvas.PointToScreen(drawRectEndPoint), this);
                }), System.Windows.Threading.DispatcherPriority.Render);
            });
        }


        /// <summary>
        /// 用户关闭
        /// </summary>

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // The history is emptied before the window closes.
            UserPaintObjects.Clear();
            Close();
        }

 
        /// <summary>
        /// The button's Tag tracks the mask shade: "1" switches the fill to pathBGDark and "0"
        /// switches it back to pathBGNormal, flipping Tag and the glyph each time. Any other Tag
        /// value leaves everything unchanged, and Tag must be non-null for ToString.
        /// </summary>
        private void btn_LightControl_Click(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.Button)
            {
                System.Windows.Controls.Button _btn = sender as System.Windows.Controls.Button;
                string tagIndex = _btn.Tag.ToString();
                if (tagIndex == "1")
                {
                    mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;
                    _btn.Tag = "0";
                    _btn.Content = "\ue615";
                }
                else if (tagIndex == "0")
                {
                    mainPath.Fill = this.Resources["pathBGNormal"] as SolidColorBrush;
                    _btn.Tag = "1";
                    _btn.Content = "\ue6e4";
                }
            }
        }
        /// <summary>
        /// 用户画笔模式
        /// </summary>

        private void btn_Draw_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the draw toggle has just been checked. Drawing attributes are set
            // before the mode changes so new ink uses them, and userEditingMode is stored so later
            // SetModel calls, such as the one in zoom, reuse Ink.
            if (this.maskViewModel.IsDrawChecked)
            {
                SetDrawingAttributes();
                this.userEditingMode = InkCanvasEditingMode.Ink;
                this.SetModel(false, false,System.Windows.Input.Cursors.Pen, UserDrawOpreateType.Draw, InkCanvasEditingMode.Ink,true);
                ReSetSelectOperate(UserOperate);
            }
        }

        /// <summary>
        /// 用户再此绘制聚光灯
        /// </summary>

        private void btn_spotline_Click(object sender, RoutedEventArgs e)
        {
            // The spotlight button selects DrawDoubleArrow with no ink editing; the shape buttons
            // below each select their own operation the same way.
            this.SetModel(false, false, System.Windows.Input.Cursors.Arrow, UserDrawOpreateType.DrawDoubleArrow, InkCanvasEditingMode.None,true);
        }

        /// <summary>
        /// 用户绘制椭圆模式
        /// </summary>

        private void btn_drawEllp_Click(object sender, RoutedEventArgs e)
        {
            this.SetModel(false, false, System.Windows.Input.Cursors.Arrow, UserDrawOpreateType.DrawCircle, InkCanvasEditingMode.None,true);
        }

        /// <summary>
        /// 用户绘制矩形模式
        /// </summary>

        private void btn_drawRect_Click(object sender, RoutedEventArgs e)
        {
            this.SetModel(false, false, System.Windows.Input.Cursors.Arrow, UserDrawOpreateType.DrawRect, InkCanvasEditingMode.None, true);
        }

        /// <summary>
        /// 用户绘制箭头模式
        /// </summary>

        private void btn_drawArrow_Click(object sender, RoutedEventArgs e)
        {
            this.SetModel(false, false, System.Windows.Input.Cursors.Arrow, UserDrawOpreateType.DrawSingleArrow, InkCanvasEditingMode.None, true);
        }

        /// <summary>
        /// 用户自定义画线样式
        /// </summary>

        private void btn_lineStyle_Click(object sender, RoutedEventArgs e)
        {
            this.SetModel(false, false, System.Windows.Input.Cursors.Arrow, UserDrawOpreateType.DrawSingleDoubleArrow, InkCanvasEditingMode.None, true);
        }

        /// <summary>
        /// 用户选择是否选中PDF控件
        /// </summary>

        private void btn_DragPdfMove_Click(object sender, RoutedEventArgs e)
        {
            // Acts as a toggle: if PDF dragging is already on, SwitchControl turns it off and
            // unchecks the button; otherwise SetModel turns dragging on with no drawing operation.
            if (this.isUserDragPDFMoveRect)
            {
                this.SwitchControl(0, false);
                this.btn_DragPdfMove.IsChecked = false;
            }
            else
            {
                this.SetModel(true, false, null, UserDrawOpreateType.NoOpreate, InkCanvasEditingMode.None,true);
            }
            e.Handled = true;
        }
        /// <summary>
        /// 用户点击移动区域
        /// </summary>

        private void mainPath_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Rectangle dragging starts only after the rectangle has been drawn and while the view
            // is not zoomed.
            if (!this.isDrawRectCompleted||isScaled)
                return;
            this.SetModel(false, true, null, UserDrawOpreateType.NoOpreate, InkCanvasEditingMode.None, true);
            e.Handled = true;
        }

        /// <summary>
        /// 移动区域
        /// </summary>
        private void mainPath_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Moves only while the left button is down over a Path, and not while the press
            // belongs to the ink canvas.
            if (this.isUserDragMoveRect && e.LeftButton == MouseButtonState.Pressed && e.Source is Path)
            {
                if (isClickInInkCanvas)
                    return;
                IsPagePointHasValue = false;
                System.Windows.Point _mp = e.GetPosition(rootCanvas);
                var _currVector = new System.Windows.Vector(_mp.X, _mp.Y);
                // The step is the previous mouse position minus the current one, so moving right
                // by 10 gives _vector.X of -10 and the rectangle's X grows by 10.
                var _vector = System.Windows.Vector.Subtract(vectorDragStart, _currVector);




                // The drag origin advances before the bounds check, so a rejected step is dropped
                // rather than added to the next one.
                vectorDragStart = _currVector;

                #region 验证是否超界
                var _testStartPoint = new System.Windows.Point(drawRectStartPoint.X - _vector.X, DrawRectStartPoint.Y - _vector.Y);


                var screenStartPoint = this.rootCanvas.PointToScreen(_testStartPoint);
                Console.WriteLine($"screenStartPoint:{screenStartPoint} newpoint:{_testStartPoint}");
                // Both corners, in screen coordinates, must stay inside the PDF's screen
                // rectangle; if either would leave it, the whole step is refused.
                if (screenStartPoint.X < PDFLeftScreenCornerPoint.X || screenStartPoint.Y < PDFLeftScreenCornerPoint.Y
                    || screenStartPoint.X > PDFRightScreenCornerPoint.X || screenStartPoint.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }

                _testStartPoint = new System.Windows.Point(drawRectEndPoint.X - _vector.X, drawRectEndPoint.Y - _vector.Y);
                var screenEndPoint = this.rootCanvas.PointToScreen(_testStartPoint);
                Console.WriteLine($"screenEndPoint:{screenEndPoint} newpoint:{_testStartPoint}");
                if (screenEndPoint.X < PDFLeftScreenCornerPoint.X || screenEndPoint.Y < PDFLeftScreenCornerPoint.Y
                    || screenEndPoint.X > PDFRightScreenCornerPoint.X || screenEndPoint.Y > PDFRightScreenCornerPoint.Y)
                {
                    return;
                }
                #endregion

                drawRectStartPoint.X = drawRectStartPoint.X - _vector.X;
                drawRectStartPoint.Y = drawRectStartPoint.Y - _vector.Y;

                drawRectEndPoint.X = drawRectEndPoint.X - _vector.X;
                drawRectEndPoint.Y = drawRectEndPoint.Y - _vector.Y;

                this.drawRect.Rect = new System.Windows.Rect(drawRectStartPoint, drawRectEndPoint);

                // The mask is rebuilt as oriRectGeometry with the moved rectangle cut out, which
                // keeps the hole in step with the rectangle.
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, System.Windows.Media.GeometryCombineMode.Exclude, null);

                // The toolbar follows the end corner, and mainCanvas is moved and resized to cover
                // the rectangle exactly.
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;

                double x = 0, y = 0;
                // Annotations are shifted opposite to the canvas so they stay put on screen. After
                // a 10 px drag to the right, mainCanvas moves +10 and each Start and End moves
                // -10. Freehand Draw entries and hidden entries are skipped.
                foreach (VisualObjectModel a in UserPaintObjects)
                {
                    if (a.UserOperate == UserDrawOpreateType.Draw)
                        continue;
                    if (!a.IsVisivile)
                        continue;
                    a.Start = new System.Windows.Point(a.Start.X + _vector.X, a.Start.Y + _vector.Y);
                    a.End = new System.Windows.Point(a.End.X + _vector.X, a.End.Y + _vector.Y);
                    x = a.Start.X > a.End.X ? a.End.X : a.Start.X;
                    y = a.Start.Y > a.End.Y ? a.End.Y : a.Start.Y;
                    // Unnumbered paths move from their current InkCanvas position rather than from
                    // Start and End, since that position already includes the 15 px padding.
                    if (a.VisualObject is System.Windows.Shapes.Path && !a.IsShowRect)
                    {
                        var path = a.VisualObject as Path;
                        if (path == null)
                            return;
                        x = (double)path.GetValue(InkCanvas.LeftProperty);
                        y = (double)path.GetValue(InkCanvas.TopProperty);
                        path.SetValue(InkCanvas.TopProperty, y + _vector.Y);
                        path.SetValue(InkCanvas.LeftProperty, x + _vector.X);
                    }
                    else
                    {
                        a.VisualObject.SetValue(InkCanvas.TopProperty, y);
                        a.VisualObject.SetValue(InkCanvas.LeftProperty, x);
                        if (a.IsShowRect)
                        {
                            // Polygon labels are placed from the first page point, shifted by the
                            // step and converted into mainCanvas coordinates, so the number stays
                            // fully visible.
                            if (a.UserOperate == UserDrawOpreateType.DrawPolygon || a.OriUserOperate == UserDrawOpreateType.DrawPolygon)
                            {
                                //记录一下原始位置，让右上角的数字的显示完整；
                                var firstPont = a.PagePoint.First();
                                var cnPoint = mainCanvas.PointFromScreen(new System.Windows.Point(firstPont.PointX + _vector.X, firstPont.PointY + _vector.Y));

                                a.ShowOrder?.SetValue(InkCanvas.TopProperty, cnPoint.Y + 1);
                                a.ShowOrder?.SetValue(InkCanvas.LeftProperty, cnPoint.X + 1);
                            }
                            else
                            {
                                // Other labels sit 1 px inside the shape's top-left corner.
                                a.ShowOrder?.SetValue(InkCanvas.TopProperty, y + 1);
                                a.ShowOrder?.SetValue(InkCanvas.LeftProperty, x + 1);
                            }
                        }
                    }
                }
                // Ink strokes are moved separately through UpdateStrokesLocation with the negated
                // step.
                UpdateStrokesLocation(-_vector.X, -_vector.Y, false);
                // The drag handles are redrawn at the rectangle's new corners.
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y, true);
            }
        }


        /// <summary>
        /// 用户选择模式
        /// </summary>

        private void btn_SelectMode_Click(object sender, RoutedEventArgs e)
        {
            // Returns to plain selection with no drawing operation and no ink editing.
            SetModel(false, false, System.Windows.Input.Cursors.Arrow, UserDrawOpreateType.NoOpreate, InkCanvasEditingMode.None, true);
        }

        /// <summary>
        /// 向后编辑顺序
        /// </summary>
        private void btn_orderFont_Click(object sender, RoutedEventArgs e)
        {
            // Takes the first selected element whose Name matches a visible numbered history
            // entry; other selected elements are ignored.
            VisualObjectModel selectObj = null;
            foreach (UIElement child in mainCanvas.GetSelectedElements())
            {
                var _ctrl = child as FrameworkElement;
                if (_ctrl == null)
                    continue;
                var _v = UserPaintObjects.Where(m => m.IsShowRect && m.VisualObject != null && m.VisualObject.Name == _ctrl.Name && m.IsVisivile).FirstOrDefault() ?? null;
                if (_v != null)
                {
                    selectObj = _v;
                    break;
                }
            }
            // Order 1 is already first, so there is nothing to move forward.
            if (selectObj == null || selectObj.Order == 1)
                return;


            // The neighbour must have the order just below, and it must be neither removed nor
            // hidden.
            var frontObj = this.UserPaintObjects.Where(v => v.Order == selectObj.Order - 1 && !v.IsRemoved && v.IsVisivile).FirstOrDefault();

            if (frontObj == null)
                return;
            // A copy is added to history and takes the new order in model.Order; undo gives that
            // order back to the neighbour and swaps the numbers back.
            var model = selectObj.CopyModel();
            model.Brush = selectObj.Brush;
            model.UserOperate = UserDrawOpreateType.OrderForward;
            model.TargetId = frontObj.ID;
            model.IsBackOrder = false;
            model.UserHistoryOperate = UserHistoryOperateEnum.BackOrder;
            model.Order = selectObj.Order;
            this.UserPaintObjects.Add(model);
            // The swap continues with the copy holding the old order: if the selection is 3 and
            // the neighbour is 2, then afterwards the selection and the copy are 2, the neighbour
            // is 3, and TargetId points revert at the neighbour.
            int temp = model.Order;
            model.Order = frontObj.Order;
            model.ShowOrder.Text = $"{model.Order}";
            selectObj.Order = model.Order;

            frontObj.Order = temp;
            frontObj.ShowOrder.Text = $"{frontObj.Order}";
        }

    }
}
