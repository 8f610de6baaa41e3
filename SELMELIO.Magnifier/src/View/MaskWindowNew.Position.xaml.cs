/*
 * Restores a saved mask session onto this window. It cuts a width96 by height96 hole at
 * (targetScreenX, targetScreenY) out of the overlay, places the ink canvas over that hole and, in
 * full-screen mode, paints a decoded cover image behind it. The sizing and placement run through
 * Dispatcher.Invoke, so the caller waits for them, while the strokes and shapes from fillRectData
 * are rebuilt afterwards in a Render-priority callback. Each restored item is wrapped in an
 * InkCanvasChildItem, held for a moment in the shared visualObjectModel field, then recorded in
 * UserPaintObjects and HistoryList. Mouse-move tracking is detached at the start and reattached
 * about half a second after the items are queued.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using SELMELIO.Models;
using SELMELIO.Enums;
using SELMELIO.Controls.Adorners;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : IDisposable
    {
        /// <summary>
        /// 设置遮罩区域位置
        /// </summary>
        /// <param name="fillRectData"></param>
        /// <param name="isFullScreen"></param>
        /// <param name="width96"></param>
        /// <param name="height96"></param>
        public void SetMaskWindowNewPosition(FillRectDataRoot fillRectData, bool isFullScreen, double width96, double height96)
        {
            // The whole restore runs in this delegate, on the window's thread.
            Action action = () =>
            {
                // The handler is detached here and reattached only by the delayed task at the end
                // of the stroke callback, so mouse moves during the restore never reach it.
                PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
                DEBUGOutput("继续");
                toolBar.Visibility = Visibility.Visible; //显示工具栏
                isDrawRectCompleted = true;
                // These flags put the window into editable, non-temporary, non-show mode. The
                // later !IsShowMode checks, which attach click handlers and edit menus and pick
                // text borders, read this value.
                maskViewModel.IsTempModel = false;
                maskViewModel.IsShowMode = false; //强行设置为可编辑模式
                maskViewModel.IsEditModel = true;
                // ShowOrHidePointControl receives Collapsed in full-screen mode and Visible
                // otherwise.
                ShowOrHidePointControl(isFullScreen ? Visibility.Collapsed : Visibility.Visible);
                // The end point adds the 96-DPI size to the stored top-left, e.g. (100,50) with
                // 800×600 gives (900,650).
                var startPoint = new System.Windows.Point(targetScreenX, targetScreenY);
                var endPoint = new System.Windows.Point(startPoint.X + width96, startPoint.Y + height96);
                drawRect.Rect = new Rect(startPoint, endPoint);
                // Exclude subtracts drawRect from oriRectGeometry, so mainPath draws the overlay
                // everywhere except the restored rectangle.
                mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);
                //计算显示坐标
                var wscale = width96 / mainCanvas.ActualWidth;
                // ActualWidth and ActualHeight are read before Width and Height are reassigned
                // below, so each scale is new size over the current rendered size, e.g. rendered
                // 400 wide and width96 800 gives 2. A canvas with no layout yet (ActualWidth 0)
                // gives an infinite ratio. These ratios only rescale strokes outside full-screen
                // mode.
                var hscale = height96 / mainCanvas.ActualHeight;
                mainCanvas.Width = width96;
                mainCanvas.Height = height96;
                //里面的坐标用绝对屏幕坐标
                RefreshTooBarPosion(endPoint);
                // Top and Left put the canvas's top-left exactly on the hole's top-left.
                mainCanvas.SetValue(Canvas.TopProperty, startPoint.Y);
                mainCanvas.SetValue(Canvas.LeftProperty, startPoint.X);
                mainCanvas.Visibility = Visibility.Visible;
                mainCanvas.SnapsToDevicePixels = true;
                //获取全屏图片
                if (isFullScreen) //如果是全屏显示
                {
                    // The cover image is decoded only in full-screen mode.
                    BitmapImage bitmapImage = new BitmapImage();
                    // CoverImage is opened as a file path, read-only with shared read, wrapped in
                    // FileDecryptedStream, and disposed when the using block ends.
                    using (var fr = new SELMELIO.HttpProxy.Files.FileDecryptedStream(new FileStream(fillRectData.CoverImage, FileMode.Open, FileAccess.Read, FileShare.Read)))
                    {
                        fr.Position = 0;

                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = fr;
                        // OnLoad makes the BitmapImage read all of its data during EndInit, which
                        // lets the stream be disposed right after. Freeze makes the bitmap
                        // immutable.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        // With both decode sizes set, WPF decodes to exactly that pixel size
                        // without keeping the aspect ratio. The int casts truncate, e.g. 799.5
                        // becomes 799.
                        bitmapImage.DecodePixelHeight = (int)height96;
                        bitmapImage.DecodePixelWidth = (int)width96;
                        bitmapImage.EndInit();
                        bitmapImage.Freeze();
                    }
                    //将图片设置到画布中
                    backgroundGrid.Visibility = Visibility.Visible;
                    // The grid copies the canvas size and position so the image lines up exactly
                    // behind the hole.
                    backgroundGrid.Width = mainCanvas.Width;
                    backgroundGrid.Height = mainCanvas.Height;
                    backgroundGrid.SetValue(Canvas.TopProperty, startPoint.Y);
                    backgroundGrid.SetValue(Canvas.LeftProperty, startPoint.X);
                    ImageBrush imgBrush = new ImageBrush(bitmapImage);
                    backgroundGrid.Background = imgBrush;
                    // Forces a synchronous layout pass, so the new sizes and positions take effect
                    // before this delegate returns.
                    this.UpdateLayout();
                    bitmapImage = null;
                }
                else
                {
                    // Outside full-screen mode no cover image is loaded and the grid is hidden.
                    backgroundGrid.Visibility = Visibility.Collapsed;
                }
                //设置画布的颜色
                mainCanvas.Background = Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                // Queued at Render priority on the same dispatcher, so the strokes and shapes load
                // only after the current delegate has finished.
                mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        int nCount = 0;
                        //加载笔画数据
                        mainCanvas.Strokes.Clear(); //添加前清掉
                        if (!string.IsNullOrEmpty(fillRectData.Strokes))
                        {
                            // Strokes holds base64 text that StrokeCollection reads as serialized
                            // ink. Malformed base64 makes Convert.FromBase64String throw.
                            using (var ms = new MemoryStream(Convert.FromBase64String(fillRectData.Strokes)))
                            {
                                var strokecollection = new StrokeCollection(ms);
                                mainCanvas.Strokes.Add(strokecollection);
                            }
                            // Selecting every stroke lets GetSelectionBounds return their joint
                            // bounding box. It returns Rect.Empty when nothing is selected, which
                            // skips the rescale.
                            mainCanvas.Select(mainCanvas.Strokes);
                            var strokesBounds = mainCanvas.GetSelectionBounds(); //选择区域的大小
                            if (strokesBounds != Rect.Empty)
                            {
                                var rectWidth = strokesBounds.Width;
                                var rectHeight = strokesBounds.Height;
                                var newrect = new Rect();
                                if (isFullScreen)
                                {
                                    // In full-screen mode, coordinates are divided by the
                                    // saved-width-to-current-width ratio. For example, RectWidth
                                    // 1920 and width96 960 give a ratio of 2, so X 300 becomes 150
                                    // and width 400 becomes 200.
                                    newrect.Location = new System.Windows.Point(strokesBounds.Location.X / (fillRectData.RectWidth / width96), strokesBounds.Location.Y / (fillRectData.RectHeight / height96));
                                    newrect.Width = rectWidth / (fillRectData.RectWidth / width96);
                                    newrect.Height = rectHeight / (fillRectData.RectHeight / height96);
                                }
                                else
                                {
                                    // Otherwise bounds are multiplied by wscale and hscale, the
                                    // ratio of new size to rendered canvas size.
                                    newrect.Location = new System.Windows.Point(strokesBounds.Location.X * wscale, strokesBounds.Location.Y * hscale);
                                    newrect.Width = rectWidth * wscale;
                                    newrect.Height = rectHeight * hscale;
                                }
                                // The old bounds and the target rectangle go to MoveSelection.
                                // Afterwards the canvas editing mode and UserOperate are both
                                // reset to None.
                                MoveSelection(strokesBounds, newrect);

                                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                                this.UserOperate = UserDrawOpreateType.None;
                            }
                        }
                        //添加矩形
                        mainCanvas.Children.Clear();

                        //对画布进行偏移
                        double moveLeft = 0;
                        // moveLeft and moveTop are used only by the line branch to offset its
                        // padded item.
                        double moveTop = 0;

                        foreach (var item in fillRectData.DataList)
                        {
                            // Saved coordinates are divided by the item's own scales, e.g.
                            // LeftPointX 400 with WidthScale 2 gives 200. A zero scale gives
                            // infinity.
                            var start = new System.Windows.Point(item.LeftPointX / item.WidthScale, item.LeftPointY / item.HeightScale);
                            var end = new System.Windows.Point(item.RightPointX / item.WidthScale, item.RightPointY / item.HeightScale);

                            #region 对新增方法的初始化
                            // visualObjectModel is a shared field reassigned for each item, so
                            // deferred callbacks must copy it first (see temChildItem).
                            visualObjectModel = new InkCanvasChildItem();
                            visualObjectModel.RenderTransform = new RotateTransform();
                            visualObjectModel.IsEditable = true;
                            // The saved order number is kept only when IsShowRect is true.
                            // Otherwise it is -1.
                            visualObjectModel.Order = item.IsShowRect ? item.Order : -1;
                            visualObjectModel.UserOperate = item.UserOperate;
                            visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.New;
                            visualObjectModel.Start = start;
                            visualObjectModel.End = end;
                            //设置遮罩设置的参数
                            visualObjectModel.TextSize = maskViewModel.LineWidth;
                            // LineWidth starts from the view model but is overwritten below with
                            // the item's own width. TextSize likewise is replaced in the text
                            // case.
                            visualObjectModel.LineWidth = maskViewModel.LineWidth;
                            visualObjectModel.TextFamily = maskViewModel.TextFamily;
                            // The same "visual_" plus GUID string becomes both the item ID and the
                            // inner shape's Name. The "N" format gives 32 hex digits without
                            // hyphens.
                            var id = Guid.NewGuid().ToString("N");
                            visualObjectModel.ID = "visual_" + id;
                            FrameworkElement shape = null;
                            // SelectColor is parsed by ColorConverter. An unrecognised string
                            // makes ConvertFromString throw.
                            var colorBursh = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.SelectColor));
                            visualObjectModel.Brush = colorBursh; //设置内部填充
                            // The same brush instance is used for both fill and outline.
                            visualObjectModel.StrokeBrush = visualObjectModel.Brush; //设置线段颜色
                            visualObjectModel.LineWidth = item.LineWidth; //设置画笔的宽度
                            #endregion
                            switch (item.UserOperate)
                            {
                                // Rectangles are filled solid with the item colour, and their
                                // order badge is collapsed.
                                case UserDrawOpreateType.Rectangles:
                                    {
                                        nCount++;
                                        var rect = new Rectangle() { Name = "visual_" + id };

                                        rect.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                                        rect.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                                        rect.Opacity = 1;
                                        visualObjectModel.Brush = colorBursh;
                                        rect.Fill = visualObjectModel.Brush;
                                        rect.StrokeThickness = item.LineWidth;
                                        rect.Stroke = visualObjectModel.StrokeBrush;
                                        shape = rect;

                                        //将所有图形取消序号的显示
                                        visualObjectModel.OrderVisibility = Visibility.Collapsed;
                                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                                    }
                                    break;
                                // Ellipses are outlined in the item colour and filled with the
                                // canvas background resource.
                                case UserDrawOpreateType.Ellipse:
                                    {
                                        visualObjectModel.IsUseFillBrush = false; //没有取实心应用颜色
                                        var ellipse = new Ellipse() { Name = "visual_" + id };
                                        ellipse.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                                        ellipse.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                                        ellipse.Opacity = 1;
                                        ellipse.Fill = Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                                        ellipse.StrokeThickness = item.LineWidth;
                                        ellipse.Stroke = visualObjectModel.StrokeBrush;
                                        shape = ellipse;
                                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                                    }
                                    break;
                                // RoundRect is drawn as a Rectangle outlined in the item colour
                                // and filled like the ellipse.
                                case UserDrawOpreateType.RoundRect:
                                    {
                                        visualObjectModel.IsUseFillBrush = false; //没有取实心应用颜色
                                        visualObjectModel.TextSize = maskViewModel.LineWidth;
                                        var rect = new Rectangle() { Name = "visual_" + id };

                                        rect.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                                        rect.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                                        rect.Opacity = 1;
                                        rect.Fill = Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                                        rect.StrokeThickness = visualObjectModel.LineWidth;
                                        rect.Stroke = visualObjectModel.StrokeBrush;
                                        shape = rect;

                                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                                    }
                                    break;
                                // Text becomes a read-only, wrapping TextBox at least 100×20. In
                                // full-screen mode the size is divided by WidthScale, e.g. 24 with
                                // scale 2 gives 12.
                                case UserDrawOpreateType.Text:
                                    {
                                        var shape1 = new TextBox() { Name = "visual_" + id, MinWidth = 100, MinHeight = 20 };
                                        visualObjectModel.TextFamily = new FontFamily(item.TextFamily);
                                        visualObjectModel.Text = item.Text;
                                        visualObjectModel.TextSize = isFullScreen ? item.TextSize / item.WidthScale : item.TextSize;
                                        shape1.FontFamily = visualObjectModel.TextFamily;
                                        shape1.Text = item.Text;
                                        shape1.FontSize = visualObjectModel.TextSize;
                                        shape1.TextWrapping = TextWrapping.Wrap;
                                        shape1.Foreground = colorBursh;
                                        //设置文本框的字体透明度
                                        shape1.Background = new SolidColorBrush(Colors.Transparent);
                                        shape1.BorderBrush = new SolidColorBrush(Colors.SkyBlue);
                                        // The border is hidden in show mode and one unit thick
                                        // otherwise.
                                        shape1.BorderThickness = maskViewModel.IsShowMode ? new Thickness(0) : new Thickness(1);
                                        shape1.AcceptsReturn = true;
                                        shape1.IsReadOnly = true;
                                        shape = shape1;
                                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                                    }
                                    break;
                                // All three line kinds share one Path and take their own exit from
                                // the loop below.
                                case UserDrawOpreateType.Line://如果是线条
                                case UserDrawOpreateType.ArrowLine://如果是带箭头的线条
                                case UserDrawOpreateType.DashALine://如果是虚线
                                    {
                                        System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();

                                        // StrokeThickness is set only for plain and dashed lines.
                                        // Arrow lines keep the Path default.
                                        if (item.UserOperate == UserDrawOpreateType.DashALine || item.UserOperate == UserDrawOpreateType.Line) //如果是直线 与 虚线 才起作用
                                        {
                                            path.StrokeThickness = item.LineWidth;
                                        }
                                        if (item.UserOperate == UserDrawOpreateType.DashALine) //如果是虚线
                                        {
                                            // WPF dash array values are multiples of the stroke
                                            // thickness, so this gives dashes of 2 and gaps of 3
                                            // thicknesses.
                                            path.StrokeDashArray = new DoubleCollection() { 2, 3 };
                                            path.StrokeDashCap = PenLineCap.Triangle;
                                            path.StrokeEndLineCap = PenLineCap.Square;
                                            path.StrokeStartLineCap = PenLineCap.Round;
                                        }
                                        if (item.UserOperate == UserDrawOpreateType.ArrowLine) //如果是箭头
                                        {
                                            path.ClipToBounds = true;
                                        }
                                        path.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                                        path.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                                        path.Fill = visualObjectModel.Brush;
                                        path.Stroke = visualObjectModel.StrokeBrush;
                                        path.IsManipulationEnabled = true;
                                        path.Name = "visual_" + id; //设置调试名称
                                        #region 设置画布偏移（方案一）
                                        moveLeft = 0;
                                        moveTop = 0;
                                        // The item box is the segment's bounding box grown by 15
                                        // on every side. For example, start (100,50) and end
                                        // (40,120) give Left 25, Top 35, width 90 and height 100.
                                        moveLeft = (visualObjectModel.Start.X > visualObjectModel.End.X ? visualObjectModel.End.X : visualObjectModel.Start.X);
                                        moveTop = (visualObjectModel.Start.Y > visualObjectModel.End.Y ? visualObjectModel.End.Y : visualObjectModel.Start.Y);
                                        path.Width += 30;
                                        moveLeft -= 15;
                                        path.Height += 30;
                                        visualObjectModel.Width = path.Width;
                                        visualObjectModel.Height = path.Height;
                                        moveTop -= 15;
                                        shape = path;
                                        #endregion
                                        visualObjectModel.Content = path;
                                        // Line items are added to the canvas here, and the
                                        // continue below skips the common block. That is why they
                                        // are positioned with moveLeft and moveTop, not the
                                        // minimum of Start and End.
                                        mainCanvas.Children.Add(visualObjectModel);

                                        shape.IsHitTestVisible = false;
                                        //添加单击事件
                                        if (!maskViewModel.IsShowMode)
                                        {
                                            AddItemHandler(visualObjectModel);
                                        }
                                        visualObjectModel.SetValue(InkCanvas.TopProperty, moveTop);
                                        visualObjectModel.SetValue(InkCanvas.LeftProperty, moveLeft);

                                        if (item.PathGeometryDatas != null && item.PathGeometryDatas.Count > 0) //如果是画线
                                        {
                                            // Only the first saved path string is used. When it
                                            // contains the marker text, continue skips the item
                                            // before it is recorded in UserPaintObjects and
                                            // HistoryList, while the item stays on the canvas
                                            // without path data.
                                            var pathstring = item.PathGeometryDatas.First();
                                            if (pathstring.Contains("非数字"))
                                            {
                                                continue; //跳出循环
                                            }
                                            var data1 = (StreamGeometry)Geometry.Parse(pathstring);
                                            path.Data = data1;
                                        }
                                        else
                                        {
                                            // The current item is copied into a local because the
                                            // deferred callback runs after the loop has moved
                                            // visualObjectModel to later items and finally to
                                            // null.
                                            InkCanvasChildItem temChildItem = visualObjectModel;
                                            visualObjectModel.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                // TranslatePoint maps canvas-space Start and End
                                                // into the item's own space, which is offset by the
                                                // 15-unit padding. The Render-priority queue lets
                                                // this run after the item has been placed.
                                                System.Windows.Point start1 = mainCanvas.TranslatePoint(temChildItem.Start, temChildItem);
                                                System.Windows.Point end1 = mainCanvas.TranslatePoint(temChildItem.End, temChildItem);
                                                if (temChildItem.UserOperate == UserDrawOpreateType.ArrowLine) //绘制箭头
                                                {
                                                    // The arrow is built from an angle of π/12 (15°) and
                                                    // a value of 20 passed to DrawArrow. After that the
                                                    // callback returns without drawing a plain line.
                                                    path.Data = DrawArrow(start1, end1, Math.PI / 6 / 2, 20);
                                                    return;
                                                }
                                                path.Data = DrawLine(start1, end1, temChildItem.UserOperate == UserDrawOpreateType.DashALine);
                                            }), DispatcherPriority.Render, null);
                                        }
                                        // Line items are recorded here because the common
                                        // registration block is skipped for them.
                                        UserPaintObjects.Add(visualObjectModel);
                                        HistoryList.Add(visualObjectModel.ID);
                                        continue; //忽略当前的代码
                                    }
                                // Order items are a freehand path built from the saved PagePoint
                                // list, and their resize control is turned off.
                                case UserDrawOpreateType.Order: //新增不需要添加数字
                                    {
                                        nCount++;
                                        visualObjectModel.IsShowResizeControl = false;
                                        //将所有图形取消序号的显示
                                        visualObjectModel.OrderVisibility = Visibility.Collapsed;

                                        var ellipse = new System.Windows.Shapes.Path();

                                        //存储当前的div位置和大小
                                        double left = start.X;
                                        double top = start.Y;
                                        double width = end.Y;
                                        double height = end.X;
                                        ellipse.Name = "visual_" + id;

                                        ellipse.Opacity = 1;
                                        ellipse.Fill = visualObjectModel.Brush;
                                        ellipse.StrokeThickness = visualObjectModel.LineWidth;
                                        ellipse.Stroke = visualObjectModel.StrokeBrush;

                                        ellipse.Width = Math.Abs(height - left);
                                        ellipse.Height = Math.Abs(width - top);
                                        visualObjectModel.Width = Math.Abs(height - left);
                                        visualObjectModel.Height = Math.Abs(width - top);
                                        visualObjectModel.SetValue(InkCanvas.TopProperty, visualObjectModel.Start.Y);
                                        visualObjectModel.SetValue(InkCanvas.LeftProperty, visualObjectModel.Start.X);
                                        var list = new System.Collections.Generic.List<System.Windows.Point>();
                                        visualObjectModel.PagePoint = item.PagePoint;
                                        // The points are shifted to be relative to Start, the
                                        // item's top-left, e.g. PagePoint (150,90) with start
                                        // (100,50) becomes (50,40). PagePoint values are not
                                        // divided by the item scales.
                                        foreach (var pagePoint in item.PagePoint)
                                        {
                                            list.Add(new System.Windows.Point(pagePoint.PointX - left, pagePoint.PointY - top));
                                        }
                                        ellipse.Data = mainCanvas.GetPathFromPoints(list); //线条路径
                                        // The cast requires GetPathFromPoints to have returned a
                                        // PathGeometry. The serialized string is stored on the
                                        // item as PathGeometryData.
                                        visualObjectModel.PathGeometryData = mainCanvas.GetPathString((PathGeometry)ellipse.Data); //当前线段的数据
                                        shape = ellipse;
                                        break;
                                    }
                                // Freedom and None leave shape null, so the block below adds
                                // nothing for them.
                                case UserDrawOpreateType.Freedom://以后忽略该参数
                                case UserDrawOpreateType.None:
                                    {
                                        break;
                                    }
                            }

                            // This common block handles Rectangles, Ellipse, RoundRect, Text and
                            // Order.
                            if (shape != null)
                            {
                                // Hit testing is turned off on the inner shape, so mouse hits land
                                // on the wrapping item instead.
                                shape.IsHitTestVisible = false;
                                //添加单击事件
                                if (!maskViewModel.IsShowMode)
                                {
                                    AddItemHandler(visualObjectModel);
                                }
                                
                                visualObjectModel.Content = shape;
                                mainCanvas.Children.Add(visualObjectModel);
                                // Only text items get the TextBox event wiring and the text
                                // binding. The edit menu is added only outside show mode.
                                if (shape is TextBox) //如果是文本
                                {
                                    //该代码为强制实现必须 
                                    (shape as TextBox).TextChanged += TextBox_TextChanged;
                                    (shape as TextBox).MouseDoubleClick += TextBox_MouseDoubleClick;
                                    (shape as TextBox).LostFocus += TextBox_LostFocus;
                                    //添加编辑菜单
                                    if (!maskViewModel.IsShowMode)
                                    {
                                        AddEditMenu(visualObjectModel);
                                    }
                                    AddTextBinding(visualObjectModel);
                                }
                                // The item is placed at the smaller of Start and End on each axis,
                                // so it is correct whichever corner drawing began from, e.g. start
                                // (300,200) and end (100,50) give Left 100 and Top 50. For Order
                                // items this replaces the Start-based position set earlier.
                                visualObjectModel.SetValue(InkCanvas.TopProperty, Math.Min(visualObjectModel.Start.Y, visualObjectModel.End.Y));
                                visualObjectModel.SetValue(InkCanvas.LeftProperty, Math.Min(visualObjectModel.Start.X, visualObjectModel.End.X));
                                UserPaintObjects.Add(visualObjectModel); //不管是文本还是图形，将对象必须加入集合
                                HistoryList.Add(visualObjectModel.ID);
                            }
                        }
                        // The shared field is cleared so no later code keeps acting on the last
                        // restored item.
                        visualObjectModel = null;
                        this.maskViewModel.IsDrawChecked = false;
                        // The background task waits 500 ms off the UI thread, then posts the
                        // resubscription back to the dispatcher. Removing before adding leaves
                        // exactly one subscription even if the handler was attached in the
                        // meantime.
                        Task.Factory.StartNew(() =>
                        {
                            System.Threading.Thread.Sleep(500);
                            mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                //重新给整个遮罩加上事件                            
                                PreviewMouseMove -= MaskWindow_PreviewMouseMove1;
                                PreviewMouseMove += MaskWindow_PreviewMouseMove1;
                            }), null);
                        });
                    }), DispatcherPriority.Render, null);
            };
            // Invoke is synchronous. A caller on another thread blocks until the layout part above
            // finishes, but not the queued stroke and shape callback.
            Dispatcher.Invoke(action);
        }
    }
}
