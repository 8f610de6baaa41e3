/*
 * Handles the toolbar and mouse events of a capture window. The window is a darkened mask path
 * with a rectangular hole (drawRect) over an InkCanvas, mainCanvas, where the user adds shapes,
 * arrows, text and free ink. Most tool buttons only call SetModel with a cursor, a
 * UserDrawOpreateType and an InkCanvas editing mode. Color buttons restyle the selected items in
 * UserPaintObjects. Undo pops item IDs from HistoryList, and the order buttons swap Order values
 * between neighbours. Dragging the hole moves mainCanvas while the drawings stay put on screen.
 * Scaling packs every drawing and the ink into a FillRectDataRoot, with positions as fractions of
 * the hole, and passes it to ExportPdfToPng7ClipHandler.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;
using Color = System.Windows.Media.Color;
using Path = System.Windows.Shapes.Path;
using System.Windows.Ink;
using System.Windows.Threading;
using System.Threading.Tasks;

using SELMELIO.Windows.View;
using SELMELIO.Utilities;
using SELMELIO.Controls.Adorners;
using SELMELIO.Models;
using SELMELIO.Enums;
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using UserDrawOpreateType = SELMELIO.Enums.UserDrawOpreateType;
using System.Windows.Interactivity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// Interaction logic for SpotLightWindowNew.xaml
    /// </summary>
    public partial class SpotLightWindowNew : FrameworkBaseWindow
    {

        #region ui event
        /// <summary>
        /// 当用户编辑完名字后,隐藏输入框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Ends editing of a text item's box: it loses its border, turns read-only and stops
            // taking mouse input, and the window's current operation resets to None so the next
            // click does not start a new text item.
            var txt = sender as TextBox;
            if (txt != null)
            {
                txt.BorderBrush = new SolidColorBrush(Colors.Transparent);
                txt.BorderThickness = new Thickness(0);
                txt.IsReadOnly = true;
                txt.IsHitTestVisible = false;
                UserOperate = UserDrawOpreateType.None;
            }
        }
        /// <summary>
        /// 在输入框可以编辑状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click only lifts read-only; the border and hit testing set by the
            // lost-focus handler are not restored here.
            TextBox txt = sender as TextBox;
            if (txt == null)
            {
                return;
            }

            txt.IsReadOnly = false;
        }
        private void color1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sets the fill color for new shapes and makes it the stroke brush too, then restyles
            // the selected items; the loop leaves at the first break or return it reaches.
            if (sender is Border)
            {
                var control = sender as Border;
                maskViewModel.SelectedColor = control.Background as SolidColorBrush;
                maskViewModel.StrokeBrush = maskViewModel.SelectedColor;
                IEnumerable<InkCanvasChildItem> selectObj = UserPaintObjects
                    .Where(vv => vv.IsUserSelected == true);
                foreach (var m in selectObj)
                {
                    //改变笔触
                    m.AddHistory(false);
                    // AddHistory(false) and the ItemModify mark are set before the brush changes,
                    // so the history entry comes ahead of the edit.
                    m.UserHistoryOperate = UserHistoryOperateEnum.ItemModify;
                    //改变笔触的颜色
                    m.Brush = maskViewModel.SelectedColor;
                    m.StrokeBrush = maskViewModel.StrokeBrush;

                    // Items showing their rectangle get 0.7 opacity and all others 0.95, so a
                    // framed shape lets more of the page show through.
                    m.Opacity = m.IsShowRect ? 0.7 : 0.95;

                    //改变描边的颜色
                    if (!(m.Content is Shape))
                    {
                        break;
                    }
                    var sp = m.Content as Shape;
                    sp.Fill = maskViewModel.SelectedColor;
                    sp.Stroke = maskViewModel.StrokeBrush;
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the pen color used for ink and outlines; SetDrawingAttributes runs first so new ink
        /// strokes pick up the color even when nothing is selected.
        /// </summary>
        private void color2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                var control = sender as Border;
                maskViewModel.SelectPenColor = control.Background as SolidColorBrush;
                maskViewModel.StrokeBrush = maskViewModel.SelectPenColor;


                SetDrawingAttributes();

                IEnumerable<InkCanvasChildItem> selectObj = UserPaintObjects
                    .Where(vv => vv.IsUserSelected == true);
                foreach (var m in selectObj)
                {
                    m.AddHistory(false);
                    m.UserHistoryOperate = UserHistoryOperateEnum.ItemModify;

                    //改变笔触的颜色
                    m.Brush = maskViewModel.StrokeBrush;
                    m.StrokeBrush = maskViewModel.StrokeBrush;
                    m.Opacity = m.IsShowRect ? 0.7 : 0.95;

                    if (!(m.Content is Shape))
                    {
                        break;
                    }

                    //改变描边的颜色
                    var sp = m.Content as Shape;

                    // Rectangles and ellipses keep their fill and only recolor the outline;
                    // arrows, straight lines and the camera-light line are solid, so both stroke
                    // and fill change. Any other operation leaves the shape as it was.
                    switch (m.UserOperate)
                    {
                        case UserDrawOpreateType.DrawRect:
                        case UserDrawOpreateType.DrawEllp:
                            sp.Stroke = m.StrokeBrush;
                            break;
                        case UserDrawOpreateType.Arrow:
                        case UserDrawOpreateType.StraightLine:
                        case UserDrawOpreateType.AutoLineCameraLight:
                            sp.Stroke = m.StrokeBrush;
                            sp.Fill = m.StrokeBrush;
                            break;
                    }
                    return;
                }

            }
        }
        /// <summary>
        /// 打开模糊效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_MoHu_Click(object sender, RoutedEventArgs e)
        {
            //更新下一步的位置
            maskViewModel.StrokeBrush = maskViewModel.SelectedColor;
            // Both blur buttons enter Hidden mode and differ only in isClearBg: false here, true
            // in btn_MoHu2_Click.
            isClearBg = false;

            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.Hidden, InkCanvasEditingMode.None, true);

            //埋点数据
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx210014",
                Passive = "",
                FromPos = "MaskWindowNew.btn_MoHu_Click"
            });
        }

        /// <summary>
        /// 选择绘画样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SelectColor7LineStyle_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the current operation and the stored userEditingMode, so opening the style
            // picker does not switch tools.
            SetModel(false, false, Cursors.Arrow, UserOperate, userEditingMode, true);
        }
        /// <summary>
        /// 文本输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Text_Click(object sender, RoutedEventArgs e)
        {
            // Runs only when the toggle has just been checked; unchecking leaves the mode as it
            // is.
            if (maskViewModel.IsTextChecked)
            {
                SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.Text, InkCanvasEditingMode.None, false);
                ReSetSelectOperate(UserOperate, null);

                //埋点数据
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx210016",
                    Passive = "",
                    FromPos = "MaskWindowNew.btn_Text_Click"
                });
            }
        }
        /// <summary>
        /// 撤销事件相应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Revert_Click(object sender, RoutedEventArgs e)
        {
            // The button is used as a push button, so its checked state is cleared at once.
            btn_Revert.IsChecked = false;
            ReStorePath();
            // HistoryList holds item IDs in the order edits happened; undo pops the last one.
            if (HistoryList.Count == 0)
            {
                return;
            }

            // When the window began with baseObjectCount items, that many entries stay in the list
            // and can never be undone. A count of 0 turns this guard off.
            if (this.baseObjectCount > 0 && HistoryList.Count == this.baseObjectCount)
            {
                return;
            }

            // The entry is removed before the ID is checked, so an empty ID still uses up one undo
            // step.
            var targetId = HistoryList.LastOrDefault();
            HistoryList.RemoveAt(HistoryList.Count - 1);

            if (string.IsNullOrEmpty(targetId))
            {
                return;
            }

            // LastOrDefault picks the newest of several items that share the ID, such as repeated
            // history records of one shape.
            var modelVisual = UserPaintObjects.Where(v => v.ID == targetId).LastOrDefault();
            if (modelVisual == null)
            {
                return;
            }

            // Free ink is undone on the stroke collection directly: an add (or untyped) record
            // removes its stroke, any other record puts an erased stroke back. The record itself
            // is then dropped.
            if (modelVisual.UserOperate == UserDrawOpreateType.Draw)
            {
                // Set before the stroke collection changes, so the flag is already in place when
                // the change happens.
                isRevertOpt = true;
                if (modelVisual.UserHistoryOperate == UserHistoryOperateEnum.ItemAdd ||
                    modelVisual.UserHistoryOperate == UserHistoryOperateEnum.None)
                {
                    mainCanvas.Strokes.Remove(modelVisual.Stroke);
                }
                else
                {
                    mainCanvas.Strokes.Add(modelVisual.Stroke);
                }
                UserPaintObjects.Remove(modelVisual);
                return;
            }
            // For other items RevertAction is asked first; when it returns false the item is taken
            // off the canvas entirely, with its handlers detached first.
            if (!modelVisual.RevertAction())
            {
                RemoveItemHandler(modelVisual);
                UserPaintObjects.Remove(modelVisual);
                mainCanvas.Children.Remove(modelVisual);
            }
        }



        /// <summary>
        /// 删掉事件
        /// </summary>
        /// <param name="model"></param>
        private void RemoveItemHandler(InkCanvasChildItem model)
        {
            // Detaches every handler the window wires to an item, so a removed item no longer
            // reaches the window through mouse or history events. Removing a handler that was
            // never added has no effect in C#.
            if (model == null)
            {
                return;
            }

            //mouse event
            model.MouseEnter -= RectangleBlock_MouseEnter;
            model.MouseLeftButtonDown -= VisualObject_MouseLeftButtonDown;
            model.MouseLeave -= VisualObject_MouseLeave;

            // self define observer event
            model.RestoreTargetVisualOrderHandler -= RestoreTargetVisual;
            model.WhenAddHistoryHandler -= AddHistory;
            model.WhenDragCompletedHandler -= UpdatePosition;
        }

        /// <summary>
        /// 放大截图裁剪区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Scale_Click(object sender, RoutedEventArgs e)
        {
            // Scaling needs a finished capture rectangle.
            if (!isDrawRectCompleted)
                return;

            // When already scaled, only the icon and tooltip go back to the full-screen state; the
            // export below does not run again.
            if (isScaled)
            {
                this.btn_Scale.IconText = "\ue743";
                this.btn_Scale.ToolTip = "全屏";
                return;
            }

            maskViewModel.IsOperateChecked = false;
            // The eraser is turned off so its cursor and EraseByPoint mode do not carry over into
            // the scaled view.
            if (UserOperate == UserDrawOpreateType.Rubber)
            {
                maskViewModel.IsRubberChecked = false;
                UserOperate = UserDrawOpreateType.None;
            }

            isScaled = true;
            // Reuses the stored editing mode, so after the pen tool the canvas stays in Ink mode.
            SetModel(false, false, Cursors.Arrow, UserOperate, userEditingMode, true);

            // The eight resize handles are made transparent so they don't get in the way of the
            // scaled view.
            ShowOrHidePointControl(Visibility.Collapsed);

            var fillRectDataModel = new FillRectDataRoot();

            this.btn_Scale.IconText = "\ue64c";
            this.btn_Scale.ToolTip = "取消全屏";

            fillRectDataModel.IsLongShootImage = this.isLongShoot;
            fillRectDataModel.IsEmbedResource = this.isEmbedResource;
            //开始进行截图操作

            Matrix curMatrix = VisualHelper.GetTransformFromDevice(this.rootCanvas);


            // Deselects and hides every live drawing and its order badge while the export data is
            // built.
            foreach (var inkCanvasChildItem in this.UserPaintObjects)
            {
                if (!inkCanvasChildItem.IsRemoved)
                {
                    inkCanvasChildItem.IsUserSelected = false;
                    if (inkCanvasChildItem != null)
                    {
                        inkCanvasChildItem.Visibility = Visibility.Hidden;
                    }
                    inkCanvasChildItem.OrderVisibility = Visibility.Collapsed;
                }
            }


            // The ink is saved in the Ink Serialized Format of System.Windows.Ink and stored as
            // Base64. The canvas is then cleared, so ink travels only as this blob and never as a
            // DataList entry.
            if (mainCanvas.Strokes.Count > 0)
            {
                //这个方法来自:System.Windows.Ink
                using (MemoryStream stream = new MemoryStream())
                {
                    mainCanvas.Strokes.Save(stream);
                    stream.Position = 0;
                    var arr = new byte[stream.Length];
                    // A MemoryStream returns all requested bytes in one Read, so a single call
                    // fills the array.
                    stream.Read(arr, 0, (int)stream.Length);

                    fillRectDataModel.Strokes = Convert.ToBase64String(arr);
                }
            }

            mainCanvas.Strokes.Clear();

            // Forces layout and a redraw so that the hidden items and the cleared ink take effect.
            this.UpdateLayout();
            mainCanvas.InvalidateVisual();


            // Waits 500 ms off the UI thread, then builds the data back on the dispatcher at
            // Render priority. This gives the hide and clear steps time to reach the screen before
            // the handler runs.
            Task.Factory.StartNew(() => {

                Thread.Sleep(500);

                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {

                    if (!string.IsNullOrEmpty(backgroundColor))
                    {
                        fillRectDataModel.BackgroundColor = backgroundColor;
                    }

                    // The hole's corners are passed in rootCanvas units.
                    fillRectDataModel.LeftPointX = this.DrawRectStartPoint.X;
                    fillRectDataModel.LeftPointY = this.DrawRectStartPoint.Y;
                    fillRectDataModel.RightPointX = this.DrawRectEndPoint.X;
                    fillRectDataModel.RightPointY = this.DrawRectEndPoint.Y;

                    double left;//当前画板的左侧边界
                    double Top;//当前画板的顶部边界
                               //所有的画图区域信息如下
                    foreach (InkCanvasChildItem uPObj in this.UserPaintObjects)
                    {
                        // Collects the live vector items only; ink (IsStroke or Draw) is already
                        // in the Base64 blob.
                        if (!uPObj.IsRemoved && !uPObj.IsStroke && uPObj.UserOperate != UserDrawOpreateType.Draw)
                        {


                            // InkCanvas.Left/Top give the item's offset inside mainCanvas, that
                            // is, inside the hole.
                            left = (double)uPObj.GetValue(InkCanvas.LeftProperty);
                            Top = (double)uPObj.GetValue(InkCanvas.TopProperty);

                            Point leftPoint = new Point(left, Top);//左上角的点
                            Point rightPoint = new Point(left + uPObj.ActualWidth, Top + uPObj.ActualHeight);//右下角的点

                            FillRectDataModel drawingDataModel = new FillRectDataModel();

                            // Line-like items are stored by their Start and End points, not by
                            // their bounding box, so the direction of the line is kept.
                            if (uPObj.UserOperate == UserDrawOpreateType.Arrow
                                || uPObj.UserOperate == UserDrawOpreateType.AutoLineCamera
                                || uPObj.UserOperate == UserDrawOpreateType.AutoLineCameraLight
                                || uPObj.UserOperate == UserDrawOpreateType.AutoLineRect
                                || uPObj.UserOperate == UserDrawOpreateType.DashLine
                                || uPObj.UserOperate == UserDrawOpreateType.Line)
                            {

                                drawingDataModel.LeftPointX = uPObj.Start.X;
                                drawingDataModel.LeftPointY = uPObj.Start.Y;
                                drawingDataModel.RightPointX = uPObj.End.X;
                                drawingDataModel.RightPointY = uPObj.End.Y;
                            }
                            else
                            {
                                drawingDataModel.LeftPointX = left;
                                drawingDataModel.LeftPointY = Top;
                                drawingDataModel.RightPointX = rightPoint.X;
                                drawingDataModel.RightPointY = rightPoint.Y;
                            }

                            drawingDataModel.IsShowRect = uPObj.IsShowRect;

                            // Text items keep their bounding box plus the text, font size and font
                            // family. The family is taken from the TextBox, replacing the
                            // TextFamily value set just above.
                            if (uPObj.UserOperate == UserDrawOpreateType.Text)
                            {
                                drawingDataModel.LeftPointX = leftPoint.X;
                                drawingDataModel.LeftPointY = leftPoint.Y;
                                drawingDataModel.RightPointX = rightPoint.X;
                                drawingDataModel.RightPointY = rightPoint.Y;
                                drawingDataModel.TextFamily = uPObj.TextFamily.ToString();

                                TextBox tb = uPObj.Content as TextBox;
                                drawingDataModel.Text = tb.Text;
                                drawingDataModel.TextSize = tb.FontSize;
                                drawingDataModel.TextFamily = tb.FontFamily.ToString();
                            }
                            else if (uPObj.UserOperate == UserDrawOpreateType.AutoLineArrow
                                || uPObj.OriUserOperate == UserDrawOpreateType.AutoLineArrow)
                            {
                                drawingDataModel.UserOperate = UserDrawOpreateType.AutoLineArrow;
                                var path = uPObj.Content as Path;
                                // An AutoLineArrow with no path geometry is skipped and never
                                // added to the list.
                                if (path == null || path.Data == null)
                                {
                                    continue;
                                }
                                drawingDataModel.PathGeometryData = mainCanvas.GetPathString((PathGeometry)path.Data);

                                Point targetPonit;
                                targetPonit = new Point();
                                // Each polygon point is moved from item coordinates into hole
                                // coordinates by adding left and top, then turned into a fraction
                                // of the hole, in the same way as the page fields below. The
                                // change is made in place on the item's own PagePoint list.
                                foreach (PolygonPointModel m in uPObj.PagePoint)
                                {
                                    targetPonit = new Point(m.PointX + left, m.PointY + Top);
                                    m.PointX = targetPonit.X / curMatrix.M11 / drawRect.Rect.Width;
                                    m.PointY = targetPonit.Y / curMatrix.M22 / drawRect.Rect.Height;
                                }

                                drawingDataModel.IsPagePointHasValue = true;
                                drawingDataModel.PagePoint = uPObj.PagePoint;
                            }


                            // Size as a fraction of the hole. With M22 = 1.5, a hole 200 units
                            // high and a 60-unit height gap: 60 / 1.5 / 200 = 0.2. M11 and M22
                            // come from the device transform of rootCanvas.
                            drawingDataModel.HeightScale = Math.Abs(drawingDataModel.LeftPointY - drawingDataModel.RightPointY) /
                                                                    curMatrix.M22 / drawRect.Rect.Height;//高度
                            drawingDataModel.WidthScale = Math.Abs(drawingDataModel.RightPointX - drawingDataModel.LeftPointX) /
                                                          curMatrix.M11 / drawRect.Rect.Width;//宽度
                            drawingDataModel.DPIScale = curMatrix.M11;

                            // Corners as fractions of the hole. For example, LeftPointX = 150 with
                            // M11 = 1.5 and a hole 200 wide gives 150 / 1.5 / 200 = 0.5, the
                            // middle of the hole.
                            drawingDataModel.PageLeftPointX =
                                drawingDataModel.LeftPointX / curMatrix.M11 / drawRect.Rect.Width;//左上角X轴偏移
                            drawingDataModel.PageLeftPointY =
                                drawingDataModel.LeftPointY / curMatrix.M22 / drawRect.Rect.Height;//左上角Y轴偏移
                            drawingDataModel.PageRightPointX =
                                drawingDataModel.RightPointX / curMatrix.M11 / drawRect.Rect.Width;//右下角X轴偏移
                            drawingDataModel.PageRightPointY =
                                drawingDataModel.RightPointY / curMatrix.M22 / drawRect.Rect.Height;//右下角Y轴偏移


                            drawingDataModel.IsPagePointHasValue = true;

                            drawingDataModel.UserOperate = uPObj.UserOperate;
                            drawingDataModel.LineWidth = uPObj.LineWidth;
                            //循环值：InkCanvasChildItem.order
                            drawingDataModel.Order = uPObj.Order;

                            // The color is written as the WPF hex string (#AARRGGBB) of a
                            // SolidColorBrush.
                            SolidColorBrush brush = uPObj.Brush as SolidColorBrush;
                            drawingDataModel.SelectColor = brush.Color.ToString();

                            fillRectDataModel.DataList.Add(drawingDataModel);
                        }
                    }


                    // The third argument is passed as the number 5; the handler receives the
                    // finished data on the UI thread.
                    ExportPdfToPng7ClipHandler?.Invoke(this, fillRectDataModel, 5);
                }), System.Windows.Threading.DispatcherPriority.Render);

            });

        }

        /// <summary>
        /// 关闭截图窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Detaches the preview mouse handler and empties the drawing list before closing.
            PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
            this.UserPaintObjects.Clear();
            this.Close();
        }
        /// <summary>
        /// 切换遮罩背景的明暗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_LightControl_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                var btn = sender as Button;
                // Tag holds the current state: "1" switches to the dark mask brush and "0" back to
                // the normal one. Any other Tag value leaves the mask unchanged.
                var val = btn.Tag.ToString();
                if (val == "1")
                {
                    mainPath.Fill = (this.Resources["pathBGDark"] as SolidColorBrush);
                    btn.Tag = "0";
                    btn.Content = "\ue615";
                    return;
                }
                if (val == "0")
                {
                    mainPath.Fill = (this.Resources["pathBGNormal"] as SolidColorBrush);
                    btn.Tag = "1";
                    btn.Content = "\ue6e4";
                    return;
                }
            }
        }
        /// <summary>
        /// 选择绘笔/画笔
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Draw_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the pen toggle becomes checked. The pen color becomes the stroke
            // brush and the drawing attributes are refreshed before Ink mode is entered.
            if (maskViewModel.IsDrawChecked)
            {
                maskViewModel.StrokeBrush = maskViewModel.SelectPenColor;
                SetDrawingAttributes();
                // Stored so that later SetModel calls that pass userEditingMode (style picker,
                // scaling) keep Ink mode.
                userEditingMode = InkCanvasEditingMode.Ink;
                SetModel(false, false, Cursors.Pen, UserDrawOpreateType.Draw, InkCanvasEditingMode.Ink, true);
                ReSetSelectOperate(UserOperate, null);

                //埋点数据
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx210017",
                    Passive = "",
                    FromPos = "MaskWindowNew.btn_Draw_Click"
                });
            }
        }
        /// <summary>
        /// 光柱的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_spotline_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.AutoLineCameraLight, InkCanvasEditingMode.None,
           true);
        }
        /// <summary>
        /// 画圆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_drawEllp_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DrawEllp, InkCanvasEditingMode.None,
                true);
        }
        /// <summary>
        /// 画矩形
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_drawRect_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.DrawRect, InkCanvasEditingMode.None,
              true);
        }
        /// <summary>
        /// 箭头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_drawArrow_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.Arrow, InkCanvasEditingMode.None,
            true);
        }
        /// <summary>
        /// 类似直线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_lineStyle_Click(object sender, RoutedEventArgs e)
        {
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.StraightLine,
                InkCanvasEditingMode.None, true);
        }
        /// <summary>
        /// 拖拽截图范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_DragPdfMove_Click(object sender, RoutedEventArgs e)
        {
            // If a drag of the hole is already active, the click only unchecks the button;
            // otherwise SetModel is called with its first flag set.
            if (isUserDragPDFMoveRect)
            {
                
                btn_DragPdfMove.IsChecked = false;
            }
            else
            {
                SetModel(true, false, null, UserDrawOpreateType.None, InkCanvasEditingMode.None, true);
            }
            // Marked handled so the click does not also reach the mask or canvas below.
            e.Handled = true;
        }
        /// <summary>
        /// 拖动截图范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moving the hole starts only after it is drawn and while not scaled; SetModel is then
            // called with its second flag set.
            if (!isDrawRectCompleted || isScaled)
                return;

            SetModel(false, true, null, UserDrawOpreateType.None, InkCanvasEditingMode.None, true);
            e.Handled = true;
        }
        /// <summary>
        /// 鼠标左键按下并移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainPath_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs only while a move is active, the left button is held and the event comes from
            // the mask path.
            if (isUserDragMoveRect && e.LeftButton == MouseButtonState.Pressed && e.Source is Path)
            {
                if (isClickInInkCanvas)//在画板上移动canvas不移动;
                {
                    return;
                }
                // Cleared because every move changes the page-relative positions.
                IsPagePointHasValue = false;

                Point point = e.GetPosition(rootCanvas);
                // vector is the last drag point minus the new one, so it points against the mouse.
                // The corners subtract it and follow the mouse: from (100,100) to (110,105) gives
                // vector (-10,-5), and the corners move by +10,+5.
                Vector vector1 = new Vector(point.X, point.Y);
                Vector vector = Vector.Subtract(this.vectorDragStart, vector1);
                this.vectorDragStart = vector1;

                // Each shifted corner is checked in screen coordinates against the PDF's screen
                // corners. If either corner would leave that area, this step makes no change.
                Point pc1 = new Point(this.drawRectStartPoint.X - vector.X, this.DrawRectStartPoint.Y - vector.Y);
                Point pc2 = rootCanvas.PointToScreen(pc1);

                if (pc2.X < PDFLeftScreenCornerPoint.X || pc2.Y < PDFLeftScreenCornerPoint.Y || pc2.X > PDFRightScreenCornerPoint.X || pc2.Y > PDFRightScreenCornerPoint.Y)
                {
                    return; //太靠近左上角的位置
                }

                pc1 = new Point(this.drawRectEndPoint.X - vector.X, this.drawRectEndPoint.Y - vector.Y);
                pc2 = rootCanvas.PointToScreen(pc1);

                if (pc2.X < PDFLeftScreenCornerPoint.X || pc2.Y < PDFLeftScreenCornerPoint.Y ||
                    pc2.X > PDFRightScreenCornerPoint.X || pc2.Y > PDFRightScreenCornerPoint.Y)
                {
                    return; //太靠近左上角的位置
                }
                // drawRectStartPoint and drawRectEndPoint are fields changed in place; drawRect,
                // the hole cut from oriRectGeometry and the canvas size are all rebuilt from them.
                this.drawRectStartPoint.X = this.drawRectStartPoint.X - vector.X;
                this.drawRectStartPoint.Y = this.drawRectStartPoint.Y - vector.Y;

                this.drawRectEndPoint.X = this.drawRectEndPoint.X - vector.X;
                this.drawRectEndPoint.Y = this.drawRectEndPoint.Y - vector.Y;

                this.drawRect.Rect = new Rect(this.drawRectStartPoint, this.drawRectEndPoint);
                this.mainPath.Data = Geometry.Combine(oriRectGeometry, this.drawRect, GeometryCombineMode.Exclude, null);

                RefreshTooBarPosion(this.drawRectEndPoint);
                // mainCanvas follows the hole's top-left corner and takes on its size.
                mainCanvas.SetValue(Canvas.TopProperty, this.drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, this.drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;

                double left = 0;
                double top = 0;

                // The canvas moved by -vector, so shifting each vector item by +vector inside it
                // keeps the drawings still on screen while the hole slides over them. Start and
                // End shift the same way.
                foreach (InkCanvasChildItem item in UserPaintObjects)
                {
                    if (item.UserOperate != UserDrawOpreateType.Draw && !item.IsRemoved)
                    {
                        left = (double)item.GetValue(InkCanvas.LeftProperty);
                        top = (double)item.GetValue(InkCanvas.TopProperty);

                        item.Start = new Point(item.Start.X + vector.X, item.Start.Y + vector.Y);

                        item.End = new Point(item.End.X + vector.X, item.End.Y + vector.Y);

                        item.SetValue(InkCanvas.LeftProperty, left + vector.X);
                        item.SetValue(InkCanvas.TopProperty, top + vector.Y);
                    }
                }

                // Ink strokes are repositioned through UpdateStrokesLocation, with the opposite
                // sign to the item shift.
                UpdateStrokesLocation(-vector.X, -vector.Y);

                // The resize handles are redrawn at the new corners.
                AddOrUpdateDragPointControls(this.drawRectStartPoint.X, this.drawRectStartPoint.Y,
                    this.drawRectEndPoint.X, this.drawRectEndPoint.Y, true);
            }
        }
        /// <summary>
        /// 点击 箭头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_SelectMode_Click(object sender, RoutedEventArgs e)
        {
            // Select mode: no drawing operation and no ink editing, so clicks pick existing items.
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.None, InkCanvasEditingMode.None, true);
        }
        /// <summary>
        /// 点击上三角
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_orderFont_Click(object sender, RoutedEventArgs e)
        {
            // Moves the selected item one step toward Order 1 by swapping Order values with the
            // live item directly ahead; from 3 the item swaps with the one at 2. At Order 1
            // nothing changes.
            lock (this.orderLocker)
            {
                e.Handled = true;
                InkCanvasChildItem selectObj = UserPaintObjects.Where(m => ((m != null) && (m.IsUserSelected) && !m.IsRemoved)).FirstOrDefault();
                if (selectObj == null || selectObj.Order == 1)
                    return;
                var fromInkCanvasChildItems = UserPaintObjects.Where(v => (v.Order == selectObj.Order - 1) && !v.IsRemoved);
                InkCanvasChildItem fromInkCanvasChildItem = fromInkCanvasChildItems.FirstOrDefault();

                // If no live item has the neighbouring Order (a gap in the numbering), nothing is
                // swapped.
                if (fromInkCanvasChildItem == null) return;

                // TargetId names the swap partner and AddHistory is called before either Order
                // changes, so the entry comes ahead of the swap.
                selectObj.TargetId = fromInkCanvasChildItem.ID;
                selectObj.AddHistory();
                int selectedUserOperate = selectObj.Order;
                selectObj.Order = fromInkCanvasChildItem.Order;
                fromInkCanvasChildItem.Order = selectedUserOperate;
            }
        }
        /// <summary>
        /// 点击下三角
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_orderBack_Click(object sender, RoutedEventArgs e)
        {
            // Moves the selected item one step away from Order 1 by swapping with the live item at
            // Order + 1. There is no upper bound check; a missing neighbour simply stops the swap.
            lock (this.orderLocker)
            {
                e.Handled = true;
                InkCanvasChildItem selectObj = null;
                selectObj = UserPaintObjects.Where(m => ((m != null) && (m.IsUserSelected) && !m.IsRemoved)).FirstOrDefault();

                if (selectObj == null)
                    return;

                var inkCanvasChildItems = UserPaintObjects.Where(v => (v.Order == selectObj.Order + 1) && !v.IsRemoved);
                InkCanvasChildItem inkCanvasChildItem = inkCanvasChildItems.FirstOrDefault();

                if (inkCanvasChildItem == null)
                    return;

                selectObj.TargetId = inkCanvasChildItem.ID;
                selectObj.AddHistory();
                int selectedUserOperate = selectObj.Order;
                selectObj.Order = inkCanvasChildItem.Order;
                inkCanvasChildItem.Order = selectedUserOperate;
            }
        }
        /// <summary>
        /// 橡皮擦
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Rubber_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set just before it is tested, so the eraser mode is always entered.
            maskViewModel.IsRubberChecked = true;
            if (maskViewModel.IsRubberChecked)
            {
                SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.Rubber, InkCanvasEditingMode.EraseByPoint,
              true);
            }

            // ForceCursor keeps the bitmap eraser cursor over child elements. The image is loaded
            // from Resources/Images under the app's base directory, and UpdateCursor shows it
            // without waiting for a mouse move.
            mainCanvas.ForceCursor = true;
            mainCanvas.Cursor =
                BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSourceToBitmap(
                    new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/eraser.png",
                        UriKind.RelativeOrAbsolute)));
            Mouse.UpdateCursor();

            // EraseByPoint removes ink under a 50 by 70 rectangle.
            var stylusShape = new RectangleStylusShape(50, 70);
            mainCanvas.EraserShape = stylusShape;
        }
        /// <summary>
        /// 清除绘图区内的图像，清除所选的元素 Utility
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_MoHu2_Click(object sender, RoutedEventArgs e)
        {
            //按键本意，为清除绘图区内的图像
            isClearBg = true;

            // Same Hidden mode as btn_MoHu_Click, but with isClearBg set to true.
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.Hidden, InkCanvasEditingMode.None, true);

            //埋点数据
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "jx210015",
                Passive = "",
                FromPos = "MaskWindowNew.btn_MoHu2_Click"
            });
        }

        /// <summary>
        /// Shows or hides the eight resize handles through opacity, not Visibility, so they keep
        /// their place in layout and are still hit tested when transparent. If any handle is null,
        /// none is changed.
        /// </summary>
        internal void ShowOrHidePointControl(Visibility visibility = Visibility.Visible)
        {
            if (pointControlLeftTop == null || pointControlTop == null || pointControlRightTop == null ||
                pointControlRight == null || pointControlBottomRight == null || pointControlBottom == null ||
                pointControlBottomLeft == null || pointControlLeft == null)
            {
                return;
            }
            this.pointControlLeftTop.Opacity = this.pointControlTop.Opacity = this.pointControlRightTop.Opacity = this.pointControlRight.Opacity = this.pointControlBottomRight.Opacity = this.pointControlBottom.Opacity = this.pointControlBottomLeft.Opacity = this.pointControlLeft.Opacity = visibility == Visibility.Visible ? 1 : 0;
        }
        #endregion
    }

}
