/*
 * Rebuilds the drawing canvas from the saved fillRectData. Serialized ink strokes are restored and
 * rescaled first. Then each DataList entry becomes a new InkCanvasChildItem holding an ellipse,
 * line, rectangle, text box or traced path. Coordinates are divided by each entry's WidthScale and
 * HeightScale to bring them back into canvas units. The loop builds items through the shared
 * visualObjectModel field and registers them in UserPaintObjects and HistoryList; the field is set
 * to null once all entries are processed.
 */
#region Using Directives

using SELMELIO.Controls.Adorners;
using SELMELIO.Enums;
using SELMELIO.HttpProxy;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using ZenlaNix.SpotLight.UserControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using Size = System.Windows.Size;

#endregion //Using Directives

namespace ZenlaNix.SpotLight.View
{
    /// <summary>
    /// MaskWindowNew.xaml 的交互逻辑
    /// </summary>
    public partial class MaskWindowNew : Window
    {
/// <summary>
/// Mutates mainCanvas directly, so it must run on the window's UI thread; existing strokes and
/// child elements are replaced rather than merged with the loaded ones.
/// </summary>
private void LoadPolygonMouseUp()
        {
            // Ratio of the old 96-dpi width to the new one, used only for strokes outside full
            // screen; e.g. 1920 / 1280 gives 1.5, so a stroke bound at X = 100 moves to X = 150.
            double wscale = width96 / width96New;//屏幕96dpi缩放比
            double hscale =  height96 / height96New;
            mainCanvas.Strokes.Clear();
            // left, top and maxTop live outside the loop and are shared by all entries; only the
            // line-type and Pick cases write them.
            double left = 0;
            double top = 0;
            double maxTop = 0;
            if (!string.IsNullOrEmpty(fillRectData.Strokes))
            {
                // Strokes holds Base64 text of a serialized StrokeCollection; malformed Base64
                // makes Convert.FromBase64String throw a FormatException, which is not caught
                // here.
                using (var memoryStream = new MemoryStream(Convert.FromBase64String(fillRectData.Strokes)))
                {
                    var strokeCollection = new StrokeCollection(memoryStream);
                    mainCanvas.Strokes.Add(strokeCollection);
                }
                // Selecting every stroke lets GetSelectionBounds measure them as one rectangle and
                // lets MoveSelection rescale them together.
                mainCanvas.Select(mainCanvas.Strokes);
                var resizebyselected = mainCanvas.GetSelectionBounds();
                // Rect.Empty means nothing was selected; the strokes then stay where they were
                // decoded and the editing mode is left unchanged.
                if (resizebyselected != Rect.Empty)
                {
                    double w = resizebyselected.Width;
                    double h = resizebyselected.Height;
                    var xyresults = new Rect();
                    // In full screen the bounds are divided by RectWidth / width96 (and the height
                    // ratio): with RectWidth 960 and width96 1920 the divisor is 0.5, so X = 100
                    // becomes 200 and a width of 50 becomes 100.
                    if (isFullScreen)
                    {
                        xyresults.Location =
                            new Point(
                                resizebyselected.Location.X/((fillRectData.RectWidth)/(width96)),
                                resizebyselected.Location.Y/((fillRectData.RectHeight)/(height96)));
                        xyresults.Width = w/((fillRectData.RectWidth)/(width96));
                        xyresults.Height = h/((fillRectData.RectHeight)/(height96));
                    }
                    else
                    {
                        xyresults.Location =
                            new Point(
                                resizebyselected.Location.X*wscale,
                                resizebyselected.Location.Y*hscale);
                        xyresults.Width = w*wscale;
                        xyresults.Height = h*hscale;
                    }
                    // InkCanvas.MoveSelection moves and resizes the selected strokes from the
                    // measured bounds to the computed rectangle; afterwards both the ink editing
                    // mode and the user operation are set to None.
                    MoveSelection(resizebyselected, xyresults);
                    mainCanvas.EditingMode = InkCanvasEditingMode.None;
                    UserOperate = UserDrawOpreateType.None;
                }
            }

            // Child elements are cleared only after strokes are handled, so every DataList entry
            // is rebuilt from scratch.
            mainCanvas.Children.Clear();
            
            double newLeft = 0;
            foreach (var fDataModel in fillRectData.DataList)
            {
                // Dividing by the entry's own scale brings saved points into canvas units, e.g.
                // LeftPointX 300 with WidthScale 1.5 gives X = 200.
                var newStartPoint = new Point(fDataModel.LeftPointX/fDataModel.WidthScale, fDataModel.LeftPointY/fDataModel.HeightScale);
                var newEndPoint = new Point(fDataModel.RightPointX/fDataModel.WidthScale, fDataModel.RightPointY/fDataModel.HeightScale);

                visualObjectModel = new InkCanvasChildItem();
                visualObjectModel.RenderTransform = new RotateTransform();
                visualObjectModel.IsEditable = true;
                // Entries whose IsShowRect is false get Order -1 instead of their saved order.
                visualObjectModel.Order = fDataModel.IsShowRect ? fDataModel.Order : -1;
                visualObjectModel.UserOperate = fDataModel.UserOperate;
                visualObjectModel.UserHistoryOperate = UserHistoryOperateEnum.Add;
                visualObjectModel.Start = newStartPoint;
                visualObjectModel.End = newEndPoint;
                // TextSize and LineWidth start from the view model's current line width; LineWidth
                // is overwritten with the entry's value below, and Text entries replace TextSize
                // and TextFamily.
                visualObjectModel.TextSize = maskViewModel.LineWidth;
                visualObjectModel.LineWidth = maskViewModel.LineWidth;
                visualObjectModel.TextFamily = maskViewModel.TextFamily;
                //寻求绘制唯一、辨识度确定
                string id = Guid.NewGuid().ToString("N"); //唯一标识是寻求绘制的唯一、辨识度确定ID，决定对象唯一
                visualObjectModel.ID = "visual_" + id;
                FrameworkElement completesingleimage = null; //最终图片对象
                // SelectColor must be text ColorConverter can parse, such as a color name or
                // #AARRGGBB; this one brush serves as fill, stroke and text foreground below.
                var forregion = new SolidColorBrush((Color)ColorConverter.ConvertFromString(fDataModel.SelectColor));
                visualObjectModel.Brush = forregion; //刷子皮肤
                visualObjectModel.StrokeBrush = visualObjectModel.Brush;
                visualObjectModel.LineWidth = fDataModel.LineWidth;
                // Each case sets completesingleimage for the shared placement block after the
                // switch. Line-type entries are placed inside their own case and use continue.
                // Polygon, or any value not listed, leaves it null, so nothing is added for that
                // entry.
                switch (fDataModel.UserOperate)
                {
                    case UserDrawOpreateType.Eclipse: //椭圆
                        visualObjectModel.IsUseFillBrush = false;
                        Ellipse el = new Ellipse {Name = "visual_" + id};
                        el.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        el.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        el.Opacity = 1;
                        // The ellipse fill comes from the window resource, so the selected color
                        // shows only on its outline.
                        el.Fill = Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                        el.StrokeThickness = fDataModel.LineWidth;
                        el.Stroke = visualObjectModel.StrokeBrush;
                        completesingleimage = el;
                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.Arrow: //线段//直通箭头//实线箭头
                    case UserDrawOpreateType.Line: //线段//直通箭头//实线箭头
                    case UserDrawOpreateType.DashLine: //虚线//直通箭头//实线箭头
                        var paths = new System.Windows.Shapes.Path();

                        // Only Line and DashLine get an explicit stroke thickness; Arrow keeps the
                        // Path default.
                        if (fDataModel.UserOperate == UserDrawOpreateType.DashLine ||
                            fDataModel.UserOperate == UserDrawOpreateType.Line
                            )
                        {
                            paths.StrokeThickness = fDataModel.LineWidth;
                        }
                        if (fDataModel.UserOperate == UserDrawOpreateType.DashLine)
                        {
                            // WPF dash lengths are multiples of the stroke thickness, so this
                            // draws 2 thicknesses on and 3 off.
                            paths.StrokeDashArray = new DoubleCollection() {2, 3};
                            paths.StrokeDashCap = PenLineCap.Triangle;
                            paths.StrokeEndLineCap = PenLineCap.Square;
                            paths.StrokeStartLineCap = PenLineCap.Round;
                        }
                        if (fDataModel.UserOperate == UserDrawOpreateType.Arrow) //确保最后一个值是箭头，要求不超出画布
                        {
                            paths.ClipToBounds = true;
                        }
                        paths.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        paths.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        paths.Fill = visualObjectModel.Brush;
                        paths.Stroke = visualObjectModel.StrokeBrush;
                        paths.IsManipulationEnabled = true;
                        paths.Name = "visual_" + id;
                        left = 0;
                        top = 0;
                        left = visualObjectModel.Start.X > visualObjectModel.End.X
                                   ? visualObjectModel.End.X : visualObjectModel.Start.X;
                        top = visualObjectModel.Start.Y > visualObjectModel.End.Y
                                  ? visualObjectModel.End.Y : visualObjectModel.Start.Y;

                        // The Path is padded by 30 in each direction and shifted 15 up and left so
                        // caps and arrowheads at the ends stay inside it: start (200,100) and end
                        // (50,300) give left 35, top 85, width 180 and height 230.
                        paths.Width += 30;
                        left -= 15; //左右边距15

                        paths.Height += 30;
                        visualObjectModel.Width = paths.Width;
                        visualObjectModel.Height = paths.Height;
                        top -= 15; //上下边距15
                        completesingleimage = paths;
                        visualObjectModel.Content = paths;
                        // The item is added to the canvas and positioned before its geometry
                        // exists, because the deferred TranslatePoint below needs it in
                        // mainCanvas's visual tree.
                        mainCanvas.Children.Add(visualObjectModel);
                        completesingleimage.IsHitTestVisible = false;
                        //右键菜单载入
                        if (!maskViewModel.IsShowMode)
                        {
                            AddItemHandler(visualObjectModel);
                        }

                        visualObjectModel.SetValue(InkCanvas.TopProperty, top);
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, left);

                        if (fDataModel.PathGeometryDatas != null
                            && fDataModel.PathGeometryDatas.Count > 0)
                        {
                            var geoData = fDataModel.PathGeometryDatas.First();
                            // An entry whose first geometry string contains this text moves
                            // straight on to the next entry; the item already added to the canvas
                            // stays there but is not recorded in UserPaintObjects or HistoryList.
                            if (geoData.Contains("非数字"))
                            {
                                continue;
                            }
                            // Only the first saved geometry string is used; the cast requires
                            // Geometry.Parse to return a StreamGeometry, and any other type would
                            // throw InvalidCastException.
                            var geo = Geometry.Parse(geoData);
                            var newgeo = (StreamGeometry) geo;
                            paths.Data = newgeo;
                        }
                        else
                        {
                            var v = visualObjectModel;
                            // Without saved geometry, the line is built at Render priority, after
                            // the item has been placed, by converting Start and End from canvas to
                            // item coordinates. The local v holds the current item because the
                            // shared field is reassigned by later iterations and set to null at
                            // the end.
                            visualObjectModel.Dispatcher.BeginInvoke((Action) (() =>
                                {
                                    var ptStart = mainCanvas.TranslatePoint(v.Start, v);
                                    var ptEnd = mainCanvas.TranslatePoint(v.End, v);

                                    if (v.UserOperate == UserDrawOpreateType.Arrow)
                                    {
                                        // 15 degrees converted to radians (about 0.262) and 20.0
                                        // are passed to DrawArrow; Line and DashLine go to
                                        // DrawLine with a flag that is true only for DashLine.
                                        paths.Data = DrawArrow(ptStart, ptEnd, 15.0*Math.PI/180.0, 20.0);
                                    }
                                    else
                                    {
                                        paths.Data = DrawLine(ptStart, ptEnd, v.UserOperate == UserDrawOpreateType.DashLine);
                                    }
                                }),
                                                                    DispatcherPriority.Render);
                        }

                        // Registered here because the continue skips the shared block after the
                        // switch, which would otherwise add the item to the canvas a second time.
                        UserPaintObjects.Add(visualObjectModel);
                        HistoryList.Add(visualObjectModel.ID);
                        continue;
                    case UserDrawOpreateType.Rect: //矩形直通
                        Rectangle r = new Rectangle {Name = "visual_" + id};
                        r.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        r.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        r.Opacity = 1;
                        visualObjectModel.Brush = forregion;
                        // Unlike the ellipse and marker, the rectangle is filled with the selected
                        // color, and its order label is hidden.
                        r.Fill = visualObjectModel.Brush;
                        r.StrokeThickness = fDataModel.LineWidth;
                        r.Stroke = visualObjectModel.StrokeBrush;
                        completesingleimage = r;
                        visualObjectModel.OrderVisibility = Visibility.Collapsed;
                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.Marker: //荧光笔
                        visualObjectModel.IsUseFillBrush = false;
                        // The marker takes its text size from the view model, while its stroke
                        // width is the entry's LineWidth assigned above.
                        visualObjectModel.TextSize = maskViewModel.LineWidth;
                        Rectangle m = new Rectangle {Name = "visual_" + id};
                        m.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        m.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        m.Opacity = 1;
                        m.Fill = Resources["ParentMainBackgroundMove"] as SolidColorBrush;
                        m.StrokeThickness = visualObjectModel.LineWidth;
                        m.Stroke = visualObjectModel.StrokeBrush;
                        completesingleimage = m;
                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.Text: //文本

                        TextBox tot = new TextBox
                        {
                            Name = "visual_" + id,
                            MinWidth = 100,
                            MinHeight = 20
                        };
                        visualObjectModel.TextFamily = new FontFamily(fDataModel.TextFamily);
                        visualObjectModel.Text = fDataModel.Text;
                        // In full screen the saved font size is divided by WidthScale like the
                        // coordinates, e.g. 24 at scale 1.5 becomes 16; otherwise it is kept as
                        // saved.
                        visualObjectModel.TextSize = isFullScreen ? fDataModel.TextSize / fDataModel.WidthScale: fDataModel.TextSize;
                        tot.FontFamily = visualObjectModel.TextFamily;
                        tot.Text = fDataModel.Text;
                        tot.FontSize = visualObjectModel.TextSize;
                        tot.TextWrapping = TextWrapping.Wrap;
                        tot.Foreground = forregion;
                        tot.Background = new SolidColorBrush(Colors.Transparent);
                        tot.BorderBrush = new SolidColorBrush(Colors.SkyBlue);
                        // The sky-blue border shows only outside show mode; the box starts
                        // read-only.
                        tot.BorderThickness = maskViewModel.IsShowMode ? new Thickness(0) : new Thickness(1);
                        tot.AcceptsReturn = true;
                        tot.IsReadOnly = true;
                        completesingleimage = tot;
                        visualObjectModel.Width = Math.Abs(visualObjectModel.End.X - visualObjectModel.Start.X);
                        visualObjectModel.Height = Math.Abs(visualObjectModel.End.Y - visualObjectModel.Start.Y);
                        break;
                    case UserDrawOpreateType.Polygon: //任意形状
                        break;
                    case UserDrawOpreateType.Pick: //选择
                        // Pick items have no resize handles and no order label.
                        visualObjectModel.IsShowResizeControl = false;
                        visualObjectModel.OrderVisibility = Visibility.Collapsed;

                        var p = new System.Windows.Shapes.Path();
                        // Start is taken as the top-left and End as the bottom-right of the traced
                        // region when sizing the path.
                        left = visualObjectModel.Start.X;
                        top = visualObjectModel.Start.Y;
                        maxTop = visualObjectModel.End.Y;
                        newLeft = visualObjectModel.End.X;
                        p.Name = "visual_" + id;
                        p.Opacity = 1;
                        p.Fill = visualObjectModel.Brush;
                        p.StrokeThickness = visualObjectModel.LineWidth;
                        p.Stroke = visualObjectModel.StrokeBrush;
                        p.Width = Math.Abs(newLeft - left); //右距离减左距离就是图形宽度
                        p.Height = Math.Abs(maxTop - top); //下距离减上距离就是图形高度
                        visualObjectModel.Width = Math.Abs(newLeft - left);
                        visualObjectModel.Height = Math.Abs(maxTop - top);
                        visualObjectModel.SetValue(InkCanvas.TopProperty, visualObjectModel.Start.Y);
                        visualObjectModel.SetValue(InkCanvas.LeftProperty, visualObjectModel.Start.X);

                        List<Point> incp = new List<Point>(); //轨迹点
                        visualObjectModel.PagePoint = fDataModel.PagePoint;
                        foreach (var pp in fDataModel.PagePoint)
                        {
                            // Traced points are made relative to Start so the path draws inside
                            // the item: point (250,180) with Start (200,100) becomes (50,80).
                            // PagePoint values are not divided by the entry's scale, unlike Start
                            // and End.
                            incp.Add(new Point(pp.PointX - left, pp.PointY - top));
                        }
                        p.Data = mainCanvas.GetPathFromPoints(incp);
                        //绑定轨迹字符串:手绘
                        visualObjectModel.PathGeometryData = mainCanvas.GetPathString((PathGeometry)p.Data); //绑定曲线字符串
                        completesingleimage = p;

                        break;
                }

                // Shared placement for the ellipse, rectangle, marker, text and Pick cases: hit
                // testing goes to the wrapper item instead of the inner element, and the
                // context-menu handlers are attached only outside show mode.
                if (completesingleimage != null)
                {
                    completesingleimage.IsHitTestVisible = false;
                    //右键菜单载入
                    if (!maskViewModel.IsShowMode)
                    {
                        AddItemHandler(visualObjectModel);
                    }
                    visualObjectModel.Content = completesingleimage;
                    mainCanvas.Children.Add(visualObjectModel);
                    // Text boxes get their change, double-click and focus handlers in every mode,
                    // the edit menu only outside show mode, and the text binding always.
                    if (completesingleimage is TextBox)
                    {
                        (completesingleimage as TextBox).TextChanged += TextBox_TextChanged;
                        (completesingleimage as TextBox).MouseDoubleClick += TextBox_MouseDoubleClick;
                        (completesingleimage as TextBox).LostFocus += TextBox_LostFocus;
                        if (!maskViewModel.IsShowMode)
                        {
                            AddEditMenu(visualObjectModel);
                        }
                        AddTextBinding(visualObjectModel);
                    }
                    // Positioning at the smaller coordinate on each axis puts entries whose End
                    // lies above or left of Start at their top-left corner; for Pick this replaces
                    // the Start-based position set in its case.
                    visualObjectModel.SetValue(InkCanvas.TopProperty, Math.Min(visualObjectModel.Start.Y,visualObjectModel.End.Y));
                    visualObjectModel.SetValue(InkCanvas.LeftProperty, Math.Min(visualObjectModel.Start.X, visualObjectModel.End.X));

                    UserPaintObjects.Add(visualObjectModel);
                    HistoryList.Add(visualObjectModel.ID);
                }
            }

            // Clears the shared field that held each item while it was being built.
            visualObjectModel = null;
            // The draw toggle in the view model is switched off once loading finishes.
            maskViewModel.IsDrawChecked = false;
            Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(500);
                    mainCanvas.Dispatcher.BeginInvoke(new Action(() =>
                        {
                        })
                        );
                });
        }
    }
}
