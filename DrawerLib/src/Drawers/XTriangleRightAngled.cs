/*
 * Draws an interactive right triangle on the drawer's page. The triangle carries side-length
 * labels, angle labels, corner marks and three guide paths, all inside a ContentControl that hosts
 * a Canvas. Create builds every element once at the press point. Update or DrawMinor then
 * recomputes the three vertices from the drag, derives side lengths and angles with the law of
 * cosines, and lays out the labels for a leftward (3) or rightward (4) drag, after which Confirm
 * rewrites the length labels to fit the rounded angles. Finish replaces a triangle that is too
 * small or too flat with a fixed 150 by 200 one and stores its size in nowWidth and nowHeight,
 * which UpdateByAdorner uses as the baseline for later resizes. The vertex fields, quadrant and
 * label texts are shared across these methods, so Create must run first and Finish must run before
 * any adorner resize.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Controls;
using DrawerLib.Helpers;
using System.ComponentModel;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// Vertex 1 of the polygon is the right-angle corner on the bottom edge of the box in every
    /// layout the shown methods produce. Vertex 0 sits straight above it, and vertex 2 is at the
    /// other end of the bottom edge, so both legs stay axis-aligned.
    /// </summary>
    public class XTriangleRightAngled : XShape,IShape
    {
        /// <summary>
        /// The filled triangle. From Create onward its Points collection holds exactly three
        /// points, and the other methods overwrite them by index.
        /// </summary>
        public Polygon Drawing;
        /// <summary>
        /// Placed on Drawer.Page at the top-left of the triangle's box. Its Content is the grid
        /// canvas that holds the polygon and every label.
        /// </summary>
        public ContentControl contentControl;
        /// <summary>
        /// txt1 shows the hypotenuse, txt2 the bottom leg and txt3 the vertical leg. txtAngle1
        /// shows the angle at bluePoint, txtAngle2 the angle at greenPoint and txtAngle3 the angle
        /// at redPoint. Confirm, ShowOrHideSize and Finish read these texts back as numbers.
        /// </summary>
        private TextBlock txt1, txt2, txt3, txtAngle1, txtAngle2, txtAngle3;
        /// <summary>
        /// Guide paths built from style geometry: pathSize1 runs along the bottom leg, pathSize2
        /// beside the vertical leg, and pathSize3 is rotated to follow the hypotenuse.
        /// </summary>
        private Path pathSize1,pathSize2,pathSize3;
        /// <summary>
        /// Copies of polygon vertices 0, 1 and 2 (green, blue, red), plus the two end points of
        /// each corner mark: aArc at redPoint, bArc at greenPoint and cArc at bluePoint.
        /// </summary>
        private Point greenPoint, bluePoint,redPoint,aArcP1,aArcP2,bArcP1,bArcP2,cArcP1,cArcP2;
        /// <summary>
        /// Stroke-only path for the corner marks. Each recalculation gives it a newly built
        /// AngleGeometry.
        /// </summary>
        private Path AnglePath;
        private PathGeometry AngleGeometry;
        private PathFigure AnglepathFigure;
        private LineSegment SizeLine;
        private ArcSegment aArc;
        private List<Point> pointList;
        /// <summary>
        /// This is a Canvas despite its name, so children are positioned with Canvas.SetLeft and
        /// SetTop in the triangle's local coordinates, where (0,0) is the top-left of the box.
        /// </summary>
        private Canvas grid;
        /// <summary>
        /// Set to 3 after a drag to the left of the start point and to 4 otherwise. The layout
        /// switches only handle these two values.
        /// </summary>
        private int quadrant;
        /// <summary>
        /// Size recorded by Finish and refreshed by each UpdateByAdorner call. The next resize
        /// subtracts the requested size from it to find how far to move the vertices.
        /// </summary>
        private double nowWidth, nowHeight;
        /// <summary>
        /// Builds every visual element once at press point e and adds the host to the page. Points
        /// starts with three zero points so that Update, DrawMinor and UpdateByAdorner can assign
        /// Points[0] to Points[2] by index; assigning to an index that does not exist would throw.
        /// The guide paths start hidden and IsShowSize starts false, so only the empty polygon
        /// exists until the first drag.
        /// </summary>
        public void Create(Point e)
        {
            IsDrawing = true;
            StartPoint = e;

            grid = new Canvas();
            Drawing = new Polygon();
            Drawing.Fill = StyleHelper.CurrentStyle.Background;
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Drawing.Points = new PointCollection();
            Drawing.Points.Add(new Point(0, 0));
            Drawing.Points.Add(new Point(0, 0));
            Drawing.Points.Add(new Point(0, 0));
            // Tag points back to this object from both the polygon and the host (set below), so
            // code that holds either element can reach the shape.
            Drawing.Tag = this;
            Drawing.Uid = Guid.NewGuid().ToString();

            Style = new DrawerStyle(StyleHelper.CurrentStyle);

            contentControl = new ContentControl();
            contentControl.Content = grid;
            // The host takes the base shape's Id as its Uid, while the polygon gets its own new
            // Guid.
            contentControl.Uid = Id;

            // The marks path uses the foreground colour at a fixed thickness of 1. Its Data stays
            // empty until a layout switch assigns a geometry.
            AnglePath = new Path();
            AnglePath.Stroke = StyleHelper.CurrentStyle.Foreground;
            AnglePath.StrokeThickness = 1;

            grid.Children.Add(Drawing);
            grid.Children.Add(AnglePath);

            // Three side labels and, below, three angle labels, all styled from the current style
            // and added to the canvas above the polygon.
            txt1 = new TextBlock();
            txt1.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt1.Foreground = StyleHelper.CurrentStyle.Foreground;
            txt2 = new TextBlock();
            txt2.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt2.Foreground = StyleHelper.CurrentStyle.Foreground;
            txt3 = new TextBlock();
            txt3.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt3.Foreground = StyleHelper.CurrentStyle.Foreground;
            grid.Children.Add(txt1);
            grid.Children.Add(txt2);
            grid.Children.Add(txt3);


            txtAngle1 = new TextBlock();
            txtAngle1.FontSize = StyleHelper.CurrentStyle.FontSize;
            txtAngle1.Foreground = StyleHelper.CurrentStyle.Foreground;
            txtAngle2 = new TextBlock();
            txtAngle2.FontSize = StyleHelper.CurrentStyle.FontSize;
            txtAngle2.Foreground = StyleHelper.CurrentStyle.Foreground;
            txtAngle3 = new TextBlock();
            txtAngle3.FontSize = StyleHelper.CurrentStyle.FontSize;
            txtAngle3.Foreground = StyleHelper.CurrentStyle.Foreground;
            grid.Children.Add(txtAngle1);
            grid.Children.Add(txtAngle2);
            grid.Children.Add(txtAngle3);
            // Converts the style's path-data strings into Geometry. With Stretch.Fill, each
            // guide's geometry is scaled to whatever Width or Height is later set on its Path.
            var converter = TypeDescriptor.GetConverter(typeof(Geometry));
            pathSize1 = new Path();
            pathSize1.Visibility = Visibility.Hidden;
            pathSize1.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize1.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize1.Stretch = Stretch.Fill;
            // pathSize1 uses ParallelLineData and is later sized through Width; pathSize2 and
            // pathSize3 use VerticalLineData and are sized through Height.
            pathSize1.Data = (Geometry)converter.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
            grid.Children.Add(pathSize1);

            pathSize2 = new Path();
            pathSize2.Visibility = Visibility.Hidden;
            pathSize2.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize2.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize2.Stretch = Stretch.Fill;
            pathSize2.Data = (Geometry)converter.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            grid.Children.Add(pathSize2);

            pathSize3 = new Path();
            pathSize3.Visibility = Visibility.Hidden;
            pathSize3.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize3.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize3.Stretch = Stretch.Fill;
            pathSize3.Data = (Geometry)converter.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            grid.Children.Add(pathSize3);

            contentControl.Content = grid;
            // The host and polygon are handed to the base class as OwnedControl and OwnedShape.
            OwnedControl = contentControl;
            OwnedShape = Drawing;
            contentControl.Tag = this;
            // The host starts at the press point. Update moves it when the drag goes left or up,
            // so the box always begins at the smaller coordinate.
            Canvas.SetLeft(contentControl, e.X);
            Canvas.SetTop(contentControl, e.Y);
            Drawer.Page.Children.Add(contentControl);
            Drawer.IsObjectCreating = true;
            // Sizes stay hidden during creation until Update finds valid, non-zero angles.
            IsShowSize = false;
        }

        /// <summary>
        /// Rebuilds the triangle for pointer position e while IsDrawing is set. It lays out
        /// vertices, marks and labels, decides IsShowSize from the rounded angles, applies that
        /// with ShowOrHideSize, and lastly lets Confirm rewrite the length labels. Any exception
        /// inside is caught and dropped, so a failing step leaves the elements as the earlier steps
        /// set them.
        /// </summary>
        public void Update(Point e)
        {
            try
            {
                if (!IsDrawing)
                {
                    return;
                }
                // Signed drag offsets; their absolute values give the box. For example, a drag
                // from start (100,100) to (60,130) gives lineWidth -40, so Width is 40 and Height
                // is 30.
                double lineWidth = e.X - StartPoint.X;
                double lineHeight = e.Y - StartPoint.Y;
                double Width = Math.Abs(lineWidth);
                double Height = Math.Abs(lineHeight);
                // Default layout for a rightward drag: the right angle at bottom-left (0,Height),
                // the top vertex above it, and the third vertex at bottom-right.
                Drawing.Points[0] = new Point(0, 0);
                Drawing.Points[1] = new Point(0, Height);
                Drawing.Points[2] = new Point(Width, Height);
                

                // A leftward drag mirrors the triangle horizontally so the right angle sits at
                // bottom-right, and the host moves left to e.X. With the example above, the points
                // become (40,0), (40,30) and (0,30).
                if (lineWidth < 0)
                {
                    Canvas.SetLeft(contentControl, e.X);
                    Drawing.Points[0] = new Point(Width, 0);
                    Drawing.Points[1] = new Point(Width, Height);
                    Drawing.Points[2] = new Point(0, Height);
                }
                else
                {
                    Canvas.SetLeft(contentControl, StartPoint.X);
                }
                // An upward drag only moves the host up to e.Y. The points are not flipped, so the
                // right angle stays on the bottom edge.
                if (lineHeight < 0)
                {
                    Canvas.SetTop(contentControl, e.Y);
                }
                else
                {
                    Canvas.SetTop(contentControl, StartPoint.Y);
                }
                // These assignments run in order and the last one wins. quadrant ends as 3
                // whenever lineWidth is negative and as 4 otherwise, whatever the vertical
                // direction.
                if (lineHeight<0)
                {
                    quadrant = 2;
                }
                if (lineWidth < 0)
                {
                    quadrant = 1;
                }
                else
                {
                    quadrant = 4;
                }
                if (lineWidth < 0)
                {
                    quadrant = 3;
                }

                // The vertices go to CalculateClockDirection in red, blue, green order. In this
                // method its result only chooses the sweep direction of the two corner arcs.
                List<Point> points = new List<Point>();

                greenPoint = Drawing.Points[0];
                bluePoint = Drawing.Points[1];
                redPoint = Drawing.Points[2];
                points.Add(redPoint);
                points.Add(bluePoint);
                points.Add(greenPoint);
                ClockDirection direction = TriangleHelper.CalculateClockDirection(points, false);

                //先算出三边的长度 并计算三边所成角 以及优化绘画的内容
                double lengthance1 = Math.Sqrt(Math.Abs(redPoint.X - greenPoint.X) * Math.Abs(redPoint.X - greenPoint.X) + Math.Abs(redPoint.Y - greenPoint.Y) * Math.Abs(redPoint.Y - greenPoint.Y));
                // lengthance1 runs from red to green and is the hypotenuse. lengthance2 runs from
                // red to blue and is the bottom leg, equal to Width. lengthance3 runs from green
                // to blue and is the vertical leg, equal to Height. For a 40 by 30 box they are
                // 50, 40 and 30.
                double lengthance2 = Math.Sqrt(Math.Abs(redPoint.X - bluePoint.X) * Math.Abs(redPoint.X - bluePoint.X) + Math.Abs(redPoint.Y - bluePoint.Y) * Math.Abs(redPoint.Y - bluePoint.Y));
                double lengthance3 = Math.Sqrt(Math.Abs(greenPoint.X - bluePoint.X) * Math.Abs(greenPoint.X - bluePoint.X) + Math.Abs(greenPoint.Y - bluePoint.Y) * Math.Abs(greenPoint.Y - bluePoint.Y));

                double cosBeta = (lengthance1 * lengthance1 + lengthance2 * lengthance2 - lengthance3 * lengthance3) / (2 * lengthance1 * lengthance2);
                // By the law of cosines, cosRed uses the two sides that meet at greenPoint, so
                // greenAngle is the angle at the top vertex. The ratio inside redAngle uses the
                // sides meeting at bluePoint, which gives the right angle, and blueAngle, the
                // angle at redPoint, is the remainder to 180. With sides 50, 40 and 30: cosRed =
                // (2500+900-1600)/3000 = 0.6, greenAngle = round(53.13) = 53, redAngle = 90 and
                // blueAngle = 37.
                double cosRed = (lengthance1 * lengthance1 + lengthance3 * lengthance3 - lengthance2 * lengthance2) / (2 * lengthance1 * lengthance3);
                double redAngle = Math.Round(Math.Acos((lengthance2 * lengthance2 + lengthance3 * lengthance3 - lengthance1 * lengthance1) / (2 * lengthance2 * lengthance3)) * 180 / Math.PI);
                double greenAngle = Math.Round(Math.Acos(cosRed) * 180 / Math.PI);
                double blueAngle = 180 - redAngle - greenAngle;
                // When Width or Height is 0, a denominator is 0 and Acos yields NaN; for example,
                // Width 0 makes redAngle's ratio 0/0. The method then returns with the polygon
                // points already updated, but with marks and labels still in their previous state.
                if (Double.IsNaN(redAngle) || Double.IsNaN(greenAngle) || Double.IsNaN(blueAngle))
                {
                    return;
                }
                // Each corner gets two mark end points from TriangleHelper.FindTwoPoints, called
                // with the corner first, a neighbouring vertex second and 20 third: aArc for
                // redPoint, bArc for greenPoint and cArc for bluePoint.
                aArcP2 = TriangleHelper.FindTwoPoints(redPoint, greenPoint, 20);
                aArcP1 = TriangleHelper.FindTwoPoints(redPoint, bluePoint, 20);
                bArcP1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, 20);
                bArcP2 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, 20);
                cArcP1 = TriangleHelper.FindTwoPoints(bluePoint, redPoint, 20);
                cArcP2 = TriangleHelper.FindTwoPoints(bluePoint, greenPoint, 20);


                // txtAngle1 shows redAngle, which is the angle at bluePoint, so its position comes
                // from the cArc points around bluePoint.
                txtAngle1.Text = Math.Round(redAngle).ToString() + "°";
                // Each angle label's anchor uses the midpoint of its corner's two mark points and
                // the direction from the corner to that midpoint. FindTwoPointsBySlope receives
                // that direction both as a slope and as an Atan2 angle, with 22 as the last
                // argument. The slope divides by zero when the midpoint lies straight above or
                // below the corner; the Atan2 form has no such case.
                Point cArcCenter = new Point() { X = (cArcP2.X + cArcP1.X) / 2, Y = (cArcP2.Y + cArcP1.Y) / 2 };
                var tanRedAngle = (cArcCenter.Y - bluePoint.Y) / (cArcCenter.X - bluePoint.X);
                var angleRad = Math.Atan2(cArcCenter.Y - bluePoint.Y, cArcCenter.X - bluePoint.X);
                Point cAnglrPoint = TriangleHelper.FindTwoPointsBySlope(cArcCenter, tanRedAngle, angleRad, 22);
                // The same construction at greenPoint anchors txtAngle2.
                Point bArcCenter = new Point() { X = (bArcP2.X + bArcP1.X) / 2, Y = (bArcP2.Y + bArcP1.Y) / 2 };
                var tanGreenAngle = (bArcCenter.Y - greenPoint.Y) / (bArcCenter.X - greenPoint.X);
                var greenAngleRad = Math.Atan2(bArcCenter.Y - greenPoint.Y, bArcCenter.X - greenPoint.X);
                Point bAnglrPoint = TriangleHelper.FindTwoPointsBySlope(bArcCenter, tanGreenAngle, greenAngleRad, 22);
                txtAngle2.Text = Math.Round(greenAngle).ToString() + "°";
                txtAngle3.Text = Math.Round(blueAngle).ToString() + "°";
                // The same construction at redPoint anchors txtAngle3.
                Point aArcCenter = new Point() { X = (aArcP2.X + aArcP1.X) / 2, Y = (aArcP2.Y + aArcP1.Y) / 2 };
                var tanBluecAngle = (aArcCenter.Y - redPoint.Y) / (aArcCenter.X - redPoint.X);
                var blueAngleRad = Math.Atan2(aArcCenter.Y - redPoint.Y, aArcCenter.X - redPoint.X);
                Point aAnglrPoint = TriangleHelper.FindTwoPointsBySlope(aArcCenter, tanBluecAngle, blueAngleRad, 22);


                // Each call builds a new geometry and a single figure. The figure draws all marks
                // as one path, moving between corners with segments whose IsStroked is false.
                AngleGeometry = new PathGeometry();
                AnglepathFigure = new PathFigure();
                var lineSegment = new LineSegment();
                lineSegment.Point = new Point() { X = bArcP1.X,Y=bArcP1.Y };
                lineSegment.IsStroked = false;
                // This start at greenPoint is replaced a few lines below by bArcP1, so the first
                // unstroked segment to bArcP1 ends up with zero length.
                AnglepathFigure.StartPoint = new Point() { X = greenPoint.X, Y = greenPoint.Y };
                AnglepathFigure.Segments.Add(lineSegment);
                var gArc = new ArcSegment();
                // Both arcs sweep opposite to the direction that CalculateClockDirection reports,
                // and both use a fixed 5 by 5 size.
                if (direction == ClockDirection.Clockwise)
                    gArc.SweepDirection = SweepDirection.Counterclockwise;
                else
                    gArc.SweepDirection = SweepDirection.Clockwise;
                gArc.Size = new Size(5, 5);
                AnglepathFigure.StartPoint = bArcP1;
                gArc.Point = bArcP2;
                AnglepathFigure.Segments.Add(gArc);
                AngleGeometry.Figures.Add(AnglepathFigure);
                // Moves without drawing to the bluePoint corner.
                lineSegment = new LineSegment();
                lineSegment.IsStroked = false;
                lineSegment.Point = cArcP2;
                AnglepathFigure.Segments.Add(lineSegment);
                AngleGeometry.Figures.Add(AnglepathFigure);
                // The blue corner, which holds the right angle, gets two straight strokes instead
                // of an arc. The first runs from cArcP2 to Point2, which FindTwoPointsBySlope
                // places along the blue-to-red direction with 20 as the last argument; the second
                // continues to cArcP1. Blue and red share a Y value, so tanBlue is 0, and
                // tanBlueRad is 0 in quadrant 4 and π in quadrant 3.
                var tanBlue = (redPoint.Y - bluePoint.Y) / (redPoint.X - bluePoint.X);
                var tanBlueRad = Math.Atan2(redPoint.Y - bluePoint.Y, redPoint.X - bluePoint.X);
                Point Point2 = TriangleHelper.FindTwoPointsBySlope(cArcP2, tanBlue, tanBlueRad, 20);
                lineSegment = new LineSegment();
                lineSegment.Point = Point2;
                AnglepathFigure.Segments.Add(lineSegment);
                AngleGeometry.Figures.Add(AnglepathFigure);
                lineSegment = new LineSegment();
                lineSegment.Point = cArcP1;
                AnglepathFigure.Segments.Add(lineSegment);
                AngleGeometry.Figures.Add(AnglepathFigure);
                // Moves without drawing to the redPoint corner, then draws the arc from aArcP1 to
                // aArcP2.
                lineSegment = new LineSegment();
                lineSegment.IsStroked = false;
                lineSegment.Point = aArcP1;
                AnglepathFigure.Segments.Add(lineSegment);
                AngleGeometry.Figures.Add(AnglepathFigure);
                var redArc = new ArcSegment();
                redArc.Size = new Size(5, 5);
                if (direction == ClockDirection.Clockwise)
                {
                    redArc.SweepDirection = SweepDirection.Counterclockwise;
                }
                else
                {
                    redArc.SweepDirection = SweepDirection.Clockwise;
                }
                redArc.Point = aArcP2;
                AnglepathFigure.Segments.Add(redArc);
                AngleGeometry.Figures.Add(AnglepathFigure);
                // Each case places the guide paths, side labels and angle labels with fixed pixel
                // offsets that differ between the mirrored layout (3) and the unmirrored one (4),
                // and attaches the marks geometry. Any other quadrant value leaves all of these
                // unchanged.
                switch (quadrant)//仅绘制两个象限的内容即可
                {
                    case 3:
                        // Shows the grid and guides here; ShowOrHideSize, called after the switch,
                        // may hide the guides again according to IsShowSize.
                        grid.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Visible;
                        Canvas.SetLeft(pathSize1, 0);
                        Canvas.SetTop(pathSize1, Height);
                        // The bottom guide spans the bottom leg; through Stretch.Fill its geometry
                        // stretches to lengthance2.
                        pathSize1.Width = lengthance2;

                        // pathSize3 takes the hypotenuse length as its Height and is rotated
                        // clockwise by greenAngle, so its vertical geometry tilts down-left to
                        // follow the hypotenuse of this mirrored layout.
                        Canvas.SetLeft(pathSize3, -15);
                        Canvas.SetTop(pathSize3, -10);
                        pathSize3.Height = lengthance1;
                        pathSize3.LayoutTransform = new RotateTransform() { Angle = greenAngle, CenterX = 0, CenterY = 0 };
                        


                        // In this layout the vertical leg lies at x = Width, so pathSize2 stands
                        // on that edge with the leg's length.
                        Canvas.SetTop(pathSize2, 0);
                        Canvas.SetLeft(pathSize2, Width);
                        pathSize2.Height = lengthance3;
                        AngleGeometry.Figures.Add(AnglepathFigure);
                        // The marks only appear once the new geometry is attached to AnglePath
                        // here.
                        AnglePath.Data = AngleGeometry;

                        // The hypotenuse label is anchored with FindTwoPoints from greenPoint
                        // toward redPoint, using half the hypotenuse rounded up (25 for a length
                        // of 50), then shifted by fixed offsets.
                        Point lengtancePonit1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(lengthance1 / 2));
                        // MathHelper.ConvertLength formats the pixel length with the pattern 0.0.
                        // Confirm later parses this text and may overwrite it.
                        txt1.Text = MathHelper.ConvertLength(lengthance1, "0.0").ToString();
                        Canvas.SetTop(txt1, lengtancePonit1.Y - 28);
                        Canvas.SetLeft(txt1, lengtancePonit1.X-30);
                        // In this layout the hypotenuse falls to the left at blueAngle from the
                        // horizontal, so a rotation of -blueAngle lines the text up with it.
                        txt1.LayoutTransform = new RotateTransform() { Angle = -blueAngle, CenterX = 0, CenterY = 0 };

                        txt2.Text = MathHelper.ConvertLength(lengthance2, "0.0").ToString();
                        // The bottom-leg label sits just below the bottom edge, near its middle.
                        Canvas.SetTop(txt2, Height);
                        Canvas.SetLeft(txt2, Width / 2 - 20);

                        Point lengtancePonit3 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(lengthance3 / 2));
                        txt3.Text = MathHelper.ConvertLength(lengthance3, "0.0").ToString();
                        // redAngle always rounds to 90 here because the legs are axis-aligned, so
                        // -redAngle turns the vertical-leg label to read along that edge.
                        txt3.LayoutTransform = new RotateTransform() { Angle = -redAngle, CenterX = 0, CenterY = 0 };
                        Canvas.SetTop(txt3, lengtancePonit3.Y - 10);
                        Canvas.SetLeft(txt3, lengtancePonit3.X);

                        // The angle labels sit at their anchor points with fixed offsets; only
                        // these offsets differ from case 4.
                        Canvas.SetLeft(txtAngle1, cAnglrPoint.X - 18);
                        Canvas.SetTop(txtAngle1, cAnglrPoint.Y);
                        Canvas.SetLeft(txtAngle2, bAnglrPoint.X - 25);
                        Canvas.SetTop(txtAngle2, bAnglrPoint.Y - 10);
                        Canvas.SetLeft(txtAngle3, aAnglrPoint.X);
                        Canvas.SetTop(txtAngle3, aAnglrPoint.Y -13);
                        break;
                    // Rightward drag: the right angle is at bottom-left and the vertical leg at x
                    // = 0. pathSize2 therefore goes to the left of the leg at -13, and pathSize3
                    // turns by 180 - greenAngle so its vertical geometry lies along the hypotenuse
                    // falling to the right.
                    case 4:
                        grid.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Visible;

                        Canvas.SetLeft(pathSize1, 0);
                        Canvas.SetTop(pathSize1, Height);
                        pathSize1.Width = lengthance2;

                        Canvas.SetLeft(pathSize3, 8);
                        Canvas.SetTop(pathSize3, -10);
                        pathSize3.Height = lengthance1;
                        pathSize3.LayoutTransform = new RotateTransform() { Angle = 180-greenAngle, CenterX = 0, CenterY = 0 };



                        Canvas.SetTop(pathSize2, 0);
                        Canvas.SetLeft(pathSize2, -13);
                        pathSize2.Height = lengthance3;
                        AngleGeometry.Figures.Add(AnglepathFigure);
                        AnglePath.Data = AngleGeometry;

                        Point lengtancePonit2 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(lengthance1 / 2));
                        txt1.Text = MathHelper.ConvertLength(lengthance1, "0.0").ToString();
                        Canvas.SetTop(txt1, lengtancePonit2.Y - 28);
                        Canvas.SetLeft(txt1, lengtancePonit2.X-10);
                        // This case uses +blueAngle because the hypotenuse runs from (0,0) down to
                        // (Width,Height).
                        txt1.LayoutTransform = new RotateTransform() { Angle = blueAngle, CenterX = 0, CenterY = 0 };

                        txt2.Text = MathHelper.ConvertLength(lengthance2, "0.0").ToString();
                        Canvas.SetTop(txt2, Height);
                        Canvas.SetLeft(txt2, Width / 2 - 20);

                        Point lengtancePonit4 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(lengthance3 / 2));
                        txt3.Text = MathHelper.ConvertLength(lengthance3, "0.0").ToString();
                        // Same -90° turn as in case 3, but the label is offset further left and up
                        // to sit beside the leg at x = 0.
                        txt3.LayoutTransform = new RotateTransform() { Angle = -redAngle, CenterX = 0, CenterY = 0 };
                        Canvas.SetTop(txt3, lengtancePonit4.Y -20);
                        Canvas.SetLeft(txt3, lengtancePonit4.X-25);

                        Canvas.SetLeft(txtAngle1, cAnglrPoint.X - 10);
                        Canvas.SetTop(txtAngle1, cAnglrPoint.Y);
                        Canvas.SetLeft(txtAngle2, bAnglrPoint.X );
                        Canvas.SetTop(txtAngle2, bAnglrPoint.Y - 10);
                        Canvas.SetLeft(txtAngle3, aAnglrPoint.X-25);
                        Canvas.SetTop(txtAngle3, aAnglrPoint.Y - 13);

                        break;
                    default:
                        break;
                }

                // A rounded angle of 0 means the triangle is too flat to annotate. For example,
                // Width 200 and Height 1 give greenAngle = round(89.71) = 90 and blueAngle = 180 -
                // 90 - 90 = 0, so sizes stay hidden.
                if (greenAngle == 0 || redAngle == 0 || blueAngle == 0)
                {
                    IsShowSize = false;
                }
                else
                {
                    IsShowSize = true;
                }
                ShowOrHideSize();//最后记住判断是否要显示边长和角度

                // Confirm runs after ShowOrHideSize, so the thresholds in ShowOrHideSize test the
                // texts written by ConvertLength, not the values Confirm writes.
                Confirm();
            }
            catch (Exception ex)
            {

            }
            

        }

        /// <summary>
        /// Recomputes the side labels from the bottom-leg text and the rounded angle at redPoint,
        /// so the displayed numbers fit a right triangle. txt2 must hold a number and txtAngle3 a
        /// number followed by a degree sign. A text that fails double.Parse throws; Update catches
        /// that, UpdateByAdorner does not.
        /// </summary>
        private void Confirm()
        {

            double bot = double.Parse(txt2.Text);
            double topAngle = double.Parse(txtAngle3.Text.TrimEnd(new char[] { '°' }));
            // The vertical leg is opposite the angle at redPoint and the bottom leg is adjacent,
            // so top = bot·tan(angle) and hypotenuse = bot/cos(angle). For example, bot 40.0 and
            // 37° give 30.14, shown as 30.1, and 50.09, shown as 50.1.
            double top = bot * Math.Tan(topAngle * Math.PI / 180);
            txt3.Text = top.ToString("0.0");
            double hypotenuse = bot / Math.Cos(topAngle * Math.PI / 180);
            txt1.Text = hypotenuse.ToString("0.0");
            // The squares are taken from the rounded texts, so they rarely satisfy Pythagoras
            // exactly. With 40.0, 30.1 and 50.1, the sum 1600 + 906.01 = 2506.01 differs from
            // 2510.01.
            double Thyp = Math.Pow(double.Parse(txt1.Text), 2);
            double Tbot = Math.Pow(double.Parse(txt2.Text), 2);
            double Ttop = Math.Pow(double.Parse(txt3.Text), 2);
            // On any mismatch, found by exact double comparison, the legs keep their values and
            // the hypotenuse is rebuilt from them: sqrt(2506.01) = 50.06, shown as 50.1.
            if (Tbot + Ttop != Thyp)
            {
                txt2.Text = Math.Sqrt(Tbot).ToString("0.0");
                txt3.Text = Math.Sqrt(Ttop).ToString("0.0");
                txt1.Text = Math.Sqrt(Tbot + Ttop).ToString("0.0");
            }
            // A 30° angle at redPoint makes the hypotenuse twice the opposite vertical leg, and
            // the bottom leg is then derived from it. For example, bot 52.0 gives top 30.0, so the
            // hypotenuse is 60.0 and the bottom is sqrt(3600 - 900) = 51.96, shown as 52.0.
            if (txtAngle3.Text == "30°")
            {
                txt1.Text =( double.Parse(txt3.Text) * 2).ToString("0.0");
                Ttop = Math.Pow(double.Parse(txt3.Text), 2);
                Thyp = Math.Pow(double.Parse(txt1.Text), 2);
                txt2.Text = Math.Sqrt(Thyp - Ttop).ToString("0.0");
            }
            else if (txtAngle2.Text == "30°")
            {
                txt1.Text = (double.Parse(txt2.Text) * 2).ToString("0.0");
                Tbot = Math.Pow(double.Parse(txt2.Text), 2);
                Thyp = Math.Pow(double.Parse(txt1.Text), 2);
                txt3.Text = Math.Sqrt(Thyp - Tbot).ToString("0.0");
            }
        }

        /// <summary>
        /// Resizes the finished triangle to Width by Height by moving vertices by the difference
        /// from nowWidth and nowHeight. It then repeats Update's vertex, mark and label layout, but
        /// without the IsDrawing check, without the IsShowSize decision and without exception
        /// handling. nowWidth and nowHeight must already be set by Finish or by an earlier call.
        /// </summary>
        public override void UpdateByAdorner(double Height, double Width)
        {
            // 更新图形
            double lineWidth = nowWidth - Width;
            // Positive values mean the new size is smaller. For example, nowWidth 150 and Width
            // 120 give lineWidth 30, so the moving vertices shift 30 to the left.
            double lineHeight = nowHeight - Height;

                    // Case 3 moves the right-hand vertices 0 and 1 in X and the bottom vertices 1
                    // and 2 in Y. Case 4 keeps vertex 0 and moves vertex 2 in X and vertices 1 and
                    // 2 in Y. In both cases the box keeps its top-left at local (0,0) and the legs
                    // stay axis-aligned.
                    switch (quadrant)
                    {
                        case 3:
                            Drawing.Points[0] = new Point(Drawing.Points[0].X - lineWidth, Drawing.Points[0].Y);
                            Drawing.Points[1] = new Point(Drawing.Points[1].X - lineWidth, Drawing.Points[1].Y - lineHeight);
                            Drawing.Points[2] = new Point(Drawing.Points[2].X, Drawing.Points[2].Y - lineHeight);
                            break;
                        case 4:
                            Drawing.Points[0] = new Point(Drawing.Points[0].X, Drawing.Points[0].Y);
                            Drawing.Points[1] = new Point(Drawing.Points[1].X, Drawing.Points[1].Y - lineHeight);
                            Drawing.Points[2] = new Point(Drawing.Points[2].X - lineWidth, Drawing.Points[2].Y - lineHeight);
        break;
                    }

            
                    // The old size has to be read above before these lines store the new size in
                    // nowWidth and nowHeight. The host and canvas take the same size.
                    contentControl.Width = grid.Width = nowWidth = Width;
                    contentControl.Height = grid.Height= nowHeight = Height;

            List<Point> points = new List<Point>();

            // From here on, the vertex copies, lengths, angles and mark points are computed
            // exactly as in Update.
            greenPoint = Drawing.Points[0];
            bluePoint = Drawing.Points[1];
            redPoint = Drawing.Points[2];
            points.Add(redPoint);
            points.Add(bluePoint);
            points.Add(greenPoint);
            ClockDirection direction = TriangleHelper.CalculateClockDirection(points, false);

            //先算出三边的长度 并计算三边所成角 以及优化绘画的内容
            double lengthance1 = Math.Sqrt(Math.Abs(redPoint.X - greenPoint.X) * Math.Abs(redPoint.X - greenPoint.X) + Math.Abs(redPoint.Y - greenPoint.Y) * Math.Abs(redPoint.Y - greenPoint.Y));
            double lengthance2 = Math.Sqrt(Math.Abs(redPoint.X - bluePoint.X) * Math.Abs(redPoint.X - bluePoint.X) + Math.Abs(redPoint.Y - bluePoint.Y) * Math.Abs(redPoint.Y - bluePoint.Y));
            double lengthance3 = Math.Sqrt(Math.Abs(greenPoint.X - bluePoint.X) * Math.Abs(greenPoint.X - bluePoint.X) + Math.Abs(greenPoint.Y - bluePoint.Y) * Math.Abs(greenPoint.Y - bluePoint.Y));

            double cosBeta = (lengthance1 * lengthance1 + lengthance2 * lengthance2 - lengthance3 * lengthance3) / (2 * lengthance1 * lengthance2);
            double cosRed = (lengthance1 * lengthance1 + lengthance3 * lengthance3 - lengthance2 * lengthance2) / (2 * lengthance1 * lengthance3);
            double redAngle = Math.Round(Math.Acos((lengthance2 * lengthance2 + lengthance3 * lengthance3 - lengthance1 * lengthance1) / (2 * lengthance2 * lengthance3)) * 180 / Math.PI);
            double greenAngle = Math.Round(Math.Acos(cosRed) * 180 / Math.PI);
            double blueAngle = 180 - redAngle - greenAngle;
            // A side collapsed to zero length returns here, after the polygon and the stored sizes
            // have already changed.
            if (Double.IsNaN(redAngle) || Double.IsNaN(greenAngle) || Double.IsNaN(blueAngle))
            {
                return;
            }
            aArcP2 = TriangleHelper.FindTwoPoints(redPoint, greenPoint, 20);
            aArcP1 = TriangleHelper.FindTwoPoints(redPoint, bluePoint, 20);
            bArcP1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, 20);
            bArcP2 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, 20);
            cArcP1 = TriangleHelper.FindTwoPoints(bluePoint, redPoint, 20);
            cArcP2 = TriangleHelper.FindTwoPoints(bluePoint, greenPoint, 20);

            txtAngle1.Text = Math.Round(redAngle).ToString() + "°";
            Point cArcCenter = new Point() { X = (cArcP2.X + cArcP1.X) / 2, Y = (cArcP2.Y + cArcP1.Y) / 2 };
            var tanRedAngle = (cArcCenter.Y - bluePoint.Y) / (cArcCenter.X - bluePoint.X);
            var angleRad = Math.Atan2(cArcCenter.Y - bluePoint.Y, cArcCenter.X - bluePoint.X);
            Point cAnglrPoint = TriangleHelper.FindTwoPointsBySlope(cArcCenter, tanRedAngle, angleRad, 22);
            Point bArcCenter = new Point() { X = (bArcP2.X + bArcP1.X) / 2, Y = (bArcP2.Y + bArcP1.Y) / 2 };
            var tanGreenAngle = (bArcCenter.Y - greenPoint.Y) / (bArcCenter.X - greenPoint.X);
            var greenAngleRad = Math.Atan2(bArcCenter.Y - greenPoint.Y, bArcCenter.X - greenPoint.X);
            Point bAnglrPoint = TriangleHelper.FindTwoPointsBySlope(bArcCenter, tanGreenAngle, greenAngleRad, 22);

            txtAngle2.Text = Math.Round(greenAngle).ToString() + "°";
            txtAngle3.Text = Math.Round(blueAngle).ToString() + "°";
            Point aArcCenter = new Point() { X = (aArcP2.X + aArcP1.X) / 2, Y = (aArcP2.Y + aArcP1.Y) / 2 };
            var tanBluecAngle = (aArcCenter.Y - redPoint.Y) / (aArcCenter.X - redPoint.X);
            var blueAngleRad = Math.Atan2(aArcCenter.Y - redPoint.Y, aArcCenter.X - redPoint.X);
            Point aAnglrPoint = TriangleHelper.FindTwoPointsBySlope(aArcCenter, tanBluecAngle, blueAngleRad, 22);

            // The marks geometry is rebuilt as in Update: arcs at greenPoint and redPoint with
            // sweep chosen from direction, and two strokes at the right angle.
            AngleGeometry = new PathGeometry();
            AnglepathFigure = new PathFigure();
            var lineSegment = new LineSegment();
            lineSegment.Point = new Point() { X = bArcP1.X, Y = bArcP1.Y };
            lineSegment.IsStroked = false;
            AnglepathFigure.StartPoint = new Point() { X = greenPoint.X, Y = greenPoint.Y };
            AnglepathFigure.Segments.Add(lineSegment);
            var gArc = new ArcSegment();
            if (direction == ClockDirection.Clockwise)
                gArc.SweepDirection = SweepDirection.Counterclockwise;
            else
                gArc.SweepDirection = SweepDirection.Clockwise;
            gArc.Size = new Size(5, 5);
            AnglepathFigure.StartPoint = bArcP1;
            gArc.Point = bArcP2;
            AnglepathFigure.Segments.Add(gArc);
            AngleGeometry.Figures.Add(AnglepathFigure);
            lineSegment = new LineSegment();
            lineSegment.IsStroked = false;
            lineSegment.Point = cArcP2;
            AnglepathFigure.Segments.Add(lineSegment);
            AngleGeometry.Figures.Add(AnglepathFigure);
            var tanBlue = (redPoint.Y - bluePoint.Y) / (redPoint.X - bluePoint.X);
            var tanBlueRad = Math.Atan2(redPoint.Y - bluePoint.Y, redPoint.X - bluePoint.X);
            Point Point2 = TriangleHelper.FindTwoPointsBySlope(cArcP2, tanBlue, tanBlueRad, 20);
            lineSegment = new LineSegment();
            lineSegment.Point = Point2;
            AnglepathFigure.Segments.Add(lineSegment);
            AngleGeometry.Figures.Add(AnglepathFigure);
            lineSegment = new LineSegment();
            lineSegment.Point = cArcP1;
            AnglepathFigure.Segments.Add(lineSegment);
            AngleGeometry.Figures.Add(AnglepathFigure);
            lineSegment = new LineSegment();
            lineSegment.IsStroked = false;
            lineSegment.Point = aArcP1;
            AnglepathFigure.Segments.Add(lineSegment);
            AngleGeometry.Figures.Add(AnglepathFigure);
            var redArc = new ArcSegment();
            redArc.Size = new Size(5, 5);
            if (direction == ClockDirection.Clockwise)
            {
                redArc.SweepDirection = SweepDirection.Counterclockwise;
            }
            else
            {
                redArc.SweepDirection = SweepDirection.Clockwise;
            }
            redArc.Point = aArcP2;
            AnglepathFigure.Segments.Add(redArc);
            AngleGeometry.Figures.Add(AnglepathFigure);
                    // Unlike in Update and DrawMinor, these cases set no Visibility;
                    // ShowOrHideSize below applies the current IsShowSize instead.
                    switch (quadrant)//仅绘制两个象限的内容即可
            {
                case 3:

                    Canvas.SetLeft(pathSize1, 0);
                    Canvas.SetTop(pathSize1, Height);
                    pathSize1.Width = lengthance2;

                    Canvas.SetLeft(pathSize3, -15);
                    Canvas.SetTop(pathSize3, -10);
                    pathSize3.Height = lengthance1;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = greenAngle, CenterX = 0, CenterY = 0 };

                    Canvas.SetTop(pathSize2, 0);
                    // pathSize2 follows the vertical leg, which stays at x = Width in this layout
                    // after the resize.
                    Canvas.SetLeft(pathSize2, Width);
                    pathSize2.Height = lengthance3;
                    AngleGeometry.Figures.Add(AnglepathFigure);
                    AnglePath.Data = AngleGeometry;
                    Point lengtancePonit1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(lengthance1 / 2));
                    txt1.Text = MathHelper.ConvertLength(lengthance1, "0.0").ToString();
                    Canvas.SetTop(txt1, lengtancePonit1.Y - 28);
                    Canvas.SetLeft(txt1, lengtancePonit1.X - 30);
                    txt1.LayoutTransform = new RotateTransform() { Angle = -blueAngle, CenterX = 0, CenterY = 0 };

                    txt2.Text = MathHelper.ConvertLength(lengthance2, "0.0").ToString();
                    Canvas.SetTop(txt2, Height);
                    Canvas.SetLeft(txt2, Width / 2 - 20);

                    Point lengtancePonit3 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(lengthance3 / 2));
                    txt3.Text = MathHelper.ConvertLength(lengthance3, "0.0").ToString();
                    txt3.LayoutTransform = new RotateTransform() { Angle = -redAngle, CenterX = 0, CenterY = 0 };
                    Canvas.SetTop(txt3, lengtancePonit3.Y - 10);
                    Canvas.SetLeft(txt3, lengtancePonit3.X);

                    Canvas.SetLeft(txtAngle1, cAnglrPoint.X - 18);
                    Canvas.SetTop(txtAngle1, cAnglrPoint.Y);
                    Canvas.SetLeft(txtAngle2, bAnglrPoint.X - 25);
                    Canvas.SetTop(txtAngle2, bAnglrPoint.Y - 10);
                    Canvas.SetLeft(txtAngle3, aAnglrPoint.X);
                    Canvas.SetTop(txtAngle3, aAnglrPoint.Y - 13);
                    break;
                case 4:
                    // Case 4 keeps the vertical leg at x = 0, so the guides and labels use the
                    // same fixed offsets as Update's case 4.
                    Canvas.SetLeft(pathSize1, 0);
                    Canvas.SetTop(pathSize1, Height);
                    pathSize1.Width = lengthance2;

                    Canvas.SetLeft(pathSize3, 8);
                    Canvas.SetTop(pathSize3, -10);
                    pathSize3.Height = lengthance1;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = 180 - greenAngle, CenterX = 0, CenterY = 0 };



                    Canvas.SetTop(pathSize2, 0);
                    Canvas.SetLeft(pathSize2, -13);
                    pathSize2.Height = lengthance3;
                    AngleGeometry.Figures.Add(AnglepathFigure);
                    AnglePath.Data = AngleGeometry;
                    Point lengtancePonit2 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(lengthance1 / 2));
                    txt1.Text = MathHelper.ConvertLength(lengthance1, "0.0").ToString();
                    Canvas.SetTop(txt1, lengtancePonit2.Y - 28);
                    Canvas.SetLeft(txt1, lengtancePonit2.X - 10);
                    txt1.LayoutTransform = new RotateTransform() { Angle = blueAngle, CenterX = 0, CenterY = 0 };

                    txt2.Text = MathHelper.ConvertLength(lengthance2, "0.0").ToString();
                    Canvas.SetTop(txt2, Height);
                    Canvas.SetLeft(txt2, Width / 2 - 20);

                    Point lengtancePonit4 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(lengthance3 / 2));
                    txt3.Text = MathHelper.ConvertLength(lengthance3, "0.0").ToString();
                    txt3.LayoutTransform = new RotateTransform() { Angle = -redAngle, CenterX = 0, CenterY = 0 };
                    Canvas.SetTop(txt3, lengtancePonit4.Y - 20);
                    Canvas.SetLeft(txt3, lengtancePonit4.X - 25);

                    Canvas.SetLeft(txtAngle1, cAnglrPoint.X - 10);
                    Canvas.SetTop(txtAngle1, cAnglrPoint.Y);
                    Canvas.SetLeft(txtAngle2, bAnglrPoint.X);
                    Canvas.SetTop(txtAngle2, bAnglrPoint.Y - 10);
                    Canvas.SetLeft(txtAngle3, aAnglrPoint.X - 25);
                    Canvas.SetTop(txtAngle3, aAnglrPoint.Y - 13);
                    break;
                default:
                    break;
            }
            

            ShowOrHideSize();//最后记住判断是否要显示边长和角度

            // Confirm runs outside any try block here, so a label text that fails to parse reaches
            // the caller.
            Confirm();

        }

        /// <summary>
        /// Applies IsShowSize to the labels, marks and guide paths. When sizes are shown, the marks
        /// and angle labels are hidden again if the hypotenuse text is below 4, the bottom leg
        /// below 3.2 or the vertical leg below 2.7 (checked in that order), or if txt1 is empty.
        /// The side labels and guides stay visible in those cases.
        /// </summary>
        public override void ShowOrHideSize()
        {
            if (IsShowSize)
            {
                AnglePath.Visibility = txt1.Visibility = txt2.Visibility = txt3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Visible;
                AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Visible;
                if (!string.IsNullOrEmpty (txt1.Text)&&Convert.ToDouble(txt1.Text) < 4)
                {
                    AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                }
                else if (!string.IsNullOrEmpty(txt1.Text) && Convert.ToDouble(txt2.Text) < 3.2)
                {
                    AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                }
                else if (!string.IsNullOrEmpty(txt1.Text) && Convert.ToDouble(txt3.Text) < 2.7)
                {
                    AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                }
                else if (string.IsNullOrEmpty(txt1.Text))
                {
                    AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // With IsShowSize false, every annotation is hidden; the polygon and the grid keep
                // their visibility.
                AnglePath.Visibility = txt1.Visibility = txt2.Visibility = txt3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Lays out the triangle for point e as Update does, but without the IsDrawing check and
        /// without calling ShowOrHideSize or Confirm. IsShowSize is set to true once the angles are
        /// valid. Finish calls it to build its fallback triangle.
        /// </summary>
        public void DrawMinor(Point e)
        {
            try
            {
                // When called from Finish, e is StartPoint + (150, 200), which gives Width 150,
                // Height 200 and quadrant 4.
                double lineWidth = e.X - StartPoint.X;
                double lineHeight = e.Y - StartPoint.Y;
                double Width = Math.Abs(lineWidth);
                double Height = Math.Abs(lineHeight);
                Drawing.Points[0] = new Point(0, 0);
                Drawing.Points[1] = new Point(0, Height);
                Drawing.Points[2] = new Point(Width, Height);
                

                if (lineWidth < 0)
                {
                    Canvas.SetLeft(contentControl, e.X);
                    Drawing.Points[0] = new Point(Width, 0);
                    Drawing.Points[1] = new Point(Width, Height);
                    Drawing.Points[2] = new Point(0, Height);
                }
                else
                {
                    Canvas.SetLeft(contentControl, StartPoint.X);
                }
                if (lineHeight < 0)
                {
                    Canvas.SetTop(contentControl, e.Y);
                }
                else
                {
                    Canvas.SetTop(contentControl, StartPoint.Y);
                }
                if (lineHeight<0)
                {
                    quadrant = 2;
                }
                if (lineWidth < 0)
                {
                    quadrant = 1;
                }
                else
                {
                    quadrant = 4;
                }
                if (lineWidth < 0)
                {
                    quadrant = 3;
                }
                List<Point> points = new List<Point>();

                greenPoint = Drawing.Points[0];
                bluePoint = Drawing.Points[1];
                redPoint = Drawing.Points[2];
                points.Add(redPoint);
                points.Add(bluePoint);
                points.Add(greenPoint);
                ClockDirection direction = TriangleHelper.CalculateClockDirection(points, false);

                //先算出三边的长度 并计算三边所成角 以及优化绘画的内容
                double lengthance1 = Math.Sqrt(Math.Abs(redPoint.X - greenPoint.X) * Math.Abs(redPoint.X - greenPoint.X) + Math.Abs(redPoint.Y - greenPoint.Y) * Math.Abs(redPoint.Y - greenPoint.Y));
                // For the 150 by 200 fallback box, the hypotenuse is 250, the bottom leg 150 and
                // the vertical leg 200.
                double lengthance2 = Math.Sqrt(Math.Abs(redPoint.X - bluePoint.X) * Math.Abs(redPoint.X - bluePoint.X) + Math.Abs(redPoint.Y - bluePoint.Y) * Math.Abs(redPoint.Y - bluePoint.Y));
                double lengthance3 = Math.Sqrt(Math.Abs(greenPoint.X - bluePoint.X) * Math.Abs(greenPoint.X - bluePoint.X) + Math.Abs(greenPoint.Y - bluePoint.Y) * Math.Abs(greenPoint.Y - bluePoint.Y));

                double cosBeta = (lengthance1 * lengthance1 + lengthance2 * lengthance2 - lengthance3 * lengthance3) / (2 * lengthance1 * lengthance2);
                // For the fallback box, cosRed = (62500 + 40000 - 22500) / (2·250·200) = 0.8, so
                // greenAngle = round(36.87) = 37, redAngle = 90 and blueAngle = 53.
                double cosRed = (lengthance1 * lengthance1 + lengthance3 * lengthance3 - lengthance2 * lengthance2) / (2 * lengthance1 * lengthance3);
                double redAngle = Math.Round(Math.Acos((lengthance2 * lengthance2 + lengthance3 * lengthance3 - lengthance1 * lengthance1) / (2 * lengthance2 * lengthance3)) * 180 / Math.PI);
                double greenAngle = Math.Round(Math.Acos(cosRed) * 180 / Math.PI);
                double blueAngle = 180 - redAngle - greenAngle;
                // As in Update, a zero width or height gives NaN and returns before IsShowSize is
                // touched.
                if (Double.IsNaN(redAngle) || Double.IsNaN(greenAngle) || Double.IsNaN(blueAngle))
                {
                    return;
                }
                aArcP2 = TriangleHelper.FindTwoPoints(redPoint, greenPoint, 20);
                aArcP1 = TriangleHelper.FindTwoPoints(redPoint, bluePoint, 20);
                bArcP1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, 20);
                bArcP2 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, 20);
                cArcP1 = TriangleHelper.FindTwoPoints(bluePoint, redPoint, 20);
                cArcP2 = TriangleHelper.FindTwoPoints(bluePoint, greenPoint, 20);


                // IsShowSize is set to true here without the zero-angle test that Update applies;
                // Finish sets it back to false after calling this method.
                IsShowSize = true;
                txtAngle1.Text = Math.Round(redAngle).ToString() + "°";
                Point cArcCenter = new Point() { X = (cArcP2.X + cArcP1.X) / 2, Y = (cArcP2.Y + cArcP1.Y) / 2 };
                var tanRedAngle = (cArcCenter.Y - bluePoint.Y) / (cArcCenter.X - bluePoint.X);
                var angleRad = Math.Atan2(cArcCenter.Y - bluePoint.Y, cArcCenter.X - bluePoint.X);
                Point cAnglrPoint = TriangleHelper.FindTwoPointsBySlope(cArcCenter, tanRedAngle, angleRad, 22);
                Point bArcCenter = new Point() { X = (bArcP2.X + bArcP1.X) / 2, Y = (bArcP2.Y + bArcP1.Y) / 2 };
                var tanGreenAngle = (bArcCenter.Y - greenPoint.Y) / (bArcCenter.X - greenPoint.X);
                var greenAngleRad = Math.Atan2(bArcCenter.Y - greenPoint.Y, bArcCenter.X - greenPoint.X);
                Point bAnglrPoint = TriangleHelper.FindTwoPointsBySlope(bArcCenter, tanGreenAngle, greenAngleRad, 22);
                txtAngle2.Text = Math.Round(greenAngle).ToString() + "°";
                txtAngle3.Text = Math.Round(blueAngle).ToString() + "°";
                Point aArcCenter = new Point() { X = (aArcP2.X + aArcP1.X) / 2, Y = (aArcP2.Y + aArcP1.Y) / 2 };
                var tanBluecAngle = (aArcCenter.Y - redPoint.Y) / (aArcCenter.X - redPoint.X);
                var blueAngleRad = Math.Atan2(aArcCenter.Y - redPoint.Y, aArcCenter.X - redPoint.X);
                Point aAnglrPoint = TriangleHelper.FindTwoPointsBySlope(aArcCenter, tanBluecAngle, blueAngleRad, 22);


                // Same marks geometry as in Update: arcs at greenPoint and redPoint, and two
                // straight strokes at the right angle.
                AngleGeometry = new PathGeometry();
                AnglepathFigure = new PathFigure();
                var lineSegment = new LineSegment();
                lineSegment.Point = new Point() { X = bArcP1.X, Y = bArcP1.Y };
                lineSegment.IsStroked = false;
                AnglepathFigure.StartPoint = new Point() { X = greenPoint.X, Y = greenPoint.Y };
                AnglepathFigure.Segments.Add(lineSegment);
                var gArc = new ArcSegment();
                if (direction == ClockDirection.Clockwise)
                    gArc.SweepDirection = SweepDirection.Counterclockwise;
                else
                    gArc.SweepDirection = SweepDirection.Clockwise;
                gArc.Size = new Size(5, 5);
                AnglepathFigure.StartPoint = bArcP1;
                gArc.Point = bArcP2;
                AnglepathFigure.Segments.Add(gArc);
                AngleGeometry.Figures.Add(AnglepathFigure);
                lineSegment = new LineSegment();
                lineSegment.IsStroked = false;
                lineSegment.Point = cArcP2;
                AnglepathFigure.Segments.Add(lineSegment);
                AngleGeometry.Figures.Add(AnglepathFigure);
                var tanBlue = (redPoint.Y - bluePoint.Y) / (redPoint.X - bluePoint.X);
                var tanBlueRad = Math.Atan2(redPoint.Y - bluePoint.Y, redPoint.X - bluePoint.X);
                Point Point2 = TriangleHelper.FindTwoPointsBySlope(cArcP2, tanBlue, tanBlueRad, 20);
                lineSegment = new LineSegment();
                lineSegment.Point = Point2;
                AnglepathFigure.Segments.Add(lineSegment);
                AngleGeometry.Figures.Add(AnglepathFigure);
                lineSegment = new LineSegment();
                lineSegment.Point = cArcP1;
                AnglepathFigure.Segments.Add(lineSegment);
                AngleGeometry.Figures.Add(AnglepathFigure);
                lineSegment = new LineSegment();
                lineSegment.IsStroked = false;
                lineSegment.Point = aArcP1;
                AnglepathFigure.Segments.Add(lineSegment);
                AngleGeometry.Figures.Add(AnglepathFigure);
                var redArc = new ArcSegment();
                redArc.Size = new Size(5, 5);
                if (direction == ClockDirection.Clockwise)
                {
                    redArc.SweepDirection = SweepDirection.Counterclockwise;
                }
                else
                {
                    redArc.SweepDirection = SweepDirection.Clockwise;
                }
                redArc.Point = aArcP2;
                AnglepathFigure.Segments.Add(redArc);
                AngleGeometry.Figures.Add(AnglepathFigure);
                // Same placements as in Update. Both cases make the grid and guides visible, and
                // because no ShowOrHideSize call follows in this method, they stay visible when it
                // returns.
                switch (quadrant)//仅绘制两个象限的内容即可
                {
                    case 3:
                        grid.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Visible;
                        Canvas.SetLeft(pathSize1, 0);
                        Canvas.SetTop(pathSize1, Height);
                        pathSize1.Width = lengthance2;

                        Canvas.SetLeft(pathSize3, -15);
                        Canvas.SetTop(pathSize3, -10);
                        pathSize3.Height = lengthance1;
                        pathSize3.LayoutTransform = new RotateTransform() { Angle = greenAngle, CenterX = 0, CenterY = 0 };



                        Canvas.SetTop(pathSize2, 0);
                        Canvas.SetLeft(pathSize2, Width);
                        pathSize2.Height = lengthance3;
                        AngleGeometry.Figures.Add(AnglepathFigure);
                        AnglePath.Data = AngleGeometry;

                        // The hypotenuse label is anchored half the hypotenuse length from
                        // greenPoint toward redPoint, rounded up, then shifted by fixed offsets.
                        Point lengtancePonit1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(lengthance1 / 2));
                        txt1.Text = MathHelper.ConvertLength(lengthance1, "0.0").ToString();
                        Canvas.SetTop(txt1, lengtancePonit1.Y - 28);
                        Canvas.SetLeft(txt1, lengtancePonit1.X - 30);
                        txt1.LayoutTransform = new RotateTransform() { Angle = -blueAngle, CenterX = 0, CenterY = 0 };

                        txt2.Text = MathHelper.ConvertLength(lengthance2, "0.0").ToString();
                        Canvas.SetTop(txt2, Height);
                        Canvas.SetLeft(txt2, Width / 2 - 20);

                        Point lengtancePonit3 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(lengthance3 / 2));
                        txt3.Text = MathHelper.ConvertLength(lengthance3, "0.0").ToString();
                        txt3.LayoutTransform = new RotateTransform() { Angle = -redAngle, CenterX = 0, CenterY = 0 };
                        Canvas.SetTop(txt3, lengtancePonit3.Y - 10);
                        Canvas.SetLeft(txt3, lengtancePonit3.X);

                        Canvas.SetLeft(txtAngle1, cAnglrPoint.X - 18);
                        Canvas.SetTop(txtAngle1, cAnglrPoint.Y);
                        Canvas.SetLeft(txtAngle2, bAnglrPoint.X - 25);
                        Canvas.SetTop(txtAngle2, bAnglrPoint.Y - 10);
                        Canvas.SetLeft(txtAngle3, aAnglrPoint.X);
                        Canvas.SetTop(txtAngle3, aAnglrPoint.Y - 13);
                        break;
                    case 4:
                        grid.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Visible;

                        Canvas.SetLeft(pathSize1, 0);
                        Canvas.SetTop(pathSize1, Height);
                        pathSize1.Width = lengthance2;

                        Canvas.SetLeft(pathSize3, 8);
                        Canvas.SetTop(pathSize3, -10);
                        pathSize3.Height = lengthance1;
                        pathSize3.LayoutTransform = new RotateTransform() { Angle = 180 - greenAngle, CenterX = 0, CenterY = 0 };



                        Canvas.SetTop(pathSize2, 0);
                        Canvas.SetLeft(pathSize2, -13);
                        pathSize2.Height = lengthance3;
                        AngleGeometry.Figures.Add(AnglepathFigure);
                        AnglePath.Data = AngleGeometry;

                        // Same anchor as case 3, but with a smaller left shift because the
                        // hypotenuse falls to the right.
                        Point lengtancePonit2 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(lengthance1 / 2));
                        txt1.Text = MathHelper.ConvertLength(lengthance1, "0.0").ToString();
                        Canvas.SetTop(txt1, lengtancePonit2.Y - 28);
                        Canvas.SetLeft(txt1, lengtancePonit2.X - 10);
                        txt1.LayoutTransform = new RotateTransform() { Angle = blueAngle, CenterX = 0, CenterY = 0 };

                        txt2.Text = MathHelper.ConvertLength(lengthance2, "0.0").ToString();
                        Canvas.SetTop(txt2, Height);
                        Canvas.SetLeft(txt2, Width / 2 - 20);

                        Point lengtancePonit4 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(lengthance3 / 2));
                        txt3.Text = MathHelper.ConvertLength(lengthance3, "0.0").ToString();
                        txt3.LayoutTransform = new RotateTransform() { Angle = -redAngle, CenterX = 0, CenterY = 0 };
                        Canvas.SetTop(txt3, lengtancePonit4.Y - 20);
                        Canvas.SetLeft(txt3, lengtancePonit4.X - 25);

                        Canvas.SetLeft(txtAngle1, cAnglrPoint.X - 10);
                        Canvas.SetTop(txtAngle1, cAnglrPoint.Y);
                        Canvas.SetLeft(txtAngle2, bAnglrPoint.X);
                        Canvas.SetTop(txtAngle2, bAnglrPoint.Y - 10);
                        Canvas.SetLeft(txtAngle3, aAnglrPoint.X - 25);
                        Canvas.SetTop(txtAngle3, aAnglrPoint.Y - 13);

                        break;
                    default:
                        break;
                }

                

                
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Ends creation. After base.Finish, it checks the drawn triangle and, if it is too small
        /// or too flat, redraws it through DrawMinor as a fixed 150 by 200 triangle from
        /// StartPoint. It then sizes the host to the legs, clears IsShowSize, and records the size
        /// in nowWidth and nowHeight for UpdateByAdorner.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            // Vertices 1 and 2 lie on the bottom edge and vertices 0 and 1 on the vertical leg, so
            // these differences are the two leg lengths.
            double lineWidth = Math.Abs(Drawing.Points[1].X - Drawing.Points[2].X);
            double lineHeight = Math.Abs(Drawing.Points[0].Y - Drawing.Points[1].Y);
            // Falls back when a leg is under 5 or the rounded angle at redPoint is under 10°,
            // among the listed tests. For example, a 100 by 10 drag gives greenAngle =
            // round(84.29) = 84 and an angle at redPoint of 180 - 90 - 84 = 6°, so that triangle
            // is replaced. The leg tests come first, so int.Parse only runs when both legs are at
            // least 5.
            if (lineWidth < 5 || lineHeight < 5 || Double.IsNaN(lineWidth) || txt1.Text == "0" || txt2.Text == "0" || txt3.Text == "0"||int.Parse(txtAngle3.Text.TrimEnd(new char[]{ '°'})) <10)
            {
                // The fallback drag goes 150 right and 200 down from StartPoint, giving the
                // unmirrored quadrant 4 layout with angles 90, 37 and 53.
                Point point = new Point();
                point.X = StartPoint.X+150;
                point.Y = StartPoint.Y+200;
                DrawMinor(point);

                // The legs are measured again from the new points so the host takes the fallback
                // size.
                lineWidth = Math.Abs(Drawing.Points[1].X - Drawing.Points[2].X);
                lineHeight = Math.Abs(Drawing.Points[0].Y - Drawing.Points[1].Y);
            }
            // The host is sized to the legs; for the fallback that is 150 by 200.
            contentControl.Width = lineWidth;
            contentControl.Height = lineHeight;
            // Size annotations are switched off. This method does not call ShowOrHideSize itself,
            // so the current visibility stays until something does.
            IsShowSize = false;
            // Baseline for the first UpdateByAdorner call, which subtracts the requested size from
            // these values.
            nowHeight = lineHeight;
            nowWidth = lineWidth;
        }

        /// <summary>
        /// Passes drawer to the base class and also stores it in Drawer, which Create uses to reach
        /// the page and the creation flag.
        /// </summary>
        public XTriangleRightAngled(Helpers.Drawer drawer) : base(drawer)
        {
            Drawer = drawer;
        }

    }
}
