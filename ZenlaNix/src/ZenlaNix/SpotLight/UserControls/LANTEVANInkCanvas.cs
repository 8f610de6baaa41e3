/*
 * A WPF InkCanvas that paints a cover image as its background, draws outlined polygons from
 * DataModel point lists in OnRender after the base render, and builds geometries for polygons,
 * arrows, plain lines and lines with end dots. OnRender walks DataModels on every render. While
 * IsDrawNewPoint is set, the model whose ID equals CurrentId is drawn open, with a trailing
 * segment to MouseMovePoint; the other models are closed once they have three points. A
 * left-button press and release each replace GroupId, so one id lasts from press to release, and
 * IsSameGroupOpr is true only during that span. Polygon paths can be turned into markup text with
 * GetPathString and read back as points with GetPointsFromString.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SELMELIO.HttpProxy.Files;

namespace ZenlaNix.SpotLight.UserControls
{
    public class LANTEVANInkCanvas : InkCanvas
    {
        /// <summary>
        /// ID of the DataModel that OnRender treats as the shape still being placed; it is compared
        /// with DataModel.ID by string equality, and only while IsDrawNewPoint is true.
        /// </summary>
        public string CurrentId { get; set; }
        /// <summary>
        /// Free end of the trailing segment drawn from the current shape's last point. These are
        /// plain properties, so setting one does not by itself re-render the canvas.
        /// </summary>
        public Point MouseMovePoint { get; set; }
        /// <summary>
        /// When false, every model is drawn as a finished outline, and CurrentId and MouseMovePoint
        /// are ignored.
        /// </summary>
        public bool IsDrawNewPoint { get; set; }
        /// <summary>
        /// Shapes OnRender draws, in list order; it is a public field, so callers change it
        /// directly.
        /// </summary>
        public List<DataModel> DataModels = new List<DataModel>();
        /// <summary>
        /// One red pen, 2 units wide, shared by every segment OnRender draws.
        /// </summary>
        Pen pen = new Pen(new SolidColorBrush(Colors.Red), 2);
        /// <summary>
        /// A 32-character hex string (format "N", no hyphens), regenerated on each left press and
        /// release and by CreateNewGroupId.
        /// </summary>
        public string GroupId { get; private set; } = Guid.NewGuid().ToString("N");
        /// <summary>
        /// True only between a left press and the next release; CreateNewGroupId also clears it.
        /// </summary>
        public bool IsSameGroupOpr { get; private set; }

        /// <summary>
        /// Reads saved mask documents handed to the canvas.
        /// </summary>
        public DavinciAssetLoader davinci { get; } = new DavinciAssetLoader();

        /// <summary>
        /// 封面图已画到画布上
        /// </summary>
        public bool isDrawOk { get; set; }

        /// <summary>
        /// 把封面图（受保护的文件经解密读出）按 width x height 画成画布的背景
        /// </summary>
        public void DrawFillData(string coverImage, double width, double height)
        {
            var bitmap = new BitmapImage();
            using (var stream = new FileDecryptedStream(File.OpenRead(coverImage)))
            {
                bitmap.BeginInit();
                bitmap.StreamSource = stream;
                // OnLoad makes EndInit decode the whole image at once, so the bitmap stays usable
                // after the using block disposes the stream.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                // The casts truncate, so 799.7 becomes 799. Setting both sizes decodes to exactly
                // that pixel size, which stretches the image if its aspect ratio differs.
                bitmap.DecodePixelWidth = (int)width;
                bitmap.DecodePixelHeight = (int)height;
                bitmap.EndInit();
                // Frozen so the ImageBrush built from it is read-only and can be used across
                // threads.
                bitmap.Freeze();
            }
            Background = new ImageBrush(bitmap);
            isDrawOk = true;
        }

        public LANTEVANInkCanvas()
        {
            // Preview events tunnel, so these handlers run before InkCanvas's own handling of the
            // press and release.
            this.PreviewMouseLeftButtonDown += MyInkCanvas_PreviewMouseLeftButtonDown;
            this.PreviewMouseLeftButtonUp += MyInkCanvas_PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// 创建新的组ID
        /// </summary>
        public void CreateNewGroupId()
        {
            IsSameGroupOpr = false;
            GroupId = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Same effect as CreateNewGroupId: the release ends the group and starts a fresh id.
        /// </summary>
        private void MyInkCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsSameGroupOpr = false;
            GroupId = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// A press opens a new group, and its id stays in place until the release.
        /// </summary>
        private void MyInkCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GroupId = Guid.NewGuid().ToString("N");
            IsSameGroupOpr = true;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            foreach (var item in DataModels)
            {
                var points = item.PointControls;
                // Drawing mode: the model that matches CurrentId is the one being placed and is
                // left open, with a segment to the pointer.
                if (IsDrawNewPoint)
                {
                    if (item.ID == CurrentId)
                    {
                        // One point gives only the point-to-pointer segment. Zero points draw
                        // nothing, because the loop needs two points and the count check fails.
                        if (points.Count == 1)
                            dc.DrawLine(pen, points[0].ControlPoint, this.MouseMovePoint);
                        else
                        {
                            // Three points A, B, C give A–B, B–C, then C to MouseMovePoint; the
                            // shape is not closed while it is being placed.
                            for (int i = 0; i < points.Count - 1; i++)
                            {
                                dc.DrawLine(pen, points[i].ControlPoint, points[i + 1].ControlPoint);
                            }
                            if (points.Count >= 1)
                            {
                                dc.DrawLine(pen, points[points.Count - 1].ControlPoint, this.MouseMovePoint);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < points.Count - 1; i++)
                        {
                            dc.DrawLine(pen, points[i].ControlPoint, points[i + 1].ControlPoint);
                        }
                        // A closing edge back to the first point needs three or more points,
                        // because closing a two-point model would retrace its only segment.
                        if (points.Count >= 3)
                        {
                            dc.DrawLine(pen, points[points.Count - 1].ControlPoint, points[0].ControlPoint);
                        }
                    }
                }
                else
                {
                    // Outside drawing mode, every model is drawn like the non-current ones above.
                    for (int i = 0; i < points.Count - 1; i++)
                    {
                        dc.DrawLine(pen, points[i].ControlPoint, points[i + 1].ControlPoint);
                        // Writes the pen colour and the segment ends to the console for each
                        // segment on every render. The cast holds because the pen is built with a
                        // SolidColorBrush.
                        Console.WriteLine($"brush:{((SolidColorBrush)pen.Brush).Color.ToString()} DrawLine:start:{points[i].ControlPoint} end:{points[i + 1].ControlPoint} time:{DateTime.Now.ToString()}");
                    }
                    if (points.Count >= 3)
                    {
                        dc.DrawLine(pen, points[points.Count - 1].ControlPoint, points[0].ControlPoint);
                    }
                }

            }
        }
        /// <summary>
        /// Wraps the list in a throwaway DataModel so both overloads share one implementation.
        /// </summary>
        public PathGeometry GetPathFromPoints(List<DragPointControl> points)
        {
            var data = new DataModel();
            data.PointControls = points;
            return GetPathFromPoints(data);
        }
        /// <summary>
        /// Builds a single closed figure: it starts at the first point and adds a stroked line to
        /// each later point, and IsClosed supplies the edge back to the start. An empty list throws
        /// at index 0; a single point gives a figure with no segments.
        /// </summary>
        public PathGeometry GetPathFromPoints(DataModel data)
        {
            var pathGeometry = new PathGeometry();
            var fig = new PathFigure();
            fig.IsClosed = true;
            fig.StartPoint = data.PointControls[0].ControlPoint;
            var colls = new PathSegmentCollection();
            for (int i = 1; i < data.PointControls.Count; i++)
            {
                var line = new LineSegment(data.PointControls[i].ControlPoint, true);
                colls.Add(line);
            }
            fig.Segments = colls;
            pathGeometry.Figures.Add(fig);
            return pathGeometry;
        }
        /// <summary>
        /// Same figure as the DataModel overload, built from plain points such as those
        /// GetPointsFromString returns.
        /// </summary>
        public PathGeometry GetPathFromPoints(List<Point> points)
        {
            var pathGeometry = new PathGeometry();
            var fig = new PathFigure();
            fig.IsClosed = true;
            fig.StartPoint = points[0];
            var colls = new PathSegmentCollection();
            for (int i = 1; i < points.Count; i++)
            {
                var line = new LineSegment(points[i], true);
                colls.Add(line);
            }
            fig.Segments = colls;
            pathGeometry.Figures.Add(fig);
            return pathGeometry;
        }
        /// <summary>
        /// Serializes the geometry through GeometryConverter into WPF path markup text.
        /// </summary>
        public string GetPathString(PathGeometry pathGeometry)
        {
            var converter = new GeometryConverter();
            return converter.ConvertToString(pathGeometry);
        }
        /// <summary>
        /// Reads one polyline written like "M10,10L20,20L30,10z". Splitting on 'L' gives "M10,10",
        /// "20,20" and "30,10z"; stripping M, Z and z leaves (10,10), (20,20) and (30,10). Null or
        /// empty input returns null. A piece that is not exactly two comma parts is skipped, and an
        /// unparsable number becomes 0 because TryParse sets its output to 0 on failure; parsing
        /// uses the current culture.
        /// </summary>
        public List<Point> GetPointsFromString(string data)
        {
            if (string.IsNullOrEmpty(data))
                return null;
            var points=new List<Point>();
           
            var strArr = data.Split(new char[] { 'L' }, StringSplitOptions.RemoveEmptyEntries);
            double x = 0;
            double y = 0;
            foreach (var item in strArr)
            {
                x = 0;
                y = 0;
                var p=item.Replace("M", "").Replace("Z", "").Replace("z", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if(p!=null&& p.Length == 2)
                {
                    double.TryParse(p[0], out x);
                    double.TryParse(p[1], out y);
                    points.Add(new Point(x, y));
                }
            }
            return points;
        }
        /// <summary>
        /// 绘制一个指定角度和长度的箭头
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <param name="arrowAngle"></param>
        /// <param name="arrowLength"></param>
        /// <returns></returns>
        public StreamGeometry DrawArrow(Point pointStart, Point pointEnd, double arrowAngle = Math.PI / 12, double arrowLength = 20)
        {
            double x0 = pointStart.X; //起点
            double y0 = pointStart.Y;

            double x1 = pointEnd.X; //终点
            double y1 = pointEnd.Y;

            // Atan returns only angles between -90° and 90°, so sign turns the offsets back toward
            // the start: -1 when the end lies to the right, +1 when it lies to the left.
            double theta = Math.Atan((y1 - y0) / (x1 - x0));
            double theta1 = theta - arrowAngle;
            double theta2 = theta + arrowAngle;

            int sign = x1 >= x0 ? -1 : 1;

            // With start (0,0), end (100,0) and the defaults, theta is 0 and sign is -1, so p3 =
            // (80.68, 5.18), p4 = (80.68, -5.18), p3_ = (87.12, 3.45) and p4_ = (87.12, -3.45).
            double x3 = x1 + sign * arrowLength * Math.Cos(theta1);
            double y3 = y1 + sign * arrowLength * Math.Sin(theta1);

            double x3_ = x1 + sign * arrowLength / 1.5 * Math.Cos(theta1);
            double y3_ = y1 + sign * arrowLength / 1.5 * Math.Sin(theta1);

            double x4 = x1 + sign * arrowLength * Math.Cos(theta2);
            double y4 = y1 + sign * arrowLength * Math.Sin(theta2);

            double x4_ = x1 + sign * arrowLength / 1.5 * Math.Cos(theta2);
            double y4_ = y1 + sign * arrowLength / 1.5 * Math.Sin(theta2);

            Point p3 = new Point(x3, y3);
            Point p4 = new Point(x4, y4);

            Point p3_ = new Point(x3_, y3_);//缺口的左边点
            Point p4_ = new Point(x4_, y4_);

            // The outline runs start → p3_ → p3 → tip → p4 → p4_ → start. The shaft is a thin
            // wedge from the start to the two inner points, and the head is notched between them.
            Point[] points = { pointStart, p3_, p3, pointEnd, p4, p4_, pointStart };

            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                // BeginFigure's flags make the figure filled and closed; PolyLineTo strokes every
                // segment with smooth joins.
                ctx.BeginFigure(pointStart, true, /* is filled */ true);
                ctx.PolyLineTo(points, true, true);
            }
            return streamGeometry;
        }

        /// <summary>
        /// 绘制一个指定角度和长度的箭头
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <param name="arrowAngle"></param>
        /// <param name="arrowLength"></param>
        /// <returns></returns>
        public StreamGeometry DrawArrow2(Point pointStart, Point pointEnd, double arrowAngle = Math.PI / 3, double arrowLength = 20)
        {
            double x0 = pointStart.X; //起点
            double y0 = pointStart.Y;

            double x1 = pointEnd.X; //终点
            double y1 = pointEnd.Y;

            double rad = Math.PI / 180 * 30;//30度的弧度

            double legth = arrowLength / 2;
            // Here sign is +1 when the end lies to the right. Adding π to the Atan angle points
            // the offsets back toward the start.
            int sign = x1 >= x0 ? 1 : -1;
            double radius = Math.Atan((y1 - y0) / (x1 - x0));//起点和终点的角度得到的弧度
            double x2, y2 = 0;
            double pi = Math.PI;
            // With start (0,0), end (100,0) and length 20, radius is 0 and sign is 1, so p4 =
            // (90,0), p5 = (82.68,-10) and p6 = (82.68,10). p5 uses a literal 20, which equals
            // arrowLength only at the default.
            x2 = x1 + (legth) * Math.Cos(radius + pi) * sign;
            y2 = y1 + (legth) * Math.Sin(radius + pi) * sign;
            double x5 = x1 + 20 * Math.Cos(rad + radius + pi) * sign;
            double y5 = y1 + 20 * Math.Sin(rad + radius + pi) * sign;
            double x6 = x1 + arrowLength * Math.Cos(radius - rad + pi) * sign;
            double y6 = y1 + arrowLength * Math.Sin(radius - rad + pi) * sign;
            Point p4 = new Point(x2, y2);
            Point p5 = new Point(x5, y5);
            Point p6 = new Point(x6, y6);
            // start → p4 → p5 → tip → p6 → p4 → start, with p4 as the notch at the back of the
            // head.
            Point[] points = new Point[] { pointStart, p4, p5, pointEnd, p6, p4, pointStart };
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(pointStart, true, /* is filled */ true);
                ctx.PolyLineTo(points, true, true);
            }
            return streamGeometry;
        }

        /// <summary>
        /// 绘制一个指定角度和长度的箭头
        /// </summary>
        /// <param name="pointStart"></param>
        /// <param name="pointEnd"></param>
        /// <param name="arrowAngle"></param>
        /// <param name="arrowLength"></param>
        /// <returns></returns>
        public StreamGeometry DrawArrowD2(Point pointStart, Point pointEnd, double arrowAngle = Math.PI / 3, double arrowLength = 20)
        {
            double x0 = pointStart.X; //起点
            double y0 = pointStart.Y;

            double x1 = pointEnd.X; //终点
            double y1 = pointEnd.Y;

            double rad = Math.PI / 180 * 30;//30度的弧度

            double legth = arrowLength / 2;
            int sign = x1 >= x0 ? 1 : -1;
            double radius = Math.Atan((y1 - y0) / (x1 - x0));//起点和终点的角度得到的弧度
            double x2, y2 = 0;
            double pi = Math.PI;
            x2 = x1 + (legth) * Math.Cos(radius + pi) * sign;
            y2 = y1 + (legth) * Math.Sin(radius + pi) * sign;
            double x5 = x1 + 20 * Math.Cos(rad + radius + pi) * sign;
            double y5 = y1 + 20 * Math.Sin(rad + radius + pi) * sign;
            double x6 = x1 + arrowLength * Math.Cos(radius - rad + pi) * sign;
            double y6 = y1 + arrowLength * Math.Sin(radius - rad + pi) * sign;

            // In the same example, p8 = (17.32,-10), p9 = (17.32,10) and p10 = (10,0).
            double x8 = x0 + arrowLength * Math.Cos(radius - rad) * sign;
            double y8 = y0 + arrowLength * Math.Sin(radius - rad) * sign;

            double x9 = x0 + 20 * Math.Cos(rad + radius) * sign;
            double y9 = y0 + 20 * Math.Sin(rad + radius) * sign;

            double x10 = x0 + (legth) * Math.Cos(radius) * sign;
            double y10 = y0 + (legth) * Math.Sin(radius) * sign;
           
            Point p4 = new Point(x2, y2);
            Point p5 = new Point(x5, y5);
            Point p6 = new Point(x6, y6);
            Point p8 = new Point(x8, y8);
            Point p9 = new Point(x9, y9);
            Point p10 = new Point(x10, y10);
           
            // The outline runs start → p8 → p10 → p4 → p5 → tip → p6 → p4 → p10 → p9 → start, so
            // the shaft between the notches p10 and p4 is traced twice and has no width.
            Point[] points = new Point[] { pointStart, p8, p10,p4,p5,pointEnd, p6,p4,p10, p9,pointStart};
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(pointStart, true, /* is filled */ true);
                ctx.PolyLineTo(points, true, true);
            }
            return streamGeometry;
        }
        /// <summary>
        /// 绘制直线
        /// </summary>
        /// <param name="startPt"></param>
        /// <param name="endPt"></param>
        /// <param name="isSpotLine"></param>
        /// <returns></returns>
        public StreamGeometry DrawLine(Point startPt, Point endPt,bool isSpotLine=false)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            streamGeometry.FillRule = FillRule.EvenOdd;
            using (var streamingContext = streamGeometry.Open())
            {
                // isFilled and isClosed are both false, giving one open, stroked segment.
                streamingContext.BeginFigure(startPt, true, false);
                streamingContext.LineTo(endPt, true, true);
            }
            return streamGeometry;
        }
        /// <summary>
        /// Groups a radius-5 circle at each end with the connecting line, so the line is marked
        /// with a dot at both points.
        /// </summary>
        public System.Windows.Media.Geometry DrawSpotLine(Point pointStart, Point pointEnd)
        {
            var group = new GeometryGroup();
            group.FillRule = FillRule.EvenOdd;
            ////1.加圆
            System.Windows.Media.EllipseGeometry ellipse = new System.Windows.Media.EllipseGeometry(pointStart, 5, 5);
            group.Children.Add(ellipse);
            ////加线
            StreamGeometry streamGeometry = new StreamGeometry();
            streamGeometry.FillRule = FillRule.EvenOdd;
            using (var streamingContext = streamGeometry.Open())
            {
                streamingContext.BeginFigure(pointStart, true, false);
                streamingContext.LineTo(pointEnd, true, true);
            }
            group.Children.Add(streamGeometry);
            //加终点
            var ellipseEnd = new System.Windows.Media.EllipseGeometry(pointEnd, 5, 5);
            group.Children.Add(ellipseEnd);
            return group;
        }
    }
    /// <summary>
    /// One shape. OnRender matches ID against CurrentId, and PointControls starts as an empty list,
    /// so it is never null unless it is replaced.
    /// </summary>
    public class DataModel
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public List<DragPointControl> PointControls { get; set; } = new List<DragPointControl>();
    }
}
