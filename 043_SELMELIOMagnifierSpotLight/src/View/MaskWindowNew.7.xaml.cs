using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using SELMELIO.Controls.Adorners;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.ApiClient.Settings;
using SELMELIO.Enums;
using Path = System.IO.Path;
using SELMELIO.Logs;
using SELMELIO.Magnifier.SpotLight.Behaviors;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Models;
using SELMELIO.SpotLightLib.SpotLight.Enums;
using SELMELIO.Utilities;
using SELMELIO.Windows.View;
using ZenlaNix.SpotLight.UserControls;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// The parts of the mask window that the spotlight window (ZenlaNix SpotLightWindowNew) holds
    /// and this copy lacked: loading saved data (IniData), saving, playback, the region handles and
    /// tool bar placement, zoom and move from the host, and the card player.
    /// </summary>
    public partial class MaskWindowNew
    {
        private void AddOrUpdateDragPointControls(double minx, double miny, double maxx, double maxy, bool isUpdate = true)
        {
            Point start = new Point(minx, miny);
            // Eight handles at the corners and edge midpoints. Example: (0,0)-(100,50) puts
            // TopMiddle at (50,0) and RightMiddle at (100,25).
            Point topMiddle = new Point(minx + (maxx - minx) / 2, miny);
            Point end = new Point(maxx, miny);
            Point RightMiddle = new Point(maxx, miny + (maxy - miny) / 2);
            Point RightBottomCorner = new Point(maxx, maxy);
            Point BottomMiddle = new Point(minx + (maxx - minx) / 2, maxy);
            Point LeftBottomCorner = new Point(minx, maxy);
            Point LeftMiddle = new Point(minx, miny + (maxy - miny) / 2);

            // Adding again puts new handles on rootCanvas and repoints the fields; earlier handles
            // stay on the canvas. Update mode skips any handle not yet created.
            if (!isUpdate)
            {
                AddPC(start, PointControlPosionEnum.LeftTopCorner);
                AddPC(topMiddle, PointControlPosionEnum.TopMiddle);
                AddPC(end, PointControlPosionEnum.RightTopCorner);
                AddPC(RightMiddle, PointControlPosionEnum.RightMiddle);
                AddPC(RightBottomCorner, PointControlPosionEnum.RightBottomCorner);
                AddPC(BottomMiddle, PointControlPosionEnum.BottomMiddle);
                AddPC(LeftBottomCorner, PointControlPosionEnum.LeftBottomCorner);
                AddPC(LeftMiddle, PointControlPosionEnum.LeftMiddle);
            }
            else
            {
                UpdatePC(pointControlLeftTop, start, PointControlPosionEnum.LeftTopCorner);
                UpdatePC(pointControlTop, topMiddle, PointControlPosionEnum.TopMiddle);
                UpdatePC(pointControlRightTop, end, PointControlPosionEnum.RightTopCorner);
                UpdatePC(pointControlRight, RightMiddle, PointControlPosionEnum.RightMiddle);
                UpdatePC(pointControlBottomRight, RightBottomCorner, PointControlPosionEnum.RightBottomCorner);
                UpdatePC(pointControlBottom, BottomMiddle, PointControlPosionEnum.BottomMiddle);
                UpdatePC(pointControlBottomLeft, LeftBottomCorner, PointControlPosionEnum.LeftBottomCorner);
                UpdatePC(pointControlLeft, LeftMiddle, PointControlPosionEnum.LeftMiddle);
            }
        }

        private void AddPC(Point point, PointControlPosionEnum posionTypee)
        {
            PointControl pc = new PointControl();
            // A very high ZIndex keeps the handles above the drawn content.
            pc.SetValue(Canvas.ZIndexProperty, 999999);//设置为最大值
            ControlDragBehavior dragBehavior = new ControlDragBehavior();
            Interaction.GetBehaviors(pc).Add(dragBehavior);
            pc.Height = 10;
            pc.Width = 10;
            pc.ControlPoint = point;
            pc.PosionType = posionTypee;
            // Offsets of half the 10x10 size center the handle on its point.
            pc.SetValue(Canvas.LeftProperty, pc.ControlPoint.X - 5);
            pc.SetValue(Canvas.TopProperty, pc.ControlPoint.Y - 5);
            rootCanvas.Children.Add(pc);

            switch (posionTypee)
            {
                case PointControlPosionEnum.LeftTopCorner:
                    pointControlLeftTop = pc;
                    break;
                case PointControlPosionEnum.TopMiddle:
                    pointControlTop = pc;
                    break;
                case PointControlPosionEnum.RightTopCorner:
                    pointControlRightTop = pc;
                    break;
                case PointControlPosionEnum.RightMiddle:
                    pointControlRight = pc;
                    break;
                case PointControlPosionEnum.RightBottomCorner:
                    pointControlBottomRight = pc;
                    break;
                case PointControlPosionEnum.BottomMiddle:
                    pointControlBottom = pc;
                    break;
                case PointControlPosionEnum.LeftBottomCorner:
                    pointControlBottomLeft = pc;
                    break;
                case PointControlPosionEnum.LeftMiddle:
                    pointControlLeft = pc;
                    break;
                default:
                    break;
            }
        }

        private void UpdatePC(PointControl pointControl, Point point, PointControlPosionEnum posionTypee)
        {
            try
            {
                // Errors while moving a handle are swallowed.
                if (pointControl == null) return;
                pointControl.ControlPoint = point;
                pointControl.PosionType = posionTypee;
                pointControl.SetValue(Canvas.LeftProperty, pointControl.ControlPoint.X - 5);
                pointControl.SetValue(Canvas.TopProperty, pointControl.ControlPoint.Y - 5);
            }
            catch
            { }
        }

        /// <summary>
        /// 清除窗体
        /// </summary>
        public void ClearWindow()
        {
            ShowLoading(false);
            // Closing is reused with null sender and arguments, so btn_Close_Click must not depend
            // on them.
            btn_Close_Click(null, null);
        }

        public void ShowLoading(bool v)
        {
            // rootCanvas is collapsed whether the loading cover is shown or hidden.
            rootCanvas.Visibility = Visibility.Collapsed;
            coverUc.Visibility = v ? Visibility.Visible : Visibility.Collapsed;
        }

        public static void DEBUGOutput(string info)
        {
        }

        private void MaskWindowNew_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (isLongShoot)
            {
                if (maskViewModel.IsShowMode)
                {
                    e.Handled = true;
                    var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);

                    var mousePoint = e.GetPosition(rootCanvas);
                    var topLeft = matrix.Transform(mainCanvas.PointToScreen(new Point(0, 0)));
                    var bottomLeft = matrix.Transform(mainCanvas.PointToScreen(new Point(0, mainCanvas.ActualHeight)));


                    // Scrolling up stops once the canvas top is already below the screen top, and
                    // scrolling down stops once its bottom is inside the work area, keeping the
                    // long image from leaving a gap.
                    if (e.Delta > 0 && topLeft.Y > 0)
                    {
                        return;
                    }
                    if (e.Delta < 0)
                    {
                        if (bottomLeft.Y <= SystemParameters.WorkArea.Height)
                        {
                            return;
                        }
                    }
                    // One wheel delta unit moves the canvas one unit, e.g. a notch of 120 shifts
                    // it 120 down.
                    var gap = e.Delta;

                    // NaN guards keep a top that was never set, or an unknown image height, from
                    // being written to the canvas or scroll bar.
                    var finalH = (double)(mainCanvas.GetValue(Canvas.TopProperty)) + gap;


                    if (double.IsNaN(finalH))
                    {
                        return;
                    }
                    if (double.IsNaN(longImageHeight))
                    {
                        return;
                    }
                    mainCanvas.SetValue(Canvas.TopProperty, finalH);
                    // The background moves with the ink canvas so annotations stay aligned with
                    // the long image.
                    backgroundGrid.SetValue(Canvas.TopProperty, finalH);

                    longImageScrollBar.ValueChanged -= longImageScrollBar_ValueChanged;
                    // The handler is detached while the bar is set so this programmatic update
                    // does not re-enter longImageScrollBar_ValueChanged and move the canvas a
                    // second time; scroll value is the fraction of longImageHeight scrolled, e.g.
                    // top -600 over height 3000 gives 0.2.
                    longImageScrollBar.Value = -finalH / longImageHeight;
                    longImageScrollBar.ValueChanged += longImageScrollBar_ValueChanged;


                }

            }
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void MoveSpotWindow(Point start, Point end, Action<MaskWindowNew, bool> ReSizeAction)
        {
            // Moves are ignored until the region has been drawn once.
            if (!isDrawRectCompleted) return;
            // Both start and end are screen coordinates. The work is queued at Render priority, so
            // this method returns before the mask changes.
            mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point startTmp = rootCanvas.PointFromScreen(start);
                Point endTmp = rootCanvas.PointFromScreen(end);
                drawRectStartPoint = startTmp;
                drawRectEndPoint = endTmp;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry,
                                       drawRect,
                                       GeometryCombineMode.Exclude,
                                                 null);
                RefreshTooBarPosion(drawRectEndPoint);
                // The canvas is placed at drawRectStartPoint, so start is expected to be the
                // top-left corner, while the sizes use Abs and drawRect normalizes either order.
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = Math.Abs(drawRectEndPoint.X - drawRectStartPoint.X);
                mainCanvas.Height = Math.Abs(drawRectEndPoint.Y - drawRectStartPoint.Y);
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);

                if (maskViewModel.IsShowMode)
                {
                    mainPath.Fill = this.Resources["pathBGDark"] as SolidColorBrush;//灰色主色调
                    mainCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;//挖透明
                    rootCanvas.Background = this.Resources["ParentMainBackground"] as SolidColorBrush;//挖透明
                    mainCanvas.IsHitTestVisible = false;
                }
                mainCanvas.Dispatcher.Invoke(new Action(() =>
                {
                    ReSizeAction?.Invoke(this, maskViewModel.IsShowMode);

                }), DispatcherPriority.Render);
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// 一帧一帧播放
        /// </summary>
        /// <returns></returns>
        private int PlayShowModel()
        {
            if (maskViewModel.IsTempModel)
            {
                return 0;
            }
            int totalRow = this.UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1 && v != null).Count();
            if (totalRow == 0)
            {
                return 0;
            }
            if (indexPlay >= totalRow) // 播放完毕
            {
                foreach (var k in this.storyDic.Keys) // 恢复可见
                {
                    var storyBoard = storyDic[k];
                    storyBoard?.Stop();

                }
                storyDic.Clear();
                foreach (var v in this.UserPaintObjects)
                {
                    if (v != null && !v.IsRemoved && v.IsShowRect)
                    {
                        v.SetValue(OpacityProperty, maskViewModel.IsShowMode ? 1.0 : 0.7);
                    }
                }
                indexPlay = -1;
                return 0;
            }
            else
            {
                indexPlay = (indexPlay == -1) ? 1 : indexPlay + 1;
            }
            Dispatcher.Invoke(new Action(() =>
            {
                if (!maskViewModel.IsTempModel)
                    foreach (var v in this.UserPaintObjects)
                    {
                        if (v != null && v.IsShowRect && !v.IsRemoved && v.Order == indexPlay)
                        {
                            this.RefreshElementPosition(v);
                            ShowStoryStart(v, 1);
                            break;
                        }
                    }
            }));

            return totalRow - indexPlay;
        }

        /// <summary>
        /// 刷新toolbar的位置
        /// </summary>
        /// <param name="point"></param>
        private void RefreshTooBarPosion(Point point)
        {
            // The toolbar sits 5 below the region's lower edge. When that edge plus 50 reaches the
            // work area height it is pinned instead. Example: height 1040 and bottom 1000 put it
            // at 975.
            if (Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 50 >= SystemParameters.WorkArea.Height)
            {
                toolBar.SetValue(Canvas.TopProperty, SystemParameters.WorkArea.Height - 30 - 35);
            }
            else
            {
                toolBar.SetValue(Canvas.TopProperty, Math.Max(drawRectEndPoint.Y, drawRectStartPoint.Y) + 5);
            }

            double tempx = Math.Max(drawRectEndPoint.X, drawRectStartPoint.X);
            // The toolbar is right-aligned to the region's right edge, falls back to x 30 when it
            // would cross the left side, and is clamped to the work area width on the right.
            // ActualWidth is 0 before the first layout pass.
            if (tempx - toolBar.ActualWidth <= 0)
            {
                tempx = 30;
            }
            else if (tempx >= SystemParameters.WorkArea.Width)
            {
                tempx = SystemParameters.WorkArea.Width - toolBar.ActualWidth;
            }
            else
            {
                tempx = tempx - toolBar.ActualWidth;
            }
            toolBar.SetValue(Canvas.LeftProperty, tempx);
        }

        /// <summary>
        /// 缩放遮罩，因为幻灯片
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="startNew"></param>
        /// <param name="endNew"></param>
        /// <param name="ReSizeAction"></param>
        public void ScaleMask(double scale, Point startNew, Point endNew, Action ReSizeAction)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point startTmp = rootCanvas.PointFromScreen(startNew);
                Point endTmp = rootCanvas.PointFromScreen(endNew);
                // The old size must be read before drawRectStartPoint and drawRectEndPoint are
                // overwritten below. Example: 400x300 to 800x450 gives wScale 2 and hScale 1.5. A
                // zero old size gives infinite or NaN factors.
                var oldWidth = Math.Abs(drawRectStartPoint.X - drawRectEndPoint.X);
                var oldHeight = Math.Abs(drawRectStartPoint.Y - drawRectEndPoint.Y);
                var newWidth = Math.Abs(startTmp.X - endTmp.X);
                var newHeight = Math.Abs(startTmp.Y - endTmp.Y);
                var wScale = newWidth / oldWidth;
                var hScale = newHeight / oldHeight;
                drawRectStartPoint = startTmp;
                drawRectEndPoint = endTmp;
                drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                mainPath.Data = Geometry.Combine(oriRectGeometry,
                                            drawRect,
                                            GeometryCombineMode.Exclude,
                                                      null);
                RefreshTooBarPosion(drawRectEndPoint);
                mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                mainCanvas.Width = drawRect.Rect.Width;
                mainCanvas.Height = drawRect.Rect.Height;
                // Runs after the canvas has taken its new size and position, so the strokes are
                // scaled into the resized region.
                ScaleStrokesLocation(wScale, hScale);
                AddOrUpdateDragPointControls(drawRectStartPoint.X, drawRectStartPoint.Y, drawRectEndPoint.X, drawRectEndPoint.Y);
            }), DispatcherPriority.Render);
        }

        private void ScaleStrokesLocation(double wscale, double hscale)
        {
            if (mainCanvas.Strokes.Count > 0)
            {
                mainCanvas.Select(mainCanvas.Strokes);
                Rect rt = mainCanvas.GetSelectionBounds();
                // Only an empty selection, or one that is zero in both directions, is skipped; a
                // bounds zero in a single direction still reaches MapRectToRect.
                if (rt.IsEmpty || (rt.Width == 0.0 && rt.Height == 0.0))
                {
                    return;
                }
                double left = rt.Location.X;
                double top = rt.Location.Y;
                double right = rt.Width * wscale;
                double bottom = rt.Height * hscale;
                double distanceX = (right - rt.Width) / 2;
                double distanceY = (bottom - rt.Height) / 2;
                Rect newRect;

                newRect = new Rect();
                // Location is scaled from the canvas origin along with the size. Example: bounds
                // (10,20,100,50) with wscale 2 and hscale 1.5 become (20,30,200,75).
                Point pp = new Point(left * wscale, top * hscale);
                newRect.Location = pp;
                newRect.Width = right;
                newRect.Height = bottom;

                this.MoveSelection(rt, newRect);
            }
        }

        public void SetFillData()
        {
            IsLoadComplete = false;

            var fillRectData = maskViewModel.FillRectData;

            // With no saved data the caller is still told loading finished, but the delayed
            // mouse-move hookup and isIniCompleted further down are skipped.
            if (fillRectData == null)
            {
                loadCompleted?.Invoke();
                return;
            }                               
            var width96 = SelmelioSettings.Default.ScreenWidth;
            var height96 = SelmelioSettings.Default.ScreenHeight;

            if (!string.IsNullOrEmpty(fillRectData.Strokes))
            {
                using (var ms = new MemoryStream(Convert.FromBase64String(fillRectData.Strokes)))
                {
                    var strokes = new StrokeCollection(ms);
                    mainCanvas.Strokes.Add(strokes);
                }
                // Selecting every stroke is how the combined bounds are measured, and it lets
                // MoveSelection shift and scale all the loaded strokes together in one step.
                mainCanvas.Select(mainCanvas.Strokes);
                var bounds = mainCanvas.GetSelectionBounds();
                // With an empty stroke collection the bounds are Rect.Empty, so no rescale or mode
                // change happens.
                if (bounds != Rect.Empty)
                {
                    var width = bounds.Width;
                    var height = bounds.Height;
                    var newRect = new Rect();
                    // Stored coordinates were taken on a canvas RectWidth by RectHeight wide, so
                    // each is divided by RectWidth/ScreenWidth (or RectHeight/ScreenHeight) to fit
                    // the current screen. For example, RectWidth 1920 and ScreenWidth 1280 give a
                    // ratio of 1.5, so a stroke at X 300 lands at X 200.
                    newRect.Location = new Point(bounds.Location.X / (fillRectData.RectWidth / width96), bounds.Location.Y / (fillRectData.RectHeight / height96));
                    newRect.Width = width / (fillRectData.RectWidth / width96);
                    newRect.Height = height / (fillRectData.RectHeight / height96);
                    MoveSelection(bounds, newRect);
                    // Editing mode is turned off after the move so the restored strokes stay
                    // unselected and cannot be edited by accident.
                    mainCanvas.EditingMode = InkCanvasEditingMode.None;
                    UserOperate = UserDrawOpreateType.None;
                }
            }
            double xx = 0, yy = 0;
            var gangId = 0;
            foreach (var item in fillRectData.DataList)
            {
                // Each item carries its own WidthScale and HeightScale, and dividing by them
                // converts saved points back into canvas units.
                Point startPoint = new Point(item.LeftPointX / item.WidthScale, item.LeftPointY / item.HeightScale);
                Point endPoint = new Point(item.RightPointX / item.WidthScale, item.RightPointY / item.HeightScale);
                visualObjectModel = new InkCanvasChildItem();
                visualObjectModel.RenderTransform = new RotateTransform();
                visualObjectModel.IsEditable = true;
                // Only items with a visible rectangle keep their order number; the others get -1.
                visualObjectModel.Order = item.IsShowRect ? item.Order : -1;
                visualObjectModel.UserOperate = item.UserOperate;
                visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.Append;
                visualObjectModel.Start = startPoint;
                visualObjectModel.End = endPoint;
                visualObjectModel.TextSize = maskViewModel.LineWidth;
                visualObjectModel.LineWidth = maskViewModel.LineWidth;
                visualObjectModel.TextFamily = maskViewModel.TextFamily;
                var currentGuid = System.Guid.NewGuid().ToString("N");
                visualObjectModel.ID = "visual_" + currentGuid;
                FrameworkElement element = null;
                // This throws if SelectColor is not a colour string that ColorConverter can parse,
                // and that stops the rest of the load.
                var fillBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.SelectColor));
                visualObjectModel.Brush = fillBrush;
                visualObjectModel.StrokeBrush = visualObjectModel.Brush;
                visualObjectModel.LineWidth = item.LineWidth;
                switch (item.UserOperate)
                {
                    case UserDrawOpreateType.Circle:
                        gangId++;
                        var path = new System.Windows.Shapes.Rectangle()
                        {
                            Name = "visual_" + currentGuid
                        };
                        path.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        path.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        // In show mode the highlight is drawn fully opaque; when editing it is
                        // drawn partly see-through so the content beneath stays visible.
                        path.Opacity = isShowModel ? 1 : item.IsShowRect ? 0.7 : 0.95;
                        visualObjectModel.Brush = fillBrush;
                        path.Fill = visualObjectModel.Brush;
                        path.StrokeThickness = item.LineWidth;
                        path.Stroke = visualObjectModel.StrokeBrush;
                        element = path;

                        visualObjectModel.OrderVisibility = isShowModel ? Visibility.Collapsed : item.Order > 0 ? Visibility.Visible : Visibility.Collapsed;
                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.MoveRect:
                        visualObjectModel.IsUseFillBrush = false;

                        var path2 = new System.Windows.Shapes.Ellipse()
                        {
                            Name = "visual_" + currentGuid
                        };
                        path2.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        path2.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        path2.Opacity = 1;
                        // Spotlight shapes are filled with the shared move-background resource
                        // rather than the item's colour; if the resource is missing or is not a
                        // SolidColorBrush, the fill is null.
                        path2.Fill = (Resources["ParentMainBackgroundMove"] as SolidColorBrush);
                        path2.StrokeThickness = item.LineWidth;
                        path2.Stroke = visualObjectModel.StrokeBrush;
                        element = path2;

                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.MoveRectMask:
                        visualObjectModel.IsUseFillBrush = false;
                        visualObjectModel.TextSize = maskViewModel.LineWidth;

                        var path3 = new System.Windows.Shapes.Rectangle()
                        {
                            Name = "visual_" + currentGuid
                        };
                        path3.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        path3.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        path3.Opacity = 1;
                        path3.Fill = (Resources["ParentMainBackgroundMove"] as SolidColorBrush);
                        path3.StrokeThickness = visualObjectModel.LineWidth;
                        path3.Stroke = visualObjectModel.StrokeBrush;
                        element = path3;

                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.Text:
                        var path5 = new TextBox()
                        {
                            Name = "visual_" + currentGuid,
                            MinWidth = 100.0,
                            MinHeight = 20.0
                        };
                        visualObjectModel.TextFamily = new FontFamily(item.TextFamily);
                        visualObjectModel.Text = item.Text;
                        // Font size is scaled by width only, which keeps text in proportion to
                        // horizontal stretching.
                        visualObjectModel.TextSize = item.TextSize / item.WidthScale;
                        path5.FontFamily = visualObjectModel.TextFamily;
                        path5.Text = item.Text;
                        path5.FontSize = visualObjectModel.TextSize;
                        path5.TextWrapping = TextWrapping.Wrap;
                        path5.Foreground = fillBrush;
                        path5.Background = new SolidColorBrush(Colors.Transparent);
                        path5.BorderBrush = new SolidColorBrush(Colors.SkyBlue);
                        // In show mode the border is hidden so the text reads as plain text on the
                        // slide.
                        path5.BorderThickness = maskViewModel.IsShowMode ? new Thickness(0) : new Thickness(1);
                        path5.AcceptsReturn = true;
                        path5.IsReadOnly = true;
                        element = path5;
                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.UserHand:
                    case UserDrawOpreateType.DirectorArrowLine:
                    case UserDrawOpreateType.DottedLine:
                        var objPathGeometry = new System.Windows.Shapes.Path();
                        if (item.UserOperate == UserDrawOpreateType.DottedLine ||
                            item.UserOperate == UserDrawOpreateType.DirectorArrowLine)
                        {
                            objPathGeometry.StrokeThickness = item.LineWidth;
                        }

                        if (item.UserOperate == UserDrawOpreateType.DottedLine)
                        {
                            objPathGeometry.StrokeDashArray = new DoubleCollection()
                            {
                                2,
                                3
                            };
                            objPathGeometry.StrokeDashCap = PenLineCap.Triangle;
                            objPathGeometry.StrokeEndLineCap = PenLineCap.Square;
                            objPathGeometry.StrokeStartLineCap = PenLineCap.Round;
                        }

                        if (item.UserOperate == UserDrawOpreateType.UserHand)
                        {
                            objPathGeometry.ClipToBounds = true;
                        }
                        objPathGeometry.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        objPathGeometry.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        objPathGeometry.Fill = visualObjectModel.Brush;
                        objPathGeometry.Stroke = visualObjectModel.StrokeBrush;
                        objPathGeometry.IsManipulationEnabled = true;
                        objPathGeometry.Name = "visual_" + currentGuid;

                        xx = 0;
                        yy = 0;
                        xx = visualObjectModel.Start.X > visualObjectModel.End.X ? visualObjectModel.End.X : visualObjectModel.Start.X;
                        yy = visualObjectModel.Start.Y > visualObjectModel.End.Y ? visualObjectModel.End.Y : visualObjectModel.Start.Y;

                        // The line's box is widened by 30 and moved 15 to the left and up, which
                        // leaves a 15 unit margin on each side so arrow heads and line caps at the
                        // ends are not clipped.
                        objPathGeometry.Width = objPathGeometry.Width + 30;
                        xx = xx - 15;

                        objPathGeometry.Height = objPathGeometry.Height + 30;
                        visualObjectModel.Width = objPathGeometry.Width;
                        visualObjectModel.Height = objPathGeometry.Height;
                        yy = yy - 15;

                        element = objPathGeometry;

                        visualObjectModel.Content = objPathGeometry;
                        // A line is added to the canvas here, before its geometry is set, because
                        // the fallback below needs the item in the visual tree to translate points
                        // into its own space.
                        mainCanvas.Children.Add(visualObjectModel);
                        objPathGeometry.IsHitTestVisible = false;
                        if (!maskViewModel.IsShowMode)
                        {
                            AddItemHandler(visualObjectModel);
                        }
                        visualObjectModel.SetValue(InkCanvas.TopProperty, yy);
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, xx);



                        if (item.PathGeometryDatas != null && item.PathGeometryDatas.Count > 0)
                        {
                            var sourceString = item.PathGeometryDatas.First();
                            // Stored geometry holding this marker text cannot be parsed, so the
                            // item is skipped. It is skipped after it has already been added to
                            // the canvas, and it is never put into UserPaintObjects or
                            // HistoryList.
                            if (sourceString.Contains("非数字"))
                            {
                                continue;
                            }
                            // The cast relies on Geometry.Parse returning a StreamGeometry for
                            // path-markup strings.
                            var myPathGeometry = (StreamGeometry)Geometry.Parse(sourceString);
                            objPathGeometry.Data = myPathGeometry;
                        }
                        else
                        {
                            var vmodel = visualObjectModel;
                            // Queued at Render priority so that layout has placed the item before
                            // canvas points are translated into its local coordinates; translating
                            // straight away could give positions before layout.
                            vmodel.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                            {
                                var tempMousePoint = mainCanvas.TranslatePoint(vmodel.Start, vmodel);
                                var endMousePoint = mainCanvas.TranslatePoint(vmodel.End, vmodel);
                                if (vmodel.UserOperate == UserDrawOpreateType.UserHand)
                                {
                                    // UserHand items get an arrow whose head is at π/12 (15°) with
                                    // length 20; dotted lines and director arrows get a line,
                                    // dashed only for DottedLine.
                                    objPathGeometry.Data = DrawArrow(tempMousePoint, endMousePoint, Math.PI / 12, 20);
                                }
                                else
                                {
                                    objPathGeometry.Data = DrawLine(tempMousePoint, endMousePoint, vmodel.UserOperate == UserDrawOpreateType.DottedLine);
                                }
                            }));
                        }
                        UserPaintObjects.Add(visualObjectModel);
                        HistoryList.Add(visualObjectModel.ID);
                        // The continue skips the shared block after the switch, because this
                        // branch already adds, positions and registers the line itself.
                        continue;
                    case UserDrawOpreateType.Rect:
                        gangId++;
                        var path1 = new System.Windows.Shapes.Path()
                        {
                            Name = "visual_" + currentGuid
                        };
                        visualObjectModel.IsShowResizeControl = false;
                        visualObjectModel.OrderVisibility = isShowModel ? Visibility.Collapsed : item.Order > 0 ? Visibility.Visible : Visibility.Collapsed;
                        double rleft = visualObjectModel.Start.X;
                        double rTop = visualObjectModel.Start.Y;
                        double rBottom = visualObjectModel.End.Y;
                        double rRight = visualObjectModel.End.X;

                        path1.Name = "visual_" + currentGuid;
                        path1.Opacity = isShowModel ? 1 : 0.7;
                        path1.Fill = visualObjectModel.Brush;
                        path1.StrokeThickness = visualObjectModel.LineWidth;
                        path1.Stroke = visualObjectModel.StrokeBrush;
                        path1.Width = Math.Abs(rRight - rleft);
                        path1.Height = Math.Abs(rBottom - rTop);

                        visualObjectModel.Width = Math.Abs(rRight - rleft);
                        visualObjectModel.Height = Math.Abs(rBottom - rTop);
                        // This Start-based position is overwritten after the switch by the minimum
                        // of Start and End.
                        visualObjectModel.SetValue(InkCanvas.TopProperty, visualObjectModel.Start.Y);
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, visualObjectModel.Start.X);

                        var polygonPoint = new List<System.Windows.Point>();
                        visualObjectModel.PagePoint = item.PagePoint;
                        foreach (var point in item.PagePoint)
                        {
                            // Polygon points are saved in canvas coordinates and moved to be
                            // relative to the top-left of the item, because the path is drawn
                            // inside the child item. These points are not scaled the way Start and
                            // End are.
                            polygonPoint.Add(new Point(point.PointX - rleft, point.PointY - rTop));
                        }
                        path1.Data = mainCanvas.GetPathFromPoints(polygonPoint);
                        visualObjectModel.PathGeometryData = mainCanvas.GetPathString(path1.Data as PathGeometry);
                        element = path1;
                        break;
                    default:
                        // Unknown operation types are dropped without being added to the canvas.
                        continue;
                }
                if (element != null)
                {
                    element.IsHitTestVisible = false;
                    if (!maskViewModel.IsShowMode)
                    {
                        AddItemHandler(visualObjectModel);
                    }
                    visualObjectModel.Content = element;
                    mainCanvas.Children.Add(visualObjectModel);

                    if (element is TextBox)
                    {
                        (element as TextBox).TextChanged += TextBox_TextChanged;
                        (element as TextBox).MouseDoubleClick += TextBox_MouseDoubleClick;
                        (element as TextBox).LostFocus += TextBox_LostFocus;
                        if (!maskViewModel.IsShowMode)
                        {
                            AddEditMenu(visualObjectModel);
                        }
                        AddTextBinding(visualObjectModel);
                    }

                    // Using the minimum of Start and End places the item correctly even when it
                    // was drawn from right to left or from bottom to top.
                    visualObjectModel.SetValue(InkCanvas.TopProperty, Math.Min(visualObjectModel.Start.Y, visualObjectModel.End.Y));
                    visualObjectModel.SetValue(InkCanvas.LeftProperty, Math.Min(visualObjectModel.Start.X, visualObjectModel.End.X));
                    UserPaintObjects.Add(visualObjectModel);
                    HistoryList.Add(visualObjectModel.ID);
                }
            }
            // The field is cleared so that later drawing code does not go on acting on the last
            // restored item.
            visualObjectModel = null;
            loadCompleted?.Invoke();

            maskViewModel.IsDrawChecked = false;
            //添加一个延时操作 防止干扰渲染速度
            Task.Factory.StartNew(() =>
            {
                // Runs on a worker thread, so the half-second wait does not block the UI. The
                // handler is then attached through the dispatcher, because UI events can only be
                // changed on the UI thread.
                Thread.Sleep(500);
                Action ac = () =>
                {
                    // Removing the handler before adding it means repeated loads never attach it
                    // twice.
                    PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
                    PreviewMouseMove += MaskWindow_PreviewMouseMove1;
                };
                mainCanvas.Dispatcher.BeginInvoke(ac, null);
            });
            // This is set as soon as the delay has been queued, before the mouse handler has
            // actually been attached.
            isIniCompleted = true;
        }

        /// <summary>
        /// 启动动画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Play_Click(object sender, RoutedEventArgs e)
        {

            if (maskViewModel.IsTempModel)
            {
                int totalRow = this.UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v != null).Count();
                if (indexPlay == totalRow) // 播放完毕
                {
                    foreach (var k in this.storyDic.Keys) // 恢复可见
                    {
                        var storyBoard = storyDic[k];
                        storyBoard?.Stop();

                    }
                    storyDic.Clear();
                    foreach (var v in this.UserPaintObjects)
                    {
                        if (v != null && !v.IsRemoved && v.IsShowRect)
                        {
                            v.SetValue(OpacityProperty, 1.0);
                            v.OrderVisibility = Visibility.Visible;
                        }
                    }
                    indexPlay = -1;

                    return;
                }
                else
                {
                    indexPlay = (indexPlay == -1) ? 1 : indexPlay + 1;
                }
                Dispatcher.Invoke(new Action(() =>
                {
                    foreach (var v in this.UserPaintObjects)
                    {
                        if (v != null && !v.IsRemoved && v.IsShowRect && v.Order == indexPlay)
                        {
                            v.OrderVisibility = Visibility.Collapsed;
                            ShowStoryStart(v, 1);
                            break;
                        }
                    }
                }));
            }
            else
            {

                PlayShowModel();
            }
        }

        private void btn_Play2_Click(object sender, RoutedEventArgs e)
        {
            PlayShowModelBack();
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // Toolbar, drag handles and paint objects are hidden before the delayed screen copy so
            // they are not baked into the snapshot image.
            toolBar.Visibility = Visibility.Hidden;
            ShowOrHidePointControl(Visibility.Collapsed);
            FillRectDataRoot fillrectDataRoot = new FillRectDataRoot();
            fillrectDataRoot.IsLongShootImage = this.isLongShoot;
            fillrectDataRoot.IsEmbedResource = this.isEmbedResource;
            var matrix=VisualHelper.GetTransformFromDevice(rootCanvas);
            //保存幻灯片模式,除了遮罩区域之外的手势，文本，图片等
            foreach (var item in UserPaintObjects)
            {
                if (item.IsRemoved) continue;//剔除已经删除了的标记，后续可能还会用到
                item.IsUserSelected = false;
                if (item != null)//保存图片前，隐藏当前控件
                {
                    item.Visibility = Visibility.Hidden;
                }
                item.OrderVisibility = System.Windows.Visibility.Collapsed;
            }
            if (mainCanvas.Strokes.Count > 0)//保存遮罩区域的标记
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    mainCanvas.Strokes.Save(ms);
                    ms.Position = 0;
                    byte[] bytesData = new byte[ms.Length];
                    ms.Read(bytesData, 0, (int)ms.Length);
                    fillrectDataRoot.Strokes = Convert.ToBase64String(bytesData);
                }
            }
            // Ink is serialized first and only then cleared, so the screen snapshot taken later
            // holds the region without the strokes, and the strokes can be replayed on top of it.
            mainCanvas.Strokes.Clear();//清空看图片是否生成了
            this.UpdateLayout();
            mainCanvas.InvalidateVisual();
            Task.Factory.StartNew(() =>
            {
                // Runs on a pool thread so the UI thread is free to render the hidden state before
                // the copy is made back on the dispatcher.
                Thread.Sleep(500);//防止UI来不及渲染出来
                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    double leftTmp, topTmp;
                    if (string.IsNullOrEmpty(imageFilePath))
                    {
                        System.Drawing.Bitmap bmp = CopyBitmapFromScreenSnapshot(drawRect.Rect);
                        fillrectDataRoot.ImageRealHeight = bmp.Height;
                        fillrectDataRoot.ImageRealWidth = bmp.Width;
                        // The snapshot is in physical pixels while drawRect is in layout units.
                        // Example: a 600-wide region copied at 900 pixels gives Scale 1.5.
                        var scale = bmp.Width / drawRect.Rect.Width;
                        fillrectDataRoot.Scale = scale;
                        // GetTempFileName only reserves a unique name; the JPEG is written to the
                        // same name with a .jpg extension.
                        string localpic = Path.GetTempFileName();
                        localpic = Path.ChangeExtension(localpic, ".jpg");
                        bmp.Save(localpic, System.Drawing.Imaging.ImageFormat.Jpeg);
                        bmp.Dispose();
                        bmp = null;
                        fillrectDataRoot.CoverImage = localpic;
                    }
                    else
                    {
                        fillrectDataRoot.CoverImage = imageFilePath;
                        fillrectDataRoot.ImageRealHeight = imageHTemp;
                        fillrectDataRoot.ImageRealWidth = imageWTemp;
                    }
                    //保存并不影响界面显示
                    //遍历当前ctl面板中的信息集合，记录图片+文本，涂鸦信息
                    if (!String.IsNullOrEmpty(backgroundColor))
                    {
                        fillrectDataRoot.BackgroundColor = backgroundColor;
                    }
                    //保存遮罩坐标使用
                    fillrectDataRoot.LeftPointX = DrawRectStartPoint.X;
                    fillrectDataRoot.LeftPointY = DrawRectStartPoint.Y;
                    fillrectDataRoot.RightPointX = DrawRectEndPoint.X;
                    fillrectDataRoot.RightPointY = DrawRectEndPoint.Y;

                    foreach (var item in UserPaintObjects)
                    {
                        // Removed items, ink strokes and eraser marks are not stored as objects;
                        // ink travels separately as the base64 ISF data in Strokes.
                        if (item.IsRemoved || item.IsStroke || item.UserOperate == UserDrawOpreateType.Eraser) continue;//过滤掉橡皮擦
                        topTmp = (double)item.GetValue(InkCanvas.TopProperty);
                        leftTmp = (double)item.GetValue(InkCanvas.LeftProperty);
                        Point ptLeftTop = new Point(leftTmp, topTmp);
                        Point ptRightBottom = new Point(leftTmp + item.ActualWidth, topTmp + item.ActualHeight);
                        FillRectDataModel userDrawing = new FillRectDataModel();
                        // Line-like items keep their real Start and End points, which preserves
                        // their drawing direction; every other kind is saved as its bounding box
                        // from InkCanvas Left/Top plus its actual size.
                        if (item.UserOperate == UserDrawOpreateType.Line ||
                           item.UserOperate == UserDrawOpreateType.SpotLine ||
                           item.UserOperate == UserDrawOpreateType.Arrow ||
                           item.UserOperate == UserDrawOpreateType.GuideArrow ||
                           item.UserOperate == UserDrawOpreateType.GuideText ||
                           item.UserOperate == UserDrawOpreateType.BackDoor)
                        {
                            userDrawing.LeftPointX = item.Start.X;
                            userDrawing.LeftPointY = item.Start.Y;
                            userDrawing.RightPointX = item.End.X;
                            userDrawing.RightPointY = item.End.Y;
                        }
                        else
                        {
                            userDrawing.LeftPointX = leftTmp;
                            userDrawing.LeftPointY = topTmp;
                            userDrawing.RightPointX = ptRightBottom.X;
                            userDrawing.RightPointY = ptRightBottom.Y;
                        }

                        userDrawing.IsShowRect = item.IsShowRect;
                        if (item.UserOperate == UserDrawOpreateType.Text)
                        {
                            userDrawing.LeftPointX = ptLeftTop.X;
                            userDrawing.LeftPointY = ptLeftTop.Y;
                            userDrawing.RightPointX = ptRightBottom.X;
                            userDrawing.RightPointY = ptRightBottom.Y;
                            userDrawing.TextFamily = item.TextFamily.ToString();
                            TextBox tb = item.Content as TextBox;
                            userDrawing.Text = tb.Text;
                            userDrawing.TextSize = tb.FontSize;
                            // TextFamily is set twice; the TextBox font family assigned here is
                            // the value that is kept. Content must be a TextBox here.
                            userDrawing.TextFamily = tb.FontFamily.ToString();
                        }//其次是手画的圆圈，星星等多边形
                        else if (item.UserOperate == UserDrawOpreateType.StarPen || //鼠标的触屏绘制会在此情况下进入
                            (item.OriUserOperate == UserDrawOpreateType.StarPen))
                        {
                            userDrawing.UserOperate = UserDrawOpreateType.StarPen;
                            System.Windows.Shapes.Path pp = item.Content as System.Windows.Shapes.Path;
                            if (pp == null || pp.Data == null) continue;
                            userDrawing.PathGeometryData = this.mainCanvas.GetPathString((PathGeometry)pp.Data);
                            Point point;
                            // PagePoint values are overwritten in place, turning item-relative
                            // points into region fractions, so after saving the item itself holds
                            // the normalized values.
                            foreach (var temp in item.PagePoint)
                            {
                                point = new Point(temp.PointX + leftTmp, temp.PointY + topTmp);
                                // The item's canvas Left/Top is added first, so the fraction is
                                // measured from the canvas origin and not from the item.
                                temp.PointX = point.X / matrix.M11 /drawRect.Rect.Width;
                                temp.PointY = point.Y / matrix.M22 / drawRect.Rect.Height;
                            }
                            userDrawing.IsPagePointHasValue = true;
                            userDrawing.PagePoint = item.PagePoint;
                        }
                        // Sizes and positions are stored as fractions of the region, not pixels.
                        // Example: with M11 = 1 and an 800-wide region, a width or x of 200
                        // becomes 0.25. Both axes divide by the region size, so a zero-width or
                        // zero-height region gives infinite or NaN values.
                        userDrawing.HeightScale = Math.Abs(userDrawing.LeftPointY - userDrawing.RightPointY) / matrix.M22 / drawRect.Rect.Height;
                        userDrawing.WidthScale = Math.Abs(userDrawing.RightPointX - userDrawing.LeftPointX) / matrix.M11 / drawRect.Rect.Width;
                        userDrawing.DPIScale = matrix.M11;
                        userDrawing.PageLeftPointX = userDrawing.LeftPointX / matrix.M11 /drawRect.Rect.Width;
                        userDrawing.PageLeftPointY = userDrawing.LeftPointY / matrix.M22 / drawRect.Rect.Height;
                        userDrawing.PageRightPointX = userDrawing.RightPointX / matrix.M11 /drawRect.Rect.Width;
                        userDrawing.PageRightPointY = userDrawing.RightPointY / matrix.M22 / drawRect.Rect.Height;
                        userDrawing.IsPagePointHasValue = true;
                        userDrawing.UserOperate = item.UserOperate;
                        userDrawing.LineWidth = item.LineWidth;
                        userDrawing.Order = item.Order;
                        var solidColorBrush = item.Brush as SolidColorBrush;
                        // Brush must be a SolidColorBrush. Color.ToString gives the #AARRGGBB
                        // form.
                        userDrawing.SelectColor = solidColorBrush.Color.ToString();
                        fillrectDataRoot.DataList.Add(userDrawing);
                    }
                    // The data is handed to SaveAction before the window is closed.
                    SaveAction?.Invoke(fillrectDataRoot);
                    //关闭窗口并且执行保存功能
                    btn_Close_Click(sender, e);
                }), DispatcherPriority.Render);
            });
        }

        private void btn_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            toolBar.Visibility = Visibility.Hidden;

            ShowOrHidePointControl(Visibility.Collapsed);

            var fillRectData = new FillRectDataRoot();

            fillRectData.CourseId = courseId;

            var matrix = VisualHelper.GetTransformFromDevice(rootCanvas);


            // Visible paint objects are hidden so only the background appears in the captured
            // bitmap.
            foreach (var item in UserPaintObjects)
            {
                if (item.IsVisivile && item != null)
                {
                    item.Visibility = Visibility.Hidden;
                }
            }

            // Strokes stays unset when there is no ink.
            if (mainCanvas.Strokes.Count > 0)
            {
                using (var stream = new MemoryStream())
                {
                    mainCanvas.Strokes.Save(stream);
                    stream.Position = 0;
                    byte[] data = new byte[stream.Length];

                    stream.Read(data, 0, (int)stream.Length);
                    var strBase64 = Convert.ToBase64String(data);
                    fillRectData.Strokes = strBase64;
                }
            }


            // Strokes are already serialized into fillRectData above, so clearing them here only
            // keeps ink out of the screen capture.
            mainCanvas.Strokes.Clear();
            this.UpdateLayout();
            mainCanvas.InvalidateVisual();
            Task task = Task.Factory.StartNew(() =>
            {
                // The half-second wait lets the hidden objects and cleared strokes render before
                // the screen is captured, so the snapshot shows the bare region without ink or
                // overlays.
                Thread.Sleep(500);

                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (string.IsNullOrEmpty(imageFilePath))
                    {
                        System.Drawing.Bitmap copyBitmap = CopyBitmapFromScreenSnapshot(drawRect.Rect);

                        try
                        {
                            System.Windows.Forms.Clipboard.Clear();
                            // Clipboard access can fail while another process holds it, so setting
                            // the image is tried at most twice and stops after the first success;
                            // a failure is only logged and saving continues.
                            for (int i = 0; i < 2; i++)
                            {
                                try
                                {
                                    System.Windows.Forms.Clipboard.SetImage(copyBitmap);
                                    break;
                                }
                                catch (Exception ec)
                                {
                                    LogHelper.Instance.Error($"截图复制剪切板失败{i}次数。" + ec);
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Instance.Error("截图复制剪切板失败。" + ex);
                        }


                        fillRectData.ImageRealHeight = copyBitmap.Height;
                        fillRectData.ImageRealWidth = copyBitmap.Width;
                        // Scale relates captured pixels to the selected region's width, e.g. a
                        // 1500 px capture of a 1000-unit rectangle gives 1.5.
                        fillRectData.Scale = copyBitmap.Width / drawRect.Rect.Width;


                        // GetTempFileName creates an empty .tmp file; the bitmap is written to a
                        // new path with a .jpg extension instead.
                        var dest = Path.GetTempFileName();
                        dest = Path.ChangeExtension(dest, ".jpg");
                        copyBitmap.Save(dest);
                        copyBitmap.Dispose();
                        copyBitmap = null;


                        fillRectData.CoverImage = dest;
                    }
                    else
                    {
                        fillRectData.CoverImage = imageFilePath;
                        fillRectData.ImageRealHeight = this.imageHTemp;
                        fillRectData.ImageRealWidth = this.imageWTemp;
                    }



                    if (!string.IsNullOrEmpty(backgroundColor))
                    {
                        fillRectData.BackgroundColor = backgroundColor;
                    }

                    fillRectData.LeftPointX = DrawRectStartPoint.X;
                    fillRectData.LeftPointY = DrawRectStartPoint.Y;
                    fillRectData.RightPointX = DrawRectEndPoint.X;
                    fillRectData.RightPointY = DrawRectEndPoint.Y;
                    SaveAsAction?.Invoke(this, fillRectData);
                }), DispatcherPriority.Render);
            });


            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx210018",
                Passive = "",
                FromPos = "MaskWindowNew.btn_SaveAs_Click"
            });
        }

        private void btn_DrawPolygon_Click(object sender, RoutedEventArgs e)
        {
            
            // Polygon texture drawing keeps the existing background rather than clearing it.
            isClearBg = false;
            SetModel(false, false, Cursors.Arrow, UserDrawOpreateType.ImageTexture, InkCanvasEditingMode.None, true);
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx210014",
                Passive = "",
                FromPos = "MaskWindowNew.btn_MoHu_Click"
            });
        }

        private void longImageScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

            // The scroll value is a fraction of the long image height, so 0.25 on a 4000-high
            // image puts the canvas top at -1000.
            mainCanvas.SetValue(Canvas.TopProperty, -e.NewValue * longImageHeight);

        }

        /// <summary>
        /// 截屏画板
        /// return操作后，使用
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap CopyBitmapFromScreenSnapshot(Rect region)
        {
            if (region.IsEmpty)
            {
                return null;
            }
            var pstart = rootCanvas.PointToScreen(drawRectStartPoint);
            var pend = rootCanvas.PointToScreen(drawRectEndPoint);
            var region1 = new System.Drawing.Rectangle((int)pstart.X, (int)pstart.Y, (int)Math.Abs(pend.X - pstart.X), (int)Math.Abs(pend.Y - pstart.Y));
            var bitmap = new System.Drawing.Bitmap(region1.Width, region1.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.Clear(System.Drawing.Color.Transparent);
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.CopyFromScreen((int)pstart.X, (int)pstart.Y, 0, 0, region1.Size, System.Drawing.CopyPixelOperation.SourceCopy);

            }
            return bitmap;
        }


        private static object orderLocker = new object();

        // 加载的遮罩数据：封面图的本地文件、开始时间、显示大小，演示模式和加载完成后的回调
        private string tempFile;
        private DateTime dateTime;
        private double width96;
        private double height96;
        private bool isShowModel;
        private Action loadCompleted;
        public bool IsLoadComplete { get; set; }

        /// <summary>
        /// 关闭时的状态（由宿主读写）
        /// </summary>
        public int CloseState { get; set; }

        /// <summary>
        /// 更新大图时需要移动的坐标点
        /// </summary>
        public double MaxRectWidth { get; set; }

        /// <summary>
        /// 当前矩形框移动的偏移量
        /// </summary>
        public double MaxXWidth { get; set; }

        /// <summary>
        /// 填充遮罩区域：封面图放进窗口，再还原保存的墨迹和图形。saveDir 是封面图副本的目录（空则用系统临时目录）。
        /// </summary>
        public void IniData(FillRectDataRoot fillRectData, bool isShowModel = false, Action loadCompleted = null, string saveDir = "")
        {
            this.isShowModel = isShowModel;
            this.loadCompleted = loadCompleted;
            isEmbedResource = fillRectData.IsEmbedResource;
            isLongShoot = fillRectData.IsLongShootImage;
            courseId = fillRectData.CourseId;
            imageWTemp = fillRectData.ImageRealWidth;
            imageHTemp = fillRectData.ImageRealHeight;
            var md5 = new Md5Helper().GetStringMd5Value(fillRectData.CoverImage);
            var dir = string.IsNullOrEmpty(saveDir) ? System.IO.Path.GetTempPath() : saveDir;
            tempFile = System.IO.Path.Combine(dir, md5 + System.IO.Path.GetExtension(fillRectData.CoverImage.Split('?')[0]));
            dateTime = DateTime.Now;
            mainCanvas.davinci.AssetLoaded -= Davinci_AssetLoaded;
            mainCanvas.davinci.AssetLoaded += Davinci_AssetLoaded;
            LoadFillRectData(fillRectData);
        }

        /// <summary>
        /// 渲染器读出的遮罩数据：还原墨迹和图形
        /// </summary>
        private void Davinci_AssetLoaded(FillRectDataRoot fillRectData)
        {
            maskViewModel.FillRectData = fillRectData;
            SetFillData();
        }

        public StreamGeometry DrawArrow(Point pointStart, Point pointEnd, double arrowAngle = Math.PI / 12, double arrowLength = 20)
        {
            return mainCanvas.DrawArrow(pointStart, pointEnd, arrowAngle, arrowLength);
        }

        public StreamGeometry DrawLine(Point startPt, Point endPt, bool isSpotLine = false)
        {
            return mainCanvas.DrawLine(startPt, endPt, isSpotLine);
        }

        #region ICardPlayer

        public bool HasNext()
        {
            if (maskViewModel.IsTempModel)
            {
                return false;
            }
            int allCount = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1).Count();
            if (allCount == 0 || indexPlay == allCount)
            {
                return false;
            }
            return true;
        }

        public void PlayNext()
        {
            PlayShowModel();
        }

        public bool HasPrevious()
        {
            int allCount = UserPaintObjects.Where(v => v.IsShowRect && !v.IsRemoved && v.Order != -1).Count();
            if (allCount == 0 || indexPlay <= 0)
            {
                return false;
            }
            return true;
        }

        public void PlayPrevious()
        {
            PlayShowModelBack();
        }

        public void CloseWin()
        {
            this.Close();
        }

        public void ZoomIn()
        {
        }

        public void ZoomOut()
        {
        }

        public void RotationLeft()
        {
        }

        public void RotationRight()
        {
        }

        #endregion

        #region IDisposable


        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            UserPaintObjects.Clear();
            HistoryList.Clear();
            _disposed = true;
        }

        #endregion
    }
}
