/*
 * Loads a saved spotlight layout into the mask window and shows it over a centred hole in the
 * mask. IniData works in three steps. A background task finds the cover picture (a cached
 * download, a local path, or an SDK data file), reads its pixel size, fits it into the screen work
 * area and stores a per-item scale on every data model. A continuation then marshals to the
 * dispatcher to place the hole, canvas and picture. A further queued dispatcher operation restores
 * saved ink strokes and rebuilds each shape into mainCanvas and UserPaintObjects. The Dispose pair
 * empties UserPaintObjects.
 */
using SELMELIO.Enums;
using SELMELIO.HttpProxy.Files;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Magnifier.SpotLight.ViewModels;
using SELMELIO.Models;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using SELMELIO.Windows.BaseConstants;
using SELMELIO.Windows.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace SELMELIO.Magnifier.SpotLight.View
{
    public partial class MaskWindow : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="fillRectData"></param>
        public void IniData(FillRectDataRoot fillRectData, bool isShowModel = false, Action loadCompleted = null)
        {
            // Set on the calling thread before the task starts. This flag picks how the cover path
            // is resolved and how its size is read.
            isEmbedResource = fillRectData.IsEmbedResource;

            // These are written by the worker task and read only in the continuation. The
            // continuation starts after the task has finished, so they hold the fitted display
            // size by then.
            var width96 = 0.0;
            var height96 = 0.0;

            var md5 = new Md5Helper();
            // Hashing the cover path or URL gives each source a stable cache file name, so loading
            // the same picture again finds the existing file and skips the download. The source's
            // extension is kept on the cache name.
            var encode = md5.GetStringMd5Value(fillRectData.CoverImage);
            var tempFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp", encode + System.IO.Path.GetExtension(fillRectData.CoverImage));

            DEBUGOutput("进来了");

            // Used only to time the download. It is reset just before the download starts.
            DateTime startTime = DateTime.Now;
            Task.Factory.StartNew(() =>
            {
                // Recorded on the worker thread as the number of saved shapes.
                baseObjectCount = fillRectData.DataList.Count;
                if (!isEmbedResource)
                {
                    // A cache file that already exists is reused as is. Only a missing one leads
                    // to a download or to using the source path directly.
                    if (!File.Exists(tempFile))
                    {
                        // The check ignores case, and "https" also starts with "http", so both
                        // schemes are downloaded. Any other value is treated as a local path.
                        if (fillRectData.CoverImage.StartsWith("http", StringComparison.CurrentCultureIgnoreCase))
                        {
                            DEBUGOutput("网络图片");
                            using (WebClient wc = new WebClient())
                            {
                                DEBUGOutput("下载图片");
                                startTime = DateTime.Now;
                                wc.DownloadFile(fillRectData.CoverImage, tempFile);

                                DEBUGOutput(string.Format("下载完成,耗时：{0}秒", DateTime.Now.Subtract(startTime).TotalSeconds));

                                wc.Dispose();
                            }
                        }
                        else
                        {
                            // A local source is used in place, so tempFile no longer points into
                            // the cache folder.
                            tempFile = fillRectData.CoverImage;
                        }
                    }
                }
                else
                {
                    // Embedded resources are looked up in order: an existing path as given, then a
                    // path with the "\21" prefix under Data\AESENC, then a path relative to the
                    // SDK Data folder.
                    if (File.Exists(fillRectData.CoverImage))
                    {
                        tempFile = fillRectData.CoverImage;
                    }
                    else if (fillRectData.CoverImage.StartsWith(@"\21"))
                    {
                        // For example, "\21\a.png" becomes SdkDirectory\Data\AESENC\21\a.png once
                        // the leading backslash is gone.
                        tempFile = System.IO.Path.Combine(BaseConstant.SdkDirectory, @"Data\AESENC", fillRectData.CoverImage.Replace(@"\21", @"21"));
                    }
                    else
                    {
                        tempFile = System.IO.Path.Combine(BaseConstant.SdkDirectory, @"Data", fillRectData.CoverImage);
                    }
                }

                // The pixel size is read from the file only when the model lacks it. It is then
                // written back, so the fitting below and later loads use it.
                if (fillRectData.ImageRealHeight <= 0 || fillRectData.ImageRealWidth <= 0)
                {
                    var size = new System.Drawing.Size();
                    if (!isEmbedResource)
                    {
                        size = ImageHelper.GetDimensions(tempFile);
                    }
                    else
                    {
                        // Embedded files are opened through FileDecryptedStream and measured from
                        // the stream. Other files are measured by path.
                        using (var fs = new SELMELIO.HttpProxy.Files.FileDecryptedStream(File.OpenRead(tempFile)))
                        {
                            var b = ImageHelper.GetBitmapInfo(fs);
                            size = new System.Drawing.Size(b.PixelWidth, b.PixelHeight);
                        }
                    }
                    fillRectData.ImageRealWidth = size.Width;
                    fillRectData.ImageRealHeight = size.Height;
                }
                // If the stored selection size is missing, it is rebuilt from the two corner
                // points. For example, (100,50) and (900,650) give 800 by 600.
                if (fillRectData.RectHeight == 0 || fillRectData.RectWidth == 0)
                {
                    fillRectData.RectWidth = Math.Abs(fillRectData.LeftPointX - fillRectData.RightPointX);
                    fillRectData.RectHeight = Math.Abs(fillRectData.LeftPointY - fillRectData.RightPointY);
                }

                var cutWidth = 0.0;
                var cutHeight = 0.0;

                // The work area is in device-independent units, 96 per inch, which is the unit
                // behind the width96 and height96 names.
                double sWidth = SystemParameters.WorkArea.Width;
                double sHeight = SystemParameters.WorkArea.Height;//获取屏幕大小（工作区域高度）

                double pWidth = fillRectData.ImageRealWidth;//获取图片大小
                double pHeight = fillRectData.ImageRealHeight;
                // The picture is fitted into the work area and keeps its aspect ratio. A picture
                // that already fits keeps its own size.
                if (pWidth <= sWidth && pHeight <= sHeight)//图片宽高均小于屏幕宽高
                {
                    cutWidth = pWidth;
                    cutHeight = pHeight;
                }
                else if (pWidth >= sWidth && pHeight <= sHeight)//图片宽大于显示器宽,图片高小于显示器高
                {
                    // Only the width is too large, so the width is pinned to the screen width. For
                    // example, 2000x800 on a 1600x900 work area becomes 1600x640.
                    cutWidth = sWidth;
                    cutHeight = (cutWidth) * (pHeight / pWidth);
                }
                else if (pWidth < sWidth && pHeight >= sHeight)//图片高大于显示器高
                {
                    // Only the height is too large, so the height is pinned to the screen height
                    // and the width shrinks by the same ratio.
                    cutHeight = sHeight;
                    cutWidth = (cutHeight) * (pWidth / pHeight);
                }
                else //图片宽大于显示器宽且高大于显示器高
                {
                    var ws = pWidth / pHeight;//300：400
                    var sc = sWidth / sHeight;//1600:900
                    // Both sides are too large, so the side that overflows relatively more is
                    // pinned. For example, 3200x1200 has a ratio of 2.67, above the screen's 1.78,
                    // so it becomes 1600x600.
                    if (sc > ws)//图片比较高
                    {
                        cutHeight = sHeight;
                        cutWidth = (cutHeight) * (pWidth / pHeight);
                    }
                    else
                    {
                        cutWidth = sWidth;
                        cutHeight = (cutWidth) * (pHeight / pWidth);
                    }
                }

                backgroundColor = fillRectData.BackgroundColor;

                foreach (FillRectDataModel model in fillRectData.DataList)
                {
                    // The scale converts saved coordinates into display units. For example, with
                    // RectWidth 800 and cutWidth 1600, WidthScale is 0.5, and a saved X of 100 is
                    // later drawn at 200.
                    model.WidthScale = fillRectData.RectWidth / cutWidth;
                    model.HeightScale = fillRectData.RectHeight / cutHeight;
                }

                // If none of the resolved locations exists, the raw cover value is used as the
                // path for the UI load.
                if (!File.Exists(tempFile))
                {
                    tempFile = fillRectData.CoverImage;
                }
                width96 = cutWidth;
                height96 = cutHeight;
                // This keeps the original cover value, not the resolved or cached path.
                imageFilePath = fillRectData.CoverImage;
            }).ContinueWith(t =>
            {
                // A failed worker phase leaves no usable picture, so the UI phase is skipped.
                if (t.IsFaulted)
                {
                    // GetBaseException unwraps the task's AggregateException. Because the method
                    // returns here, no UI is built and loadCompleted is never called.
                    DEBUGOutput(t.Exception.GetBaseException().ToString());
                    return;
                }
                /*进入绘制环节*/
                Dispatcher.Invoke(new Action(() =>//处理坐标
                {
                    /*将数据加载完成，使得用户可以继续后续操作*/
                    DEBUGOutput("继续");
                    // Show mode hides the toolbar and turns off ink editing. Otherwise the window
                    // opens in edit mode.
                    toolBar.Visibility = isShowModel ? Visibility.Hidden : Visibility.Visible;
                    isDrawRectCompleted = true;
                    maskViewModel.IsTempModel = false;
                    maskViewModel.IsShowMode = isShowModel;
                    maskViewModel.IsEditModel = !isShowModel;
                    maskViewModel.SaveAsToVisibility = Visibility.Collapsed;
                    if (isShowModel)
                    {
                        mainCanvas.EditingMode = InkCanvasEditingMode.None;
                    }

                    //设置显示区域
                    mainPath.Fill = (Brush)new BrushConverter().ConvertFrom(fillRectData.BackgroundColor);
                    rootCanvas.Background = mainPath.Fill;
                    //设置用户框选区域，默认在显示器范围内居中摆放
                    var leftPointSrcX = (SystemParameters.WorkArea.Width - width96) / 2;
                    var TopPointSrcY = (SystemParameters.WorkArea.Height - height96) / 2;

                    var pt1 = new Point(leftPointSrcX, TopPointSrcY);
                    var pt2 = new Point(leftPointSrcX + width96, TopPointSrcY + height96);
                    drawRectStartPoint = pt1;
                    drawRectEndPoint = pt2;
                    drawRect.Rect = new Rect(drawRectStartPoint, drawRectEndPoint);
                    // Subtracting the picture rectangle from the full mask geometry leaves a hole
                    // through which the picture shows.
                    mainPath.Data = Geometry.Combine(oriRectGeometry, drawRect, GeometryCombineMode.Exclude, null);//将用户筛选出来的区域纳入绘制

                    mainCanvas.Width = width96;
                    mainCanvas.Height = height96;

                    // The toolbar is positioned from the bottom-right corner of the hole.
                    RefreshTooBarPosion(drawRectEndPoint);
                    mainCanvas.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                    mainCanvas.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);

                    mainCanvas.Visibility = Visibility.Visible;

                    mainCanvas.SnapsToDevicePixels = true;
                    BitmapImage bi = new BitmapImage();
                    // This load always reads through FileDecryptedStream, whether or not the
                    // source is embedded.
                    using (var fs = new FileDecryptedStream(new FileStream(tempFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
                    {
                        fs.Position = 0;
                        bi.BeginInit();
                        bi.StreamSource = fs;
                        // OnLoad decodes the whole image during EndInit, so the stream can be
                        // closed when the using block ends. Freeze makes the bitmap unchangeable
                        // and usable from any thread.
                        bi.CacheOption = BitmapCacheOption.OnLoad;
                        // The picture is decoded straight at display size, with fractions cut off
                        // (600.5 becomes 600). The fitted size already keeps the aspect ratio, so
                        // setting both sides does not distort it.
                        bi.DecodePixelHeight = (int)height96;
                        bi.DecodePixelWidth = (int)width96;
                        bi.EndInit();
                        bi.Freeze();
                    }

                    // The picture is drawn by backgroundGrid under the ink canvas, with the same
                    // size and position as the hole.
                    backgroundGrid.Visibility = Visibility.Visible;

                    backgroundGrid.Width = mainCanvas.Width;
                    backgroundGrid.Height = mainCanvas.Height;

                    backgroundGrid.SetValue(Canvas.TopProperty, drawRectStartPoint.Y);
                    backgroundGrid.SetValue(Canvas.LeftProperty, drawRectStartPoint.X);
                    backgroundGrid.Background = new ImageBrush(bi);

                    // The canvas gets a resource brush on top of the picture grid.
                    mainCanvas.Background = Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                    bi = null;
                    // Queued at Render priority, so this work runs as a separate dispatcher
                    // operation after the setup above has returned and the canvas size and
                    // position are already set.
                    mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // This counts rectangles only and is not read afterwards in this method.
                        int basechildcount = 0;
                        if (!string.IsNullOrEmpty(fillRectData.Strokes))
                        {
                            // The Strokes field is Base64 text that is decoded into the stream
                            // StrokeCollection reads.
                            using (var ms = new MemoryStream(Convert.FromBase64String(fillRectData.Strokes)))
                            {
                                var strokes = new StrokeCollection(ms);
                                mainCanvas.Strokes.Add(strokes);
                            }
                            // All strokes are selected so that their combined bounds can be
                            // measured and moved as one block.
                            mainCanvas.Select(mainCanvas.Strokes);
                            var bounds = mainCanvas.GetSelectionBounds();
                            if (bounds != Rect.Empty)
                            {
                                var newWidth = bounds.Width;
                                var neweight = bounds.Height;
                                // Dividing by RectWidth/width96 is the same as dividing by
                                // WidthScale. It moves the ink block from saved coordinates into
                                // display units, the same conversion used for the shapes.
                                var newlocation = new Rect
                                {
                                    Location = new Point(bounds.Location.X / (fillRectData.RectWidth / width96), bounds.Location.Y / (fillRectData.RectHeight / height96)),
                                    Width = newWidth / (fillRectData.RectWidth / width96),
                                    Height = neweight / (fillRectData.RectHeight / height96)
                                };
                                MoveSelection(bounds, newlocation);
                                mainCanvas.EditingMode = InkCanvasEditingMode.None;
                                // After restoring the ink, drawing is switched off. The canvas and
                                // the current tool are left idle.
                                this.UserOperate = UserDrawOpreateType.None;
                            }
                        }
                        double left = 0, top = 0, width = 0, height = 0;
                        foreach (var item in fillRectData.DataList)
                        {
                            // Every saved corner is divided by its scale from the worker step,
                            // which puts the shape into canvas display units.
                            var start = new Point(item.LeftPointX / item.WidthScale, item.LeftPointY / item.HeightScale);
                            var end = new Point(item.RightPointX / item.WidthScale, item.RightPointY / item.HeightScale);
                            var visualObject = new VisualObjectModel();
                            visualObject.UserOperate = item.UserOperate;
                            // Only items shown as rectangles keep their order number. The rest get
                            // -1.
                            visualObject.Order = item.IsShowRect ? item.Order : -1;
                            // The "N" format gives 32 hex digits with no hyphens. The same id ties
                            // together the element names and the visual ID.
                            var id = Guid.NewGuid().ToString("N");
                            visualObject.ID = "visual_" + id;
                            visualObject.WScale = 1;
                            visualObject.HScale = 1;
                            visualObject.Start = start;
                            visualObject.End = end;
                            // SelectColor is a colour string parsed by the WPF ColorConverter. One
                            // brush is shared by the fill, stroke and text colour of the item.
                            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.SelectColor));
                            visualObject.Brush = brush;
                            visualObject.UserHistoryOperate = UserHistoryOperateEnum.Draw;
                            visualObject.LineWidth = item.LineWidth;
                            switch (item.UserOperate)
                            {
                                case UserDrawOpreateType.Rectangle://绘制矩形
                                    {
                                        basechildcount++;
                                        var rect = new Rectangle();
                                        rect.Name = "rect_" + id;
                                        rect.Width = Math.Abs(visualObject.End.X - visualObject.Start.X);
                                        rect.Height = Math.Abs(visualObject.End.Y - visualObject.Start.Y);
                                        // Show mode draws rectangles fully opaque. In edit mode,
                                        // numbered rectangles use 0.7 and the others 0.95.
                                        rect.Opacity = isShowModel ? 1 : (item.IsShowRect ? 0.7 : 0.95);
                                        visualObject.Brush = brush;
                                        rect.Fill = brush;
                                        rect.StrokeThickness = item.LineWidth;
                                        rect.Stroke = brush;//新绘制出来的画刷就变成指定的颜色
                                        mainCanvas.Children.Add(rect);

                                        // The red order label is only added in edit mode for items
                                        // flagged IsShowRect.
                                        if (item.IsShowRect && !isShowModel)
                                        {
                                            var tb = new TextBlock();
                                            tb.MinWidth = 20;
                                            tb.Name = "tb_" + id;
                                            tb.Background = new SolidColorBrush(Colors.Red);
                                            // OpenType weight 2 is near the thin end of the 1–999
                                            // scale.
                                            tb.FontWeight = FontWeight.FromOpenTypeWeight(2);
                                            tb.VerticalAlignment = VerticalAlignment.Center;
                                            tb.HorizontalAlignment = HorizontalAlignment.Center;
                                            tb.TextAlignment = TextAlignment.Center;
                                            tb.FontSize = this.FontSize;
                                            tb.Text = string.Format("{0}", visualObject.Order);
                                            visualObject.ShowOrder = tb;
                                            mainCanvas.Children.Add(tb);
                                            // The label sits one unit inside the rectangle's
                                            // top-left corner. Taking the smaller coordinate
                                            // handles shapes drawn from any corner.
                                            tb.SetValue(InkCanvas.TopProperty, (visualObject.Start.Y > visualObject.End.Y ? visualObject.End.Y : visualObject.Start.Y) + 1);
                                            tb.SetValue(InkCanvas.LeftProperty, (visualObject.Start.X > visualObject.End.X ? visualObject.End.X : visualObject.Start.X) + 1);
                                            tb.Opacity = 0.9;
                                        }

                                        // The smaller of the two coordinates gives the top-left
                                        // corner whatever direction the shape was dragged in.
                                        rect.SetValue(InkCanvas.TopProperty, visualObject.Start.Y > visualObject.End.Y ? visualObject.End.Y : visualObject.Start.Y);
                                        rect.SetValue(InkCanvas.LeftProperty, visualObject.Start.X > visualObject.End.X ? visualObject.End.X : visualObject.Start.X);
                                        visualObject.VisualObject = rect;
                                        UserPaintObjects.Add(visualObject);
                                    }
                                    break;
                                case UserDrawOpreateType.Ellipse://绘制椭圆
                                    {
                                        var rect = new Ellipse();
                                        rect.Name = "Ellipse" + id;
                                        rect.Width = Math.Abs(visualObject.End.X - visualObject.Start.X);
                                        rect.Height = Math.Abs(visualObject.End.Y - visualObject.Start.Y);
                                        rect.Opacity = 1;
                                        // Ellipses are filled with the window's background
                                        // resource and only the outline takes the item colour.
                                        rect.Fill = Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                                        rect.StrokeThickness = item.LineWidth;
                                        rect.Stroke = brush;
                                        mainCanvas.Children.Add(rect);
                                        rect.SetValue(InkCanvas.TopProperty, visualObject.Start.Y > visualObject.End.Y ? visualObject.End.Y : visualObject.Start.Y);
                                        rect.SetValue(InkCanvas.LeftProperty, visualObject.Start.X > visualObject.End.X ? visualObject.End.X : visualObject.Start.X);
                                        visualObject.VisualObject = rect;
                                        UserPaintObjects.Add(visualObject);
                                    }
                                    break;
                                case UserDrawOpreateType.筛选:
                                    {
                                        // This kind takes its TextSize from the view model's
                                        // current LineWidth, not from the saved item.
                                        visualObject.TextSize = this.maskViewModel.LineWidth;
                                        var rect = new Rectangle();
                                        rect.Name = "Rect" + id;
                                        rect.Width = Math.Abs(visualObject.End.X - visualObject.Start.X);
                                        rect.Height = Math.Abs(visualObject.End.Y - visualObject.Start.Y);
                                        rect.Opacity = 1;
                                        rect.Fill = Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                                        rect.StrokeThickness = visualObject.LineWidth;
                                        rect.Stroke = brush;
                                        mainCanvas.Children.Add(rect);
                                        rect.SetValue(InkCanvas.TopProperty, visualObject.Start.Y > visualObject.End.Y ? visualObject.End.Y : visualObject.Start.Y);
                                        rect.SetValue(InkCanvas.LeftProperty, visualObject.Start.X > visualObject.End.X ? visualObject.End.X : visualObject.Start.X);
                                        visualObject.VisualObject = rect;
                                        UserPaintObjects.Add(visualObject);
                                    }
                                    break;
                                case UserDrawOpreateType.Text://绘制文本部分
                                    {
                                        //创建一个文本输入框
                                        var tb = new TextBox();
                                        tb.Name = "T" + id;
                                        // The size limits keep the box inside the picture area,
                                        // measured from the canvas origin.
                                        tb.MaxWidth = (this.drawRect.Rect.Width - visualObject.Start.X);
                                        tb.MaxHeight = (this.drawRect.Rect.Height - visualObject.Start.Y);
                                        tb.MinWidth = 100;
                                        tb.MinHeight = 20;
                                        visualObject.TextFamily = new FontFamily(item.TextFamily);
                                        visualObject.Text = item.Text;
                                        visualObject.TextSize = item.TextSize;
                                        tb.FontFamily = visualObject.TextFamily;
                                        tb.Text = item.Text;
                                        tb.FontSize = item.TextSize;
                                        tb.TextWrapping = TextWrapping.Wrap;
                                        tb.Foreground = brush;
                                        tb.Background = new SolidColorBrush(Colors.Transparent);
                                        tb.BorderBrush = new SolidColorBrush(Colors.SkyBlue);
                                        tb.BorderThickness = maskViewModel.IsShowMode ? new Thickness(0) : new Thickness(1);
                                        tb.AcceptsReturn = true;
                                        tb.MouseEnter += RectangleBlock_MouseEnter;
                                        tb.PreviewMouseLeftButtonDown += TextBox_PreviewMouseLeftButtonDown;
                                        tb.MouseLeave += VisualObject_MouseLeave;
                                        AddDragAction(tb);
                                        tb.SetValue(InkCanvas.TopProperty, visualObject.Start.Y > visualObject.End.Y ? visualObject.End.Y : visualObject.Start.Y);
                                        tb.SetValue(InkCanvas.LeftProperty, visualObject.Start.X > visualObject.End.X ? visualObject.End.X : visualObject.Start.X);
                                        visualObject.VisualObject = tb;
                                        mainCanvas.Children.Add(tb);
                                        UserPaintObjects.Add(visualObject);
                                        tb.TextChanged += TextBox_TextChanged;
                                        tb.MouseDoubleClick += TextBox_MouseDoubleClick;
                                        tb.LostFocus += TextBox_LostFocus;
                                        // The box starts read-only. The double-click, text-changed
                                        // and lost-focus handlers attached above react to later
                                        // input.
                                        tb.IsReadOnly = true;
                                        AddEditMenu(visualObject);
                                    }
                                    break;
                                case UserDrawOpreateType.Line://绘制箭头或直线部分
                                case UserDrawOpreateType.DrawAngelLine:
                                case UserDrawOpreateType.DottedLine:
                                    {
                                        var path = new System.Windows.Shapes.Path();
                                        // Plain Line items keep the default stroke thickness. Only
                                        // dotted and angle lines use the saved LineWidth.
                                        if (item.UserOperate == UserDrawOpreateType.DottedLine || item.UserOperate == UserDrawOpreateType.DrawAngelLine)
                                        {
                                            path.StrokeThickness = item.LineWidth;
                                        }
                                        if (item.UserOperate == UserDrawOpreateType.DottedLine)
                                        {
                                            // Dash lengths are multiples of the stroke thickness:
                                            // 2 thicknesses drawn, then 3 skipped.
                                            path.StrokeDashArray = new DoubleCollection { 2, 3 };
                                            path.StrokeDashCap = PenLineCap.Triangle;
                                            path.StrokeEndLineCap = PenLineCap.Square;
                                            path.StrokeStartLineCap = PenLineCap.Round;
                                        }
                                        // Stretch.Fill scales the geometry to the path's Width and
                                        // Height, so those sizes decide how the line is drawn.
                                        path.Stretch = Stretch.Fill;
                                        path.Fill = brush;
                                        path.Stroke = brush;
                                        path.IsManipulationEnabled = true;
                                        path.Name = "P" + id;
                                        visualObject.VisualObject = path;
                                        UserPaintObjects.Add(visualObject);
                                        path.Width = Math.Abs(visualObject.Start.X - visualObject.End.X);
                                        path.Height = Math.Abs(visualObject.Start.Y - visualObject.End.Y);
                                        double left1 = 0, top1 = 0;
                                        left1 = visualObject.Start.X > visualObject.End.X ? visualObject.End.X : visualObject.Start.X;
                                        top1 = visualObject.Start.Y > visualObject.End.Y ? visualObject.End.Y : visualObject.Start.Y;
                                        if (item.PathGeometryDatas != null && item.PathGeometryDatas.Count > 0)
                                        {
                                            // With saved geometry, the height is raised to at
                                            // least the line width. A horizontal line would
                                            // otherwise have zero height and nothing to stretch
                                            // into.
                                            path.Height = path.Height < item.LineWidth ? item.LineWidth : path.Height;
                                        }
                                        else
                                        {
                                            // Without saved geometry, 15 units of padding are
                                            // added on each side for line ends and arrowheads. For
                                            // example, a line from (100,100) to (300,100) gets a
                                            // 230x30 path placed at (85,85).
                                            path.Width = path.Width + 30;
                                            left1 = left1 - 15;
                                            path.Height = path.Height + 30;
                                            top1 = top1 - 15;
                                        }
                                        mainCanvas.Children.Add(path);
                                        path.SetValue(InkCanvas.TopProperty, top1);
                                        path.SetValue(InkCanvas.LeftProperty, left1);
                                        if (item.PathGeometryDatas != null && item.PathGeometryDatas.Count > 0)
                                        {
                                            // Only the first saved geometry string is used.
                                            var longStr = item.PathGeometryDatas.First();
                                            // A string holding this marker (Chinese for "not a
                                            // number") is not parsed. The path and its model are
                                            // removed again and the loop moves to the next item.
                                            if (longStr.Contains("非数字"))
                                            {
                                                mainCanvas.Children.Remove(path);
                                                UserPaintObjects.Remove(visualObject);
                                                continue;
                                            }
                                            // The path mini-language parser returns a
                                            // StreamGeometry, which becomes the path's data.
                                            var data = Geometry.Parse(longStr) as StreamGeometry;
                                            path.Data = data;
                                        }
                                        else
                                        {
                                            if (visualObject.UserOperate == UserDrawOpreateType.Line)
                                            {
                                                // The end points are turned into the path's own
                                                // coordinates before building the arrow. π/12 is a
                                                // 15-degree head angle, and 20 is the head length.
                                                var aa = DrawArrow(mainCanvas.TranslatePoint(visualObject.Start, path), mainCanvas.TranslatePoint(visualObject.End, path), Math.PI / 12, 20);
                                                path.Data = aa;
                                            }
                                            else
                                            {
                                                path.Data = DrawLine(mainCanvas.TranslatePoint(visualObject.Start, path), mainCanvas.TranslatePoint(visualObject.End, path), item.UserOperate == UserDrawOpreateType.DottedLine);
                                            }
                                        }
                                        mainCanvas.InvalidateVisual();
                                    }
                                    break;
                                case UserDrawOpreateType.DrawPolygon://画多边形
                                    {
                                        var path = new System.Windows.Shapes.Path();
                                        // Here width and height hold the end coordinates, not
                                        // sizes. For example, start (50,40) and end (250,140) give
                                        // a 200x100 path placed at (50,40).
                                        width = 0;
                                        height = 0;
                                        left = visualObject.Start.X;
                                        top = visualObject.Start.Y;
                                        height = visualObject.End.Y;
                                        width = visualObject.End.X;
                                        path.Name = "visual_" + id;
                                        path.Opacity = isShowModel ? 1 : 0.7;
                                        path.Fill = visualObject.Brush;
                                        path.StrokeThickness = visualObject.LineWidth;
                                        path.Stroke = visualObject.Brush;
                                        path.Width = Math.Abs(width - left);
                                        path.Height = Math.Abs(height - top);
                                        mainCanvas.Children.Add(path);
                                        // Unlike the other shapes, a polygon is placed at its
                                        // start point and not at the smaller corner.
                                        path.SetValue(InkCanvas.TopProperty, visualObject.Start.Y);
                                        path.SetValue(InkCanvas.LeftProperty, visualObject.Start.X);

                                        var points = new List<Point>();
                                        // An item without point data leaves its empty path on the
                                        // canvas. It is not added to UserPaintObjects and gets no
                                        // handlers, because continue skips the rest of the loop
                                        // body.
                                        if (string.IsNullOrEmpty(item.PathGeometryData)) { continue; }
                                        points = mainCanvas.GetPointsFromString(item.PathGeometryData);
                                        //基于源数据的坐标
                                        visualObject.PagePoint = new List<PolygonPointModel>();
                                        Point screenPoint = new Point();
                                        foreach (var p in points)
                                        {
                                            PolygonPointModel pp = new PolygonPointModel();
                                            // Each vertex is stored in screen pixels from
                                            // PointToScreen, next to the canvas-relative points
                                            // used for the geometry.
                                            screenPoint = mainCanvas.PointToScreen(p);
                                            pp.PointX = screenPoint.X;
                                            pp.PointY = screenPoint.Y;
                                            visualObject.PagePoint.Add(pp);
                                        }

                                        var geometry = mainCanvas.GetPathFromPoints(points);
                                        path.Data = geometry;
                                        if (!maskViewModel.IsShowMode)
                                        {
                                            AddDragAction(path);
                                            path.MouseEnter += RectangleBlock_MouseEnter;
                                            path.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
                                            path.MouseLeave += VisualObject_MouseLeave;
                                            var tb = new TextBlock();
                                            tb.MinWidth = 20;
                                            tb.Background = new SolidColorBrush(Colors.Red);
                                            tb.FontWeight = FontWeight.FromOpenTypeWeight(2);
                                            tb.VerticalAlignment = VerticalAlignment.Center;
                                            tb.HorizontalAlignment = HorizontalAlignment.Center;
                                            tb.TextAlignment = TextAlignment.Center;
                                            tb.FontSize = this.FontSize;
                                            tb.Text = string.Format("{0}", visualObject.Order);
                                            visualObject.ShowOrder = tb;
                                            mainCanvas.Children.Add(tb);

                                            // The label is placed one unit past the first vertex,
                                            // offset by the path's origin on the canvas.
                                            tb.SetValue(InkCanvas.TopProperty, points[0].Y + top + 1);
                                            tb.SetValue(InkCanvas.LeftProperty, points[0].X + left + 1);

                                            tb.Opacity = 0.9;
                                        }
                                        visualObject.VisualObject = path;
                                        UserPaintObjects.Add(visualObject);
                                        // The point data is rewritten from the geometry that was
                                        // actually built.
                                        visualObject.PathGeometryData = mainCanvas.GetPathString(path.Data as PathGeometry);
                                       
                                    }
                                    break;
                              
                            }
                            // With the flags set earlier in this method, this holds whenever the
                            // window is not in show mode.
                            if (!maskViewModel.IsShowMode || maskViewModel.IsEditModel)
                            {
                                // Text boxes and polygons already wired their own handlers in
                                // their cases, so they are left out here to avoid attaching them
                                // twice.
                                if (visualObject.UserOperate != UserDrawOpreateType.Text && visualObject.UserOperate != UserDrawOpreateType.DrawPolygon)
                                {
                                    if (visualObject.VisualObject != null)
                                    {
                                        visualObject.VisualObject.MouseEnter += RectangleBlock_MouseEnter;
                                        visualObject.VisualObject.MouseLeftButtonDown += VisualObject_MouseLeftButtonDown;
                                        visualObject.VisualObject.MouseLeave += VisualObject_MouseLeave;
                                        AddDragAction(visualObject.VisualObject);
                                    }
                                }
                            }
                        }
                        // The callback runs on the UI thread only after every shape has been
                        // added.
                        if (loadCompleted != null)
                        {
                            loadCompleted();
                        }
                        // Clearing this flag after loading leaves no drawing tool active in the
                        // view model.
                        maskViewModel.IsDrawChecked = false;
                    }), System.Windows.Threading.DispatcherPriority.Render);
                }));
            });
        }

        #region IDisposable Support

        /// <summary>
        /// dispose方法
        /// </summary>
        public void Dispose()
        {
            // Any exception from cleanup is written to the console and not rethrown to the caller.
            try
            {
                Dispose(true);
            }
            catch (Exception ex1)
            {
                Console.WriteLine("error:" + ex1.Message);
            }
        }
        /// <summary>
        /// 自定义析构函数
        /// </summary>
        ~MaskWindow()
        {
            // The finalizer passes false, so it only marks the window as disposed and leaves
            // UserPaintObjects alone.
            Dispose(false);
        }

        /// <summary>
        /// 执行在IDisposable中定义的任务
        /// </summary>
        /// <param name="disposeManageResourse"></param>
        protected virtual void Dispose(bool disposeManageResourse)
        {
            // The flag makes repeated calls do nothing after the first one.
            if (!_disposed)
            {
                if (disposeManageResourse)
                {
                    try
                    {
                        // The managed list of drawn objects is emptied only on an explicit
                        // Dispose, not from the finalizer.
                        UserPaintObjects.Clear();   //释放托管资源
                    }
                    catch (Exception e1)
                    {
                        Console.WriteLine("error:" + e1.Message);
                    }
                }
                // Set even when clearing the list failed, so cleanup is never tried twice.
                _disposed = true;
            }
        }
        #endregion
    }
}
