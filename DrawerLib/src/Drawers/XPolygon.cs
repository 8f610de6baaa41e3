/*
 * Lets the user build a polygon on the drawing page click by click, then turns it into a finished
 * shape labelled with its interior angles. Create runs once per click. It drops clicks too close
 * to the previous vertex, places a vertex marker and a rubber-band line that Update drags after
 * the pointer, and from the third click on labels the angle at the middle one of the last three
 * points in a preview canvas. A click near the first marker, once more than two markers exist,
 * calls Over. Over rebuilds the vertices as a Polygon in local coordinates, moves the angle labels
 * into an overlay canvas, adds the angle at the first vertex, and hosts both in a Viewbox inside a
 * ContentControl on the page. ShowOrHideSize later toggles the labels and angle marks, and
 * CalculateClockDirection picks the sweep of each arc.
 */
using DrawerLib.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// Create and Over share the in-progress vertices, markers and preview labels through instance
    /// lists. Drawing is static, so every instance sees the polygon most recently finished by any
    /// of them.
    /// </summary>
    public class XPolygon : XShape, IShape
    {
        /// <summary>
        /// Holds one rubber-band Line per accepted click. Over takes them all off the page and
        /// starts a fresh list.
        /// </summary>
        private List<Line> lineList = new List<Line>();
        /// <summary>
        /// Page coordinates of every accepted click, including the final click near the start that
        /// closes the shape. Over reads it for the angle geometry and does not clear it.
        /// </summary>
        private List<System.Windows.Point> pointList = new List<Point>();
        /// <summary>
        /// Vertex markers in click order: the first is 15 px and black, the rest 10 px. Their
        /// Canvas left/top, not their centres, serve as the close-hit box around the first one and
        /// as the vertex positions that Over reads.
        /// </summary>
        private List<Ellipse> ellipseList = new List<Ellipse>();

        /// <summary>
        /// 文本列表
        /// </summary>
        private List<XPolygonPointModel> txtPointList = new List<XPolygonPointModel>();

        /// <summary>
        /// 实际绘画对象
        /// </summary>
        public static Polygon Drawing;

        /// <summary>
        /// Over places this host on the page at the top-left of the vertices' bounding box. It
        /// holds the Viewbox with the polygon and its label canvas and becomes OwnedControl.
        /// </summary>
        public ContentControl contentControl;
        /// <summary>
        /// Rubber-band segment of the latest click: Create starts it at zero length and Update
        /// moves its far end.
        /// </summary>
        private Line line;
        /// <summary>
        /// Marker of the latest accepted click, also kept in ellipseList.
        /// </summary>
        private Ellipse StartPointEllipse;
        /// <summary>
        /// Created on the first click and added to the page. It holds the preview angle labels and
        /// arcs until Over clears it so the labels can move to the finished shape.
        /// </summary>
        private Canvas PreCanvas;

        /// <summary>
        /// A三角形边包含顶顶点的弧线边两个点
        /// </summary>
        private Point aArcP1, aArcP2;

        /// <summary>
        /// B三角形边包含顶顶点的弧线边两个点
        /// </summary>
        private Point bArcP1, bArcP2;

        /// <summary>
        /// C三角形边包含顶顶点的弧线边两个点
        /// </summary>
        private Point cArcP1, cArcP2;

        /// <summary>
        /// 绘制顶点工具
        /// </summary>
        private Path path;

        /// <summary>
        /// Scratch geometry rebuilt for each angle mark and then handed to path.
        /// </summary>
        private PathGeometry pathGeometry;
        private PathFigure pathFigure;
        /// <summary>
        /// Overlay of angle labels and marks for the finished shape; it stays null until Over runs.
        /// </summary>
        private Canvas canvas;

        public XPolygon(Drawer drawer) : base(drawer)
        {
            Drawer = drawer;
        }

        /// <summary>
        /// Handles one click at page point e. It filters the click, records it as a vertex, marks
        /// the angle at the previous vertex once three points exist, and closes the shape through
        /// Over when the click lands near the first marker.
        /// </summary>
        public void Create(Point e)
        {
            // With exactly two markers, a click near the first one is dropped, so closing needs at
            // least three vertices in place. The box is ±30 around the marker's Canvas left/top. A
            // first click at (100,100) gives a 15 px marker with left/top 92.5, so X and Y must
            // fall strictly between 62.5 and 122.5.
            if (ellipseList.Count == 2)
            {
                var eleft = Canvas.GetLeft(ellipseList[0]);
                var left = eleft - 30;
                var right = eleft + 30;

                var etop = Canvas.GetTop(ellipseList[0]);
                var top = etop - 30;
                var bottom = etop + 30;
                if (left < e.X && right > e.X && top < e.Y && bottom > e.Y)
                {
                    return;
                }
            }
            // A click within ±50 of the previous vertex on both axes is dropped. The exception is
            // when more than two markers exist and the click also falls inside the first marker's
            // close box, so a short last edge can still close the shape.
            if(pointList.Count > 0)
            {
                var xP= pointList[pointList.Count - 1];
                if (xP.X - 50 < e.X && xP.X + 50 > e.X && xP.Y - 50 < e.Y && xP.Y + 50 > e.Y)
                {
                    if (ellipseList.Count > 2)
                    {
                        var eleft = Canvas.GetLeft(ellipseList[0]);
                        var left = eleft - 30;
                        var right = eleft + 30;

                        var etop = Canvas.GetTop(ellipseList[0]);
                        var top = etop - 30;
                        var bottom = etop + 30;
                        if (!(left < e.X && right > e.X && top < e.Y && bottom > e.Y))
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            // Marks the page as busy with this polygon; IsDrawing gates Update.
            Drawer.IsStartDrawPolygon = true;
            IsDrawing = true;
            StartPoint = e;

            // The first marker is larger and black and comes with a fresh preview canvas and label
            // list. Later markers are 10 px and use the current style's background.
            StartPointEllipse = new Ellipse();
            if (ellipseList.Count > 0)
            {
                StartPointEllipse.Fill = StyleHelper.CurrentStyle.Background;
                StartPointEllipse.Stroke = StyleHelper.CurrentStyle.Background;
                StartPointEllipse.Width = 10;
                StartPointEllipse.Height = 10;
            }
            else
            {
                StartPointEllipse.Fill = new SolidColorBrush(Colors.Black);
                StartPointEllipse.Stroke = new SolidColorBrush(Colors.Black);
                StartPointEllipse.Width = 15;
                StartPointEllipse.Height = 15;
                PreCanvas = new Canvas();
                Drawer.Page.Children.Add(PreCanvas);
                txtPointList = new List<XPolygonPointModel>();
            }
            StartPointEllipse.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;

            // Zero-length line anchored at the click; Update stretches it toward the pointer until
            // the next click.
            line = new Line();
            line.X1 = e.X;
            line.Y1 = e.Y;
            line.X2 = e.X;
            line.Y2 = e.Y;
            line.Stroke = new SolidColorBrush(Colors.Black);
            line.StrokeThickness = 2;
            Canvas.SetLeft(line, 0);
            Canvas.SetTop(line, 0);
            // Centres the marker on the click by offsetting it by half its size (7.5 for the first
            // marker, 5 for the rest).
            Canvas.SetLeft(StartPointEllipse, e.X - StartPointEllipse.Width / 2);
            Canvas.SetTop(StartPointEllipse, e.Y - StartPointEllipse.Height / 2);

            Drawer.Page.Children.Add(StartPointEllipse);
            Drawer.Page.Children.Add(line);

            lineList.Add(line);
            ellipseList.Add(StartPointEllipse);
            pointList.Add(e);
            Drawer.IsObjectCreating = true;

            Point aXP, bXP, cXP;
            // With three or more points, measures the angle at B, the middle one of the last three
            // points. Its sides run toward the previous point A and toward the new point C.
            if (pointList.Count > 2)
            {
                aXP = pointList[pointList.Count - 3];
                bXP = pointList[pointList.Count - 2];
                cXP = pointList[pointList.Count - 1];

                // Side lengths are named for the triangle: a is |AB|, b is |AC| (the side opposite
                // B), and c is |BC|.
                var a = Math.Sqrt(Math.Abs(aXP.X - bXP.X) * Math.Abs(aXP.X - bXP.X) + Math.Abs(aXP.Y - bXP.Y) * Math.Abs(aXP.Y - bXP.Y));
                var b = Math.Sqrt(Math.Abs(aXP.X - cXP.X) * Math.Abs(aXP.X - cXP.X) + Math.Abs(aXP.Y - cXP.Y) * Math.Abs(aXP.Y - cXP.Y));
                var c = Math.Sqrt(Math.Abs(bXP.X - cXP.X) * Math.Abs(bXP.X - cXP.X) + Math.Abs(bXP.Y - cXP.Y) * Math.Abs(bXP.Y - cXP.Y));


                var cosA = (a * a + b * b - c * c) / (2 * a * b);
                var cosB = (a * a + c * c - b * b) / (2 * a * c);
                var aA = Math.Round(Math.Acos((b * b + c * c - a * a) / (2 * b * c)) * 180 / Math.PI);
                // Law of cosines at B: cos B = (a² + c² − b²) / 2ac, turned into whole degrees;
                // Acos keeps the result within 0 to 180. For A=(0,0), B=(40,0), C=(40,30): a=40,
                // b=50, c=30, so cos B = (1600+900−2500)/2400 = 0 and aB = 90.
                var aB = Math.Round(Math.Acos(cosB) * 180 / Math.PI);

                // Points 20 units from each corner along its two sides. The mark at B uses bArcP1
                // (toward A) and bArcP2 (toward C).
                aArcP2 = FindTwoPoints(aXP, bXP, 20);
                aArcP1 = FindTwoPoints(aXP, cXP, 20);

                bArcP1 = FindTwoPoints(bXP, aXP, 20);
                bArcP2 = FindTwoPoints(bXP, cXP, 20);

                cArcP1 = FindTwoPoints(cXP, aXP, 20);
                cArcP2 = FindTwoPoints(cXP, bXP, 20);

                TextBlock textBlock = new TextBlock();
                textBlock.FontSize = StyleHelper.CurrentStyle.FontSize;
                textBlock.Foreground = StyleHelper.CurrentStyle.Foreground;
                textBlock.Text = Math.Round(aB) + "°";
                var x = bXP.X;
                var y = bXP.Y;

                var model = new XPolygonPointModel();

                // The midpoint of the two side points lies on the bisector of B. Stepping 25 units
                // beyond it, in the direction alpha from B, puts the label outside the mark. The
                // −8 shifts move the text's top-left near that spot.
                var realPoint = new Point() { X = (bArcP2.X + bArcP1.X) / 2, Y = (bArcP2.Y + bArcP1.Y) / 2 };
                var k2 = (realPoint.Y - bXP.Y) / (realPoint.X - bXP.X);
                var alpha = Math.Atan2(realPoint.Y - bXP.Y, realPoint.X - bXP.X);

                var p2 = FindTwoPointsBySlope(realPoint, k2, alpha, 25);

                Canvas.SetLeft(textBlock, p2.X - 8);
                Canvas.SetTop(textBlock, p2.Y - 8);
                // Location keeps the label's page position so Over can move it into the shape's
                // local coordinates.
                model.AngleTxt = textBlock;
                model.Location = new Point() { X = p2.X - 8, Y = p2.Y - 8 };

                PreCanvas.Children.Add(textBlock);
                // Orientation of the triangle taken in the order A, C, B; the arc below sweeps the
                // opposite way to the value returned.
                var clockDirectionA = CalculateClockDirection(new List<Point>() { aXP, cXP, bXP }, false);
                pathGeometry = new PathGeometry();
                // A right angle gets a square corner instead of an arc. From the point on BC runs
                // a 20-unit line parallel to BA, and from the point on BA a 20-unit line parallel
                // to BC. The two lines meet at B + 20·û(BA) + 20·û(BC).
                if (aB == 90)
                {
                    
                    var k1 = (aXP.Y - bXP.Y) / (aXP.X - bXP.X);
                    var alpha1 = Math.Atan2(aXP.Y - bXP.Y, aXP.X - bXP.X);

                    var p1 = FindTwoPointsBySlope(bArcP2, k1, alpha1, 20);

                    var lineSegment1 = new LineSegment();
                    lineSegment1.Point = p1;

                    pathFigure = new PathFigure();
                    pathFigure.StartPoint = bArcP2;
                    pathFigure.Segments.Add(lineSegment1);
                    pathGeometry.Figures.Add(pathFigure);

                    var k3 = (cXP.Y - bXP.Y) / (cXP.X - bXP.X);
                    var alpha3 = Math.Atan2(cXP.Y - bXP.Y, cXP.X - bXP.X);

                    var p3 = FindTwoPointsBySlope(bArcP1, k3, alpha3, 20);

                    var lineSegment3 = new LineSegment();
                    lineSegment3.Point = p3;

                    pathFigure = new PathFigure();
                    pathFigure.StartPoint = bArcP1;
                    pathFigure.Segments.Add(lineSegment3);
                    pathGeometry.Figures.Add(pathFigure);
                }
                else
                {
                    // Any other angle gets an arc from the point on BA to the point on BC. The
                    // unstroked line has zero length once StartPoint is reset to bArcP1. When half
                    // the chord exceeds the 5×5 radius, WPF enlarges the radius just enough to
                    // reach the end point, so the arc becomes a half circle over the chord.
                    var lineSegment = new LineSegment();
                    lineSegment.Point = new Point() { X = bArcP1.X, Y = bArcP1.Y };
                    lineSegment.IsStroked = false;
                    pathFigure = new PathFigure();
                    pathFigure.StartPoint = new Point() { X = bXP.X, Y = bXP.Y };
                    pathFigure.Segments.Add(lineSegment);
                    var arcSegment = new ArcSegment();
                    if (clockDirectionA == ClockDirection.Clockwise)
                    {
                        arcSegment.SweepDirection = SweepDirection.Counterclockwise;
                    }
                    else
                    {
                        arcSegment.SweepDirection = SweepDirection.Clockwise;
                    }
                    arcSegment.Size = new Size(5, 5);

                    pathFigure.StartPoint = bArcP1;
                    arcSegment.Point = bArcP2;
                    pathFigure.Segments.Add(arcSegment);
                    pathGeometry = new PathGeometry();
                    pathGeometry.Figures.Add(pathFigure);
                }
                path = new Path();
                path.Data = pathGeometry;
                path.Stroke = StyleHelper.CurrentStyle.Foreground;
                PreCanvas.Children.Add(path);

                // The mark is stored with its label so Over can reuse the label.
                model.path = path;
                txtPointList.Add(model);
            }

            // From the fourth marker on, the newest edge is tested against every earlier edge
            // except the one sharing its start vertex. A result of 1 from GetIntersection
            // collapses IsShowInfoVisibility. With five points, the new edge 3–4 is checked
            // against edges 0–1 and 1–2.
            if (ellipseList.Count > 3)
            {
                var lastPoint = pointList[pointList.Count - 1];
                var lastPoint2 = pointList[pointList.Count - 2];
                for (int i = 0; i < pointList.Count - 3; i++)
                {
                    Point intersection = new Point();
                    var result = Geometry2DHelper.GetIntersection(pointList[i], pointList[i + 1], lastPoint2, lastPoint, out intersection);
                    if (result == 1)
                    {
                        IsShowInfoVisibility = Visibility.Collapsed;
                    }
                }
            }

            // Closing test: with more than two markers, a click inside the first marker's ±30 box
            // finishes the shape. That click has already been stored as a vertex above, and Over
            // leaves this last point out of the polygon.
            if (ellipseList.Count > 2)
            {
                var eleft = Canvas.GetLeft(ellipseList[0]);
                var left = eleft - 30;
                var right = eleft + 30;

                var etop = Canvas.GetTop(ellipseList[0]);
                var top = etop - 30;
                var bottom = etop + 30;
                if (left < e.X && right > e.X && top < e.Y && bottom > e.Y)
                {
                    Over();
                    return;
                }
            }
        }

        /// <summary>
        /// Drags the end of the current rubber-band line to the pointer; nothing happens while
        /// IsDrawing is false.
        /// </summary>
        public void Update(Point e)
        {
            if (!IsDrawing) return;
            line.X2 = e.X;
            line.Y2 = e.Y;
        }

        /// <summary>
        /// Turns the collected clicks into the finished shape. It reads pointList[1],
        /// pointList[Count − 2] and PreCanvas, so it expects Create to have stored at least three
        /// points.
        /// </summary>
        public void Over()
        {
            // Detaches the preview labels from PreCanvas. A WPF element can have only one parent,
            // so the labels must leave it before they are added to the overlay canvas below.
            PreCanvas.Children.Clear();
            Drawer.IsStartDrawPolygon = false;

            Drawing = new Polygon();

            Drawing.Fill = StyleHelper.CurrentStyle.Background;
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            // The polygon takes the current style at 0.2 opacity and carries this instance and its
            // Id for lookup from the page.
            Drawing.Opacity = 0.2;
            Drawing.Tag = this;
            Drawing.Uid = Id;
            Drawing.Tag = this;
            OwnedShape = Drawing;
            Style = new DrawerStyle(StyleHelper.CurrentStyle);

            Drawing.MouseLeftButtonDown += OnSelect;
            Drawing.StylusDown += OnErase;

            // Vertex positions come from the markers' Canvas left/top: the click minus half the
            // marker size. The markers then leave the page.
            List<Point> pList = new List<Point>();
            foreach (var e2 in ellipseList)
            {
                Point p3 = new Point();
                p3.X = Canvas.GetLeft(e2);
                p3.Y = Canvas.GetTop(e2);
                pList.Add(p3);
                Drawer.Page.Children.Remove(e2);
            }

            // Bounding box of the markers. maxRight and maxbottom hold its width and height, which
            // size the ContentControl, and minLeft/minTop become the local origin.
            var minLeft = pList.Min(p => p.X);
            var maxLeft = pList.Max(p => p.X);
            var minTop = pList.Min(p => p.Y);
            var maxbottom = pList.Max(p => p.Y) - minTop;

            var maxRight = maxLeft - minLeft;

            canvas = new Canvas();
            List<Point> pointListTemp = new List<Point>();
            // Converts each vertex to local coordinates with a 5-unit inset. The last marker is
            // the closing click near the start, so it stays out of the polygon.
            for (int i = 0; i < pList.Count; i++)
            {
                Point p3 = new Point();
                p3.X = pList[i].X - minLeft + 5;
                p3.Y = pList[i].Y - minTop + 5;
                if (i != pList.Count - 1)
                {
                    Drawing.Points.Add(p3);
                }

                // txtPointList[i − 1] holds the angle measured at vertex i, so vertices 1 to Count
                // − 2 get their labels moved here. Their local positions go into pointListTemp for
                // the containment check at the end.
                if (i <= txtPointList.Count && i != 0)
                {
                    var txtModel = txtPointList[i - 1];
                    var x = p3.X;
                    var y = p3.Y;
                    canvas.Children.Add(txtModel.AngleTxt);
                    var xp = pList[0];
                    var x2 = xp.X;
                    var y2 = xp.Y;
                    Canvas.SetLeft(txtModel.AngleTxt, txtModel.Location.X - minLeft);
                    Canvas.SetTop(txtModel.AngleTxt, txtModel.Location.Y - minTop);
                    pointListTemp.Add(new Point() { X = txtModel.Location.X - minLeft, Y = txtModel.Location.Y - minTop });
                }

                // Rebuilds the angle mark for each vertex that has a neighbour on both sides, the
                // same way Create does. Here the points come from pointList shifted to the local
                // origin, without the 5-unit inset.
                if (i + 2 < pointList.Count)
                {
                    Point aXP = new Point() { X = pointList[i].X - minLeft, Y = pointList[i].Y - minTop };
                    Point bXP = new Point() { X = pointList[i + 1].X - minLeft, Y = pointList[i + 1].Y - minTop };
                    Point cXP = new Point() { X = pointList[i + 2].X - minLeft, Y = pointList[i + 2].Y - minTop };
                    var a = Math.Sqrt(Math.Abs(aXP.X - bXP.X) * Math.Abs(aXP.X - bXP.X) + Math.Abs(aXP.Y - bXP.Y) * Math.Abs(aXP.Y - bXP.Y));
                    var b = Math.Sqrt(Math.Abs(aXP.X - cXP.X) * Math.Abs(aXP.X - cXP.X) + Math.Abs(aXP.Y - cXP.Y) * Math.Abs(aXP.Y - cXP.Y));
                    var c = Math.Sqrt(Math.Abs(bXP.X - cXP.X) * Math.Abs(bXP.X - cXP.X) + Math.Abs(bXP.Y - cXP.Y) * Math.Abs(bXP.Y - cXP.Y));


                    var cosA = (a * a + b * b - c * c) / (2 * a * b);
                    var cosB = (a * a + c * c - b * b) / (2 * a * c);
                    var aA = Math.Round(Math.Acos((b * b + c * c - a * a) / (2 * b * c)) * 180 / Math.PI);
                    var aB = Math.Round(Math.Acos(cosB) * 180 / Math.PI);

                    aArcP2 = FindTwoPoints(aXP, bXP, 20);
                    aArcP1 = FindTwoPoints(aXP, cXP, 20);

                    bArcP1 = FindTwoPoints(bXP, aXP, 20);
                    bArcP2 = FindTwoPoints(bXP, cXP, 20);

                    cArcP1 = FindTwoPoints(cXP, aXP, 20);
                    cArcP2 = FindTwoPoints(cXP, bXP, 20);


                    var clockDirectionB = CalculateClockDirection(new List<Point>() { aXP, cXP, bXP }, false);
                    pathGeometry = new PathGeometry();
                    if (aB == 90)
                    {

                        var k2 = (aXP.Y - bXP.Y) / (aXP.X - bXP.X);
                        var alpha2 = Math.Atan2(aXP.Y - bXP.Y, aXP.X - bXP.X);

                        var p1 = FindTwoPointsBySlope(bArcP2, k2, alpha2, 20);

                        var lineSegment1 = new LineSegment();
                        lineSegment1.Point = p1;

                        pathFigure = new PathFigure();
                        pathFigure.StartPoint = bArcP2;
                        pathFigure.Segments.Add(lineSegment1);
                        pathGeometry.Figures.Add(pathFigure);

                        var k3 = (cXP.Y - bXP.Y) / (cXP.X - bXP.X);
                        var alpha3 = Math.Atan2(cXP.Y - bXP.Y, cXP.X - bXP.X);

                        var p4 = FindTwoPointsBySlope(bArcP1, k3, alpha3, 20);

                        var lineSegment3 = new LineSegment();
                        lineSegment3.Point = p4;

                        pathFigure = new PathFigure();
                        pathFigure.StartPoint = bArcP1;
                        pathFigure.Segments.Add(lineSegment3);
                        pathGeometry.Figures.Add(pathFigure);
                    }
                    else
                    {
                        var lineSegment = new LineSegment();
                        lineSegment.Point = new Point() { X = bArcP1.X, Y = bArcP1.Y };
                        lineSegment.IsStroked = false;
                        pathFigure = new PathFigure();
                        pathFigure.StartPoint = new Point() { X = bXP.X, Y = bXP.Y };
                        pathFigure.Segments.Add(lineSegment);
                        var arcSegment = new ArcSegment();
                        if (clockDirectionB == ClockDirection.Clockwise)
                        {
                            arcSegment.SweepDirection = SweepDirection.Counterclockwise;
                        }
                        else
                        {
                            arcSegment.SweepDirection = SweepDirection.Clockwise;
                        }
                        arcSegment.Size = new Size(5, 5);

                        pathFigure.StartPoint = bArcP1;
                        arcSegment.Point = bArcP2;
                        pathFigure.Segments.Add(arcSegment);
                        pathGeometry = new PathGeometry();
                        pathGeometry.Figures.Add(pathFigure);
                    }
                    path = new Path();
                    path.Data = pathGeometry;
                    // The IsSizePath tag lets ShowOrHideSize tell angle marks apart from other
                    // paths.
                    path.Tag = "IsSizePath";
                    path.Stroke = StyleHelper.CurrentStyle.Foreground;
                    canvas.Children.Add(path);
                }

                Finish();
            }


            // Removes the rubber-band lines and resets the line and marker lists; pointList and
            // txtPointList keep their contents.
            foreach (var l in lineList)
            {
                Drawer.Page.Children.Remove(l);
            }

            lineList = new List<Line>();
            ellipseList = new List<Ellipse>();

            contentControl = new ContentControl();
            Canvas.SetLeft(contentControl, minLeft);
            Canvas.SetTop(contentControl, minTop);


            // The first vertex has no stored angle. Its mark is built from the triangle of the
            // last real vertex (pointList[Count − 2]), vertex 0 and vertex 1.
            Point aXP1 = new Point() { X = pointList[pointList.Count - 2].X - minLeft, Y = pointList[pointList.Count - 2].Y - minTop };
            Point bXP1 = new Point() { X = pointList[0].X - minLeft, Y = pointList[0].Y - minTop };
            Point cXP1 = new Point() { X = pointList[1].X - minLeft, Y = pointList[1].Y - minTop };
            var a1 = Math.Sqrt(Math.Abs(aXP1.X - bXP1.X) * Math.Abs(aXP1.X - bXP1.X) + Math.Abs(aXP1.Y - bXP1.Y) * Math.Abs(aXP1.Y - bXP1.Y));
            var b1 = Math.Sqrt(Math.Abs(aXP1.X - cXP1.X) * Math.Abs(aXP1.X - cXP1.X) + Math.Abs(aXP1.Y - cXP1.Y) * Math.Abs(aXP1.Y - cXP1.Y));
            var c1 = Math.Sqrt(Math.Abs(bXP1.X - cXP1.X) * Math.Abs(bXP1.X - cXP1.X) + Math.Abs(bXP1.Y - cXP1.Y) * Math.Abs(bXP1.Y - cXP1.Y));


            var cosA1 = (a1 * a1 + b1 * b1 - c1 * c1) / (2 * a1 * b1);
            var cosB1 = (a1 * a1 + c1 * c1 - b1 * b1) / (2 * a1 * c1);
            var aA1 = Math.Round(Math.Acos((b1 * b1 + c1 * c1 - a1 * a1) / (2 * b1 * c1)) * 180 / Math.PI);
            var aB1 = Math.Round(Math.Acos(cosB1) * 180 / Math.PI);

            aArcP2 = FindTwoPoints(aXP1, bXP1, 20);
            aArcP1 = FindTwoPoints(aXP1, cXP1, 20);

            bArcP1 = FindTwoPoints(bXP1, aXP1, 20);
            bArcP2 = FindTwoPoints(bXP1, cXP1, 20);

            cArcP1 = FindTwoPoints(cXP1, aXP1, 20);
            cArcP2 = FindTwoPoints(cXP1, bXP1, 20);

            TextBlock textBlock = new TextBlock();
            textBlock.FontSize = StyleHelper.CurrentStyle.FontSize;
            textBlock.Foreground = StyleHelper.CurrentStyle.Foreground;
            textBlock.Text = Math.Round(aB1) + "°";

            // The label at vertex 0 shows what remains of the interior-angle sum, not aB1. With V
            // real vertices, txtPointList.Count is V − 1, so the start value is (V − 2)·180, and
            // every stored label is subtracted from it. For a square, V = 4 and the label reads
            // 360 − 3·90 = 90.
            double lastAngle = (txtPointList.Count + 1 - 2) * 180;
            foreach (var p3 in txtPointList)
            {
                lastAngle = lastAngle - double.Parse(p3.AngleTxt.Text.TrimEnd('°'));
            }
            textBlock.Text = Math.Round(lastAngle) + "°";

            var x1 = pList[0].X;
            var y1 = pList[0].Y;
            // Places the label 25 units beyond the bisector point as in Create, here in local
            // coordinates. The text is shifted by 6, while Location keeps the unshifted point.
            var realPoint = new Point() { X = (bArcP2.X + bArcP1.X) / 2, Y = (bArcP2.Y + bArcP1.Y) / 2 };
            var k1 = (realPoint.Y - bXP1.Y) / (realPoint.X - bXP1.X);
            var alpha1 = Math.Atan2(realPoint.Y - bXP1.Y, realPoint.X - bXP1.X);

            var p3s = FindTwoPointsBySlope(realPoint, k1, alpha1, 25);

            var model = new XPolygonPointModel();
            Canvas.SetLeft(textBlock, p3s.X - 6);
            Canvas.SetTop(textBlock, p3s.Y - 6);
            model.AngleTxt = textBlock;
            model.Location = p3s;

            // With this label added, txtPointList holds one label per real vertex for the checks
            // below.
            txtPointList.Add(model);

            pointListTemp.Add(new Point() { X = p3s.X, Y = p3s.Y });
            canvas.Children.Add(textBlock);

            // The mark at vertex 0 follows aB1 from the law of cosines, not the remainder shown in
            // its label.
            var clockDirectionA = CalculateClockDirection(new List<Point>() { aXP1, cXP1, bXP1 }, false);
            pathGeometry = new PathGeometry();
            if (aB1 == 90)
            {

                var k10 = (aXP1.Y - bXP1.Y) / (aXP1.X - bXP1.X);
                var alpha10 = Math.Atan2(aXP1.Y - bXP1.Y, aXP1.X - bXP1.X);

                var p10 = FindTwoPointsBySlope(bArcP2, k10, alpha10, 20);

                var lineSegment1 = new LineSegment();
                lineSegment1.Point = p10;

                pathFigure = new PathFigure();
                pathFigure.StartPoint = bArcP2;
                pathFigure.Segments.Add(lineSegment1);
                pathGeometry.Figures.Add(pathFigure);

                var k3 = (cXP1.Y - bXP1.Y) / (cXP1.X - bXP1.X);
                var alpha3 = Math.Atan2(cXP1.Y - bXP1.Y, cXP1.X - bXP1.X);

                var p3 = FindTwoPointsBySlope(bArcP1, k3, alpha3, 20);

                var lineSegment3 = new LineSegment();
                lineSegment3.Point = p3;

                pathFigure = new PathFigure();
                pathFigure.StartPoint = bArcP1;
                pathFigure.Segments.Add(lineSegment3);
                pathGeometry.Figures.Add(pathFigure);
            }
            else
            {
                var lineSegment = new LineSegment();
                lineSegment.Point = new Point() { X = bArcP1.X, Y = bArcP1.Y };
                lineSegment.IsStroked = false;
                pathFigure = new PathFigure();
                pathFigure.StartPoint = new Point() { X = bXP1.X, Y = bXP1.Y };
                pathFigure.Segments.Add(lineSegment);
                var arcSegment = new ArcSegment();
                if (clockDirectionA == ClockDirection.Clockwise)
                {
                    arcSegment.SweepDirection = SweepDirection.Counterclockwise;
                }
                else
                {
                    arcSegment.SweepDirection = SweepDirection.Clockwise;
                }
                arcSegment.Size = new Size(5, 5);

                pathFigure.StartPoint = bArcP1;
                arcSegment.Point = bArcP2;
                pathFigure.Segments.Add(arcSegment);
                pathGeometry = new PathGeometry();
                pathGeometry.Figures.Add(pathFigure);
            }
            path = new Path();
            path.Data = pathGeometry;
            path.Tag = "IsSizePath";
            path.Stroke = StyleHelper.CurrentStyle.Foreground;
            canvas.Children.Add(path);


            // Polygon and overlay share one Grid so they overlap at the same origin. The Viewbox
            // scales both to the ContentControl's bounding-box size.
            var viewBox = new Viewbox();
            var g = new Grid();
            g.Children.Add(Drawing);
            g.Children.Add(canvas);
            viewBox.Child = g;

            // Clears the page's reference to the polygon in progress, then puts the finished
            // control on the page with IsShowSize set to false.
            Drawer.xPolygon = null;
            contentControl.Content = viewBox;
            contentControl.Width = maxRight;
            contentControl.Height = maxbottom;
            contentControl.Tag = this;
            contentControl.Uid = Id;
            OwnedControl = contentControl;
            Drawer.Page.Children.Add(contentControl);
            IsShowSize = false;
            // For more than three vertices, any label point lying outside the polygon hides the
            // info.
            if (IsShowInfoVisibility == Visibility.Visible && Drawing.Points.ToList().Count > 3)
            {
                foreach (var pt in pointListTemp)
                {
                    if (!Geometry2DHelper.PointInPolygon(pt, Drawing.Points.ToArray()))
                    {
                        IsShowInfoVisibility = Visibility.Collapsed;
                        break;
                    }
                }
            }
            // Any angle label of 180 or more also hides the info. If int.Parse cannot read a
            // label, the empty catch ends the check and leaves the visibility as it was.
            try
            {
                if (IsShowInfoVisibility == Visibility.Visible)
                {
                    foreach (var p in txtPointList)
                    {
                        if (int.Parse(p.AngleTxt.Text.TrimEnd('°')) >= 180)
                        {
                            IsShowInfoVisibility = Visibility.Collapsed;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// 获取两点一定长度的点，方向取向第二点
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private Point FindTwoPoints(Point point1, Point point2, int length)
        {
            // Takes the unit vector from point1 to point2, scales it by length and adds it to
            // point1. From (0,0) toward (30,40) with length 20, v = (0.6, 0.8) and the result is
            // (12,16). Coincident points give a zero vector, and normalising it yields NaN
            // coordinates.
            var p1 = new Point(point1.X, point1.Y);
            var p2 = new Point(point2.X, point2.Y);
            var v = p2 - p1;
            v.Normalize();
            var p = p1 + length * v;
            return p;
        }

        /// <summary>
        /// 沿指定角度方向获取距起点一定长度的点
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="slope"></param>
        /// <param name="alpha"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private Point FindTwoPointsBySlope(Point point1, double slope, double alpha, int length)
        {
            // Steps length units along direction alpha, in radians as returned by Math.Atan2. From
            // (10,10) with alpha = 0 and length 25, the result is (35,10).
            var x = point1.X + length * Math.Cos(alpha);
            var y = point1.Y + length * Math.Sin(alpha);
            return new Point() { X = x, Y = y };
        }

        /// <summary>
        /// Shows or hides the overlay's angle marks (paths tagged IsSizePath) and every TextBlock
        /// in it. Hidden keeps their layout space in the canvas.
        /// </summary>
        public override void ShowOrHideSize()
        {
            if (IsShowSize)
            {
                foreach (var obj in canvas.Children)
                {
                    if (obj is Path)
                    {
                        if ((obj as Path).Tag != null && (obj as Path).Tag.ToString() == "IsSizePath")
                        {
                            (obj as Path).Visibility = Visibility.Visible;
                        }
                    }
                    if (obj is TextBlock)
                    {
                        (obj as TextBlock).Visibility = Visibility.Visible; ;
                    }
                }
            }
            else
            {
                // canvas is null until Over has run, so hiding on an unfinished shape does
                // nothing.
                if (canvas != null)
                {
                    foreach (var obj in canvas.Children)
                    {
                        if (obj is Path)
                        {
                            if ((obj as Path).Tag != null && (obj as Path).Tag.ToString() == "IsSizePath")
                            {
                                (obj as Path).Visibility = Visibility.Hidden;
                            }
                        }
                        if (obj is TextBlock)
                        {
                            (obj as TextBlock).Visibility = Visibility.Hidden; ;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 判断图形顺序 顺时针还是逆时针
        /// </summary>
        /// <param name="points">需要按顺序传入图形点集合</param>
        /// <param name="isYAxixToDown">图形坐标点Y的方向，从上倒下，或者从下到上</param>
        /// <returns></returns>
        public ClockDirection CalculateClockDirection(List<Point> points, bool isYAxixToDown)
        {
            // For each consecutive triple, wrapping with modulo n, the cross product of edges i→j
            // and j→k gives the turn direction. The more frequent sign decides the winding, and a
            // tie or all-straight runs give None.
            int i, j, k;
            int count = 0;
            double Cross;
            // Flipping Y when the axis points down makes the cross-product sign match a y-up
            // frame.
            int _yOrientation = (isYAxixToDown == true ? -1 : 1);
            // Null or fewer than three points cannot have a winding.
            if (points == null || points.Count < 3)
            {
                return ClockDirection.None;
            }
            int n = points.Count;
            for (i = 0; i < n; i++)
            {
                j = (i + 1) % n;
                k = (i + 2) % n;
                // Example with (0,0), (1,0), (0,1) and isYAxixToDown false: the first triple gives
                // 1·1 − 0·(−1) = 1. The other two triples are also positive, so count = 3 and the
                // result is Counterclockwise.
                Cross = (points[j].X - points[i].X) * (points[k].Y * _yOrientation - points[j].Y * _yOrientation);
                Cross -= (points[j].Y * _yOrientation - points[i].Y * _yOrientation) * (points[k].X - points[j].X);

                if (Cross < 0)
                {
                    count--;
                }
                else if (Cross > 0)
                {
                    count++;
                }
            }
            if (count > 0)
            {
                return ClockDirection.Counterclockwise;
            }
            else if (count < 0)
            {
                return ClockDirection.Clockwise;
            }
            else
            {
                return ClockDirection.None;
            }
        }
    }
}
