/*
 * Draws an equilateral-style triangle on the drawer's page as the mouse is dragged, with
 * side-length labels, angle arcs with degree labels and three size marker paths. Create builds a
 * Canvas holding the polygon and its annotations, wraps it in a ContentControl and places it at
 * the press point. Update and DrawMinor then rebuild the vertices from the drag vector on each
 * move and call CalAngle before CalLength, because CalLength reads the vertex fields that CalAngle
 * refreshes. Finish rebuilds the polygon in a fixed orientation, sizes the wrapper and shifts it
 * so the triangle stays where it was drawn. UpdateByAdorner later resizes it against the
 * nowWidth/nowHeight baseline that Finish records.
 */
using DrawerLib.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// XTriangleRegular Drawer class of Adorners in Canvas (Page)
    /// </summary>
    public class XTriangleRegular : XShape, IShape
    {
        /// <summary>
        /// The triangle itself. Its Points collection always holds three entries: index 0 is the
        /// apex (green), index 1 is blue and index 2 is red. Finish replaces this instance with a
        /// new Polygon.
        /// </summary>
        public Polygon Drawing = null;

        /// <summary>
        /// Wrapper placed on the page. Its Canvas.Left/Top is the drag start point until Finish
        /// shifts it, and its Width/Height are set only in Finish and UpdateByAdorner.
        /// </summary>
        public ContentControl contentControl = null;

        /// <summary>
        /// Side-length labels. All three show the length a, and CalLength and Finish rotate them to
        /// follow the sloped sides.
        /// </summary>
        TextBlock txt1,
           txt2,
           txt3;

        /// <summary>
        /// Degree labels placed beside the blue, green and red vertices, in that order.
        /// </summary>
        TextBlock txtAngle1,
            txtAngle2,
            txtAngle3;

        /// <summary>
        /// Size marker paths built from the style's path-markup strings. They stay hidden until
        /// ShowOrHideSize runs with IsShowSize set.
        /// </summary>
        private Path pathSize1,
            pathSize2,
            pathSize3;

        /// <summary>
        /// Copies of Drawing.Points[0], [1] and [2], refreshed at the start of each CalAngle. Code
        /// that positions labels reads them, so it must run after CalAngle.
        /// </summary>
        Point greenPoint,
           bluePoint,
           redPoint;

        /// <summary>
        /// Start and end points of the three angle arcs, two per vertex (a for red, b for green, c
        /// for blue). CalAngle sets them, and its label placement reads them.
        /// </summary>
        Point aArcP1,
            aArcP2,
            bArcP1,
            bArcP2,
            cArcP1,
            cArcP2;

        /// <summary>
        /// The single path that draws all three angle arcs. CalAngle assigns it a fresh geometry on
        /// every call.
        /// </summary>
        Path AnglePath;
        PathGeometry AngleGeometry;
        PathFigure AnglepathFigure;
        LineSegment SizeLine;
        ArcSegment aArc;
        /// <summary>
        /// Local container. Child coordinates are relative to the wrapper's top-left corner, which
        /// is the press point until Finish moves it.
        /// </summary>
        Canvas grid;
        /// <summary>
        /// Drag direction: 1 is up-left, 2 is up-right, 3 is down-left and 4 is down-right. Update
        /// and DrawMinor set it, and CalLength and Finish read it.
        /// </summary>
        int quadrant = 0;
        /// <summary>
        /// Side length used for the vertices: the smaller of the absolute drag width and height.
        /// </summary>
        double diffTriangleRegular = 0.0;
        bool isTriangleRegular = false;
        /// <summary>
        /// Wrapper size recorded by Finish and UpdateByAdorner. UpdateByAdorner takes the
        /// difference from this baseline, and both values are 0 until Finish runs.
        /// </summary>
        double nowWidth, nowHeight;

        public XTriangleRegular(Drawer drawer) : base(drawer)
        {
            Drawer = drawer;
        }

        /// <summary>
        /// Create new Control
        /// </summary>
        /// <param name="e">The point of mouse</param>
        public void Create(Point e)
        {
            // IsDrawing gates Update, so mouse moves are ignored until Create has run.
            IsDrawing = true;
            // Keep the start point
            StartPoint = e;
            // Create a grid to stor drawing object, triangle and line
            grid = new Canvas();
            // Create a new triangle 
            Drawing = new Polygon();
            Drawing.Fill = StyleHelper.CurrentStyle.Background;
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            // Three placeholder vertices are added so Update can assign Points[0..2] by index.
            Drawing.Points = new PointCollection();
            Drawing.Points.Add(new Point(0, 0));
            Drawing.Points.Add(new Point(0, 0));
            Drawing.Points.Add(new Point(0, 0));
            Drawing.Tag = this;
            Drawing.Uid = Guid.NewGuid().ToString();

            // Create a style for the drawing
            Style = new DrawerStyle(StyleHelper.CurrentStyle);

            // A thin stroke in the foreground brush is used for the angle arcs.
            AnglePath = new Path();
            AnglePath.Stroke = StyleHelper.CurrentStyle.Foreground;
            AnglePath.StrokeThickness = 1;
            // Stores the shape in the control
            grid.Children.Add(Drawing as UIElement);
            grid.Children.Add(AnglePath as UIElement);

            // Adding a new size as text
            txt1 = new TextBlock();
            txt1.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt1.Foreground = StyleHelper.CurrentStyle.Foreground;
            txt2 = new TextBlock();
            txt2.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt2.Foreground = StyleHelper.CurrentStyle.Foreground;
            txt3 = new TextBlock();
            txt3.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt3.Foreground = StyleHelper.CurrentStyle.Foreground;
            // Children added later render on top, so the labels sit above the polygon and arc
            // path.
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

            // The WPF Geometry type converter parses path-markup strings such as the style's
            // ParallelLineData and VerticalLineData into Geometry objects.
            System.ComponentModel.TypeConverter conv = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.Media.Geometry));

            pathSize1 = new Path();
            pathSize1.Visibility = Visibility.Hidden;
            pathSize1.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize1.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            // Stretch.Fill scales the parsed geometry to whatever Width or Height CalLength,
            // UpdateByAdorner or Finish later assign.
            pathSize1.Stretch = Stretch.Fill;
            pathSize1.Data = (Geometry)conv.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
            grid.Children.Add(pathSize1);
            pathSize2 = new Path();
            pathSize2.Visibility = Visibility.Hidden;
            pathSize2.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize2.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize2.Stretch = Stretch.Fill;
            pathSize2.Data = (Geometry)conv.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            grid.Children.Add(pathSize2);
            pathSize3 = new Path();
            pathSize3.Visibility = Visibility.Hidden;
            pathSize3.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize3.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize3.Stretch = Stretch.Fill;
            pathSize3.Data = (Geometry)conv.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            grid.Children.Add(pathSize3);

            // Wrap all with content control (Draggable, resize)
            contentControl = new ContentControl();
            contentControl.Content = grid;
            contentControl.Uid = Id;
            // The base class receives both the wrapper and the polygon through these properties.
            OwnedControl = contentControl;
            OwnedShape = Drawing;
            contentControl.Tag = this;
            // Set position
            Canvas.SetLeft(contentControl, e.X);
            Canvas.SetTop(contentControl, e.Y);
            //Stores the shape in the page
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawer.Page.Children.Add(contentControl);
            Drawer.IsObjectCreating = true;
            // Sizes stay hidden while creating. Update sets the flag once a real drag has produced
            // a shape.
            IsShowSize = false;
        }
        /// <summary>
        /// Update drawing The shape
        /// </summary>
        /// <param name="e">The point of mouse</param>
        public void Update(Point e)
        {
            // Any exception during a move is swallowed, leaving the shape as it was after the last
            // successful move.
            try
            {
                // Return if not start drawing
                if (this.IsDrawing == false)
                    return;

                // Signed drag vector from the press point. For example, a press at (100,100) and a
                // move to (40,160) gives width -60 and height 60.
                double width = e.X - StartPoint.X;
                double height = e.Y - StartPoint.Y;
                // Return if don't have changed mouse
                if (width == 0 && height == 0)
                    return;

                // The signs pick the quadrant: a negative height gives 2, or 1 if width is also
                // negative, and otherwise 4, or 3 if width is negative. With -60/60 this gives
                // quadrant 3.
                if (height < 0)
                {
                    quadrant = 2;
                    if (width < 0)
                        quadrant = 1;
                }
                else
                {
                    quadrant = 4;
                    if (width < 0)
                        quadrant = 3;
                }

                diffTriangleRegular = 0;

                // The side is the smaller absolute component, so the triangle fits inside the
                // dragged box. For -60/60 the values tie and |width| = 60 is used; for 50/-80 the
                // side is 50.
                if (Math.Abs(width) > Math.Abs(height))
                    diffTriangleRegular = Math.Abs(height);
                else
                    diffTriangleRegular = Math.Abs(width);

                // These sizes, side plus border thickness, are what Finish later reads back as the
                // triangle's width and height.
                Drawing.Width = diffTriangleRegular + StyleHelper.CurrentStyle.BorderSize;
                Drawing.Height = diffTriangleRegular + StyleHelper.CurrentStyle.BorderSize;

                // The apex is placed half a side left of the press point for leftward drags and
                // half a side right for rightward ones, and one side up for upward drags. For
                // quadrant 3 with side 60 this gives (-30, 0).
                switch (quadrant)
                {
                    case 1:
                        Drawing.Points[0] = new Point(-diffTriangleRegular / 2, -diffTriangleRegular);
                        // The other two vertices come from the apex via the helper with slope 0,
                        // the values 1.05 and 2.1, and the side length rounded up to an int. The
                        // helper later receives a Math.Atan2 result in the same slot as those
                        // values.
                        Drawing.Points[2] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 1.05, (int)Math.Ceiling(diffTriangleRegular));//c            
                        Drawing.Points[1] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 2.1, (int)Math.Ceiling(diffTriangleRegular));////b
                        break;
                    case 2:
                        Drawing.Points[0] = new Point(diffTriangleRegular / 2, -diffTriangleRegular);
                        Drawing.Points[2] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 1.05, (int)Math.Ceiling(diffTriangleRegular));//c            
                        Drawing.Points[1] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 2.1, (int)Math.Ceiling(diffTriangleRegular));////b
                        break;
                    case 3:
                        Drawing.Points[0] = new Point(-diffTriangleRegular / 2, 0);
                        Drawing.Points[2] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 1.05, (int)Math.Ceiling(diffTriangleRegular));////c            
                        Drawing.Points[1] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 2.1, (int)Math.Ceiling(diffTriangleRegular));////b
                        break;
                    case 4:
                        Drawing.Points[0] = new Point(diffTriangleRegular / 2, 0);
                        Drawing.Points[2] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 1.05, (int)Math.Ceiling(diffTriangleRegular));////c            
                        Drawing.Points[1] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 2.1, (int)Math.Ceiling(diffTriangleRegular));////b
                        break;
                }
                double a = 0, b = 0, c, AngleGreen = 0, AngleBlue = 0;
                // CalAngle must run first: it refreshes greenPoint, bluePoint and redPoint and
                // returns the side lengths that CalLength uses.
                CalAngle(out a, out b, out c, out AngleGreen, out AngleBlue);
                CalLength(a, b, c, AngleGreen, AngleBlue);
                // From here on the sizes may be shown, which Finish resets.
                IsShowSize = true;
            }
            catch (Exception)
            {
            }
        }
        private void CalLength(double a, double b, double c, double AngleGreen, double AngleBlue)
        {
            // The size markers are offset per quadrant because the triangle lies left of and/or
            // above the origin in quadrants 1 to 3. pathSize1 sits 3 units below the base and
            // spans b, while pathSize2 and pathSize3 take the lengths a and c and are tilted -30°
            // and 30° to follow the two sloped sides.
            switch (quadrant)
            {
                case 1:
                    Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
                    Canvas.SetLeft(pathSize1, -b);
                    pathSize1.Width = b;

                    Canvas.SetTop(pathSize2, -b - 5);
                    Canvas.SetLeft(pathSize2, (-b / 2) + 3);
                    pathSize2.Height = a;
                    pathSize2.LayoutTransform = new RotateTransform() { Angle = -30, CenterX = 0, CenterY = 0 };


                    Canvas.SetTop(pathSize3, -b - 05);
                    Canvas.SetLeft(pathSize3, -b - 13);
                    pathSize3.Height = c;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = 30, CenterX = 0, CenterY = 0 };

                    break;
                case 2:
                    Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
                    Canvas.SetLeft(pathSize1, 0);
                    pathSize1.Width = b;

                    Canvas.SetTop(pathSize2, -a - 5);
                    Canvas.SetLeft(pathSize2, (a / 2) + 3);
                    pathSize2.Height = a;
                    pathSize2.LayoutTransform = new RotateTransform() { Angle = -30, CenterX = 0, CenterY = 0 };

                    Canvas.SetTop(pathSize3, -a - 05);
                    Canvas.SetLeft(pathSize3, -13);
                    pathSize3.Height = c;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = 30, CenterX = 0, CenterY = 0 };
                    break;
                case 3:
                    Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
                    Canvas.SetLeft(pathSize1, -b);
                    pathSize1.Width = b;

                    Canvas.SetTop(pathSize2, -5);
                    Canvas.SetLeft(pathSize2, (-b / 2) + 3);
                    pathSize2.Height = a;
                    pathSize2.LayoutTransform = new RotateTransform() { Angle = -30, CenterX = 0, CenterY = 0 };

                    Canvas.SetTop(pathSize3, -05);
                    Canvas.SetLeft(pathSize3, -b - 13);
                    pathSize3.Height = c;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = 30, CenterX = 0, CenterY = 0 };
                    break;
                case 4:
                    Canvas.SetLeft(pathSize1, 0);
                    Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
                    pathSize1.Width = b;

                    Canvas.SetTop(pathSize2, -5);
                    Canvas.SetLeft(pathSize2, (a / 2) + 3);
                    pathSize2.Height = a;
                    pathSize2.LayoutTransform = new RotateTransform() { Angle = -30, CenterX = 0, CenterY = 0 };

                    Canvas.SetTop(pathSize3, -5);
                    Canvas.SetLeft(pathSize3, -13);
                    pathSize3.Height = c;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = 30, CenterX = 0, CenterY = 0 };
                    break;
            }
            // Each length label is placed at the point the helper returns for half of a, rounded
            // up, measured from the first vertex toward the second, then nudged by fixed pixel
            // offsets. txt1 goes on the red-blue side.
            Point pt = TriangleHelper.FindTwoPoints(redPoint, bluePoint, (int)Math.Ceiling(a / 2));
            // All three labels show a, the red-green length, formatted by MathHelper.ConvertLength
            // with one decimal.
            txt1.Text = MathHelper.ConvertLength(a, "0.0").ToString();
            Canvas.SetTop(txt1, pt.Y);
            Canvas.SetLeft(txt1, pt.X - 15);

            Point pt1 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(a / 2));
            txt2.Text = MathHelper.ConvertLength(a, "0.0").ToString(); ;
            Canvas.SetTop(txt2, pt1.Y - 30);
            Canvas.SetLeft(txt2, pt1.X - 30);
            // The rotation is a LayoutTransform, so the layout accounts for the tilted label's
            // bounds.
            txt2.LayoutTransform = new RotateTransform() { Angle = -60, CenterX = 0, CenterY = 0 };


            Point pt2 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(a / 2));
            txt3.Text = MathHelper.ConvertLength(a, "0.0").ToString(); ;
            Canvas.SetTop(txt3, pt2.Y - 28);
            Canvas.SetLeft(txt3, pt2.X - 8);
            txt3.LayoutTransform = new RotateTransform() { Angle = 60, CenterX = 0, CenterY = 0 };
        }
        private void CalAngle(out double a, out double b, out double c, out double AngleGreen, out double AngleBlue, bool IsUpdateAngle = true)
        {
            // The vertices are snapshotted before anything else because every later step in this
            // method and in CalLength reads these fields.
            greenPoint = Drawing.Points[0];
            bluePoint = Drawing.Points[1];
            redPoint = Drawing.Points[2];
            // For each vertex the helper is called with that vertex, one of its neighbours and 20,
            // giving the two ends of that vertex's arc, one on each adjacent side.
            aArcP2 = TriangleHelper.FindTwoPoints(redPoint, greenPoint, 20);
            aArcP1 = TriangleHelper.FindTwoPoints(redPoint, bluePoint, 20);

            bArcP1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, 20);
            bArcP2 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, 20);

            cArcP1 = TriangleHelper.FindTwoPoints(bluePoint, redPoint, 20);
            cArcP2 = TriangleHelper.FindTwoPoints(bluePoint, greenPoint, 20);
            // One figure draws all three arcs. It starts at the red vertex and alternates an
            // invisible line to an arc's start point with a 5×5 arc to its end, covering red, then
            // blue, then green.
            AngleGeometry = new PathGeometry();
            AnglepathFigure = new PathFigure();
            SizeLine = new LineSegment();
            // An unstroked line moves the pen without drawing, so only the arcs appear.
            SizeLine.IsStroked = false;
            AnglepathFigure.StartPoint = redPoint;
            SizeLine.Point = aArcP2;
            AnglepathFigure.Segments.Add(SizeLine);
            aArc = new ArcSegment();
            aArc.Size = new Size(5, 5);
            aArc.Point = aArcP1;
            AnglepathFigure.Segments.Add(aArc);


            SizeLine = new LineSegment();
            SizeLine.IsStroked = false;
            SizeLine.Point = cArcP1;
            AnglepathFigure.Segments.Add(SizeLine);
            aArc = new ArcSegment();
            aArc.Size = new Size(5, 5);
            aArc.Point = cArcP2;
            AnglepathFigure.Segments.Add(aArc);

            SizeLine = new LineSegment();
            SizeLine.IsStroked = false;
            SizeLine.Point = bArcP2;
            AnglepathFigure.Segments.Add(SizeLine);
            aArc = new ArcSegment();
            aArc.Size = new Size(5, 5);
            aArc.Point = bArcP1;
            AnglepathFigure.Segments.Add(aArc);

            AngleGeometry.Figures.Add(AnglepathFigure);
            AnglePath.Data = AngleGeometry;

            // Side lengths: a is red-green, b is red-blue and c is green-blue. The absolute values
            // do not change the squares.
            a = Math.Sqrt(Math.Abs(redPoint.X - greenPoint.X) * Math.Abs(redPoint.X - greenPoint.X) + Math.Abs(redPoint.Y - greenPoint.Y) * Math.Abs(redPoint.Y - greenPoint.Y));
            b = Math.Sqrt(Math.Abs(redPoint.X - bluePoint.X) * Math.Abs(redPoint.X - bluePoint.X) + Math.Abs(redPoint.Y - bluePoint.Y) * Math.Abs(redPoint.Y - bluePoint.Y));
            c = Math.Sqrt(Math.Abs(greenPoint.X - bluePoint.X) * Math.Abs(greenPoint.X - bluePoint.X) + Math.Abs(greenPoint.Y - bluePoint.Y) * Math.Abs(greenPoint.Y - bluePoint.Y));

            // Law of cosine
            double A = (a * a + b * b - c * c) / (2 * a * b);
            // B uses a and c, the two sides that meet at green, so it is the cosine of the apex
            // angle.
            double B = (a * a + c * c - b * b) / (2 * a * c);
            double Cc = (b * b + c * c - a * a) / (2 * b * c);
            // The apex angle is rounded to whole degrees. For equal sides, B = (a²+a²−a²)/(2a²) =
            // 0.5, which gives 60°. If a or c is 0, B is NaN and so are all three angles.
            AngleGreen = Math.Round(Math.Acos(B) * 180 / Math.PI);
            // Blue and red share the remainder equally. For example, an apex of 61° gives 59.5°
            // each.
            AngleBlue = (180 - AngleGreen) / 2;
            double AngleRed = (180 - AngleGreen) / 2;
            // UpdateByAdorner passes false, so resizing keeps the degree texts but still
            // repositions them below.
            if (IsUpdateAngle)
            {
                txtAngle1.Text = AngleBlue.ToString() + "°";
                txtAngle2.Text = AngleGreen.ToString() + "°";
                txtAngle3.Text = AngleRed.ToString() + "°";
            }
            // Each degree label is anchored on the midpoint between its vertex's arc ends and
            // pushed away from the vertex. The helper gets the midpoint, the vertex-to-midpoint
            // slope and Math.Atan2 angle, and 22.
            var midPoint = new Point
            {
                X = (cArcP2.X + cArcP1.X) / 2,
                Y = (cArcP2.Y + cArcP1.Y) / 2
            };
            // When the midpoint and vertex share an X, this double division yields an infinity or
            // NaN instead of throwing. Math.Atan2 still gives a finite angle.
            var slopeBlue = (midPoint.Y - bluePoint.Y) / (midPoint.X - bluePoint.X);
            var angleBlue = Math.Atan2(midPoint.Y - bluePoint.Y, midPoint.X - bluePoint.X);

            Point pointBlue = TriangleHelper.FindTwoPointsBySlope(midPoint, slopeBlue, angleBlue, 22);
            Canvas.SetLeft(txtAngle1, pointBlue.X - 5);
            Canvas.SetTop(txtAngle1, pointBlue.Y - 6);

            var midPoint1 = new Point
            {
                X = (bArcP2.X + bArcP1.X) / 2,
                Y = (bArcP2.Y + bArcP1.Y) / 2
            };
            var slopeGreen = (midPoint1.Y - greenPoint.Y) / (midPoint1.X - greenPoint.X);
            var angleGreen = Math.Atan2(midPoint1.Y - greenPoint.Y, midPoint1.X - greenPoint.X);

            Point pointGreen = TriangleHelper.FindTwoPointsBySlope(midPoint1, slopeGreen, angleGreen, 22);

            // Fixed offsets differ per label so each text sits clear of its own vertex.
            Canvas.SetLeft(txtAngle2, pointGreen.X - 8 - 5);
            Canvas.SetTop(txtAngle2, pointGreen.Y - 6);

            var midPoint2 = new Point
            {
                X = (aArcP2.X + aArcP1.X) / 2,
                Y = (aArcP2.Y + aArcP1.Y) / 2
            };
            var slopeRed = (midPoint2.Y - redPoint.Y) / (midPoint2.X - redPoint.X);
            var angleRed = Math.Atan2(midPoint2.Y - redPoint.Y, midPoint2.X - redPoint.X);

            Point pointRed = TriangleHelper.FindTwoPointsBySlope(midPoint2, slopeRed, angleRed, 22);
            Canvas.SetLeft(txtAngle3, pointRed.X - 18 - 5);
            Canvas.SetTop(txtAngle3, pointRed.Y - 6);
        }

        /// <summary>
        /// Update The shape when change size by Adorner
        /// </summary>
        /// <param name="Height">The Height to update</param>
        /// <param name="Width">The Width to update</param>
        public override void UpdateByAdorner(double Height, double Width)
        {
            // The change against the baseline is stored as old minus new. For example, nowWidth
            // 100 and Width 120 give moveLeft -20.
            double moveLeft = nowWidth - Width;
            double moveTop = nowHeight - Height;
            // Triangle and nomber will auto have change size one time
            // Divide by 2 will resize 2 times
            // Resize triangle
            Drawing.Points[0] = new Point(Drawing.Points[0].X - moveLeft / 2, Drawing.Points[0].Y);
            Drawing.Points[2] = new Point(Drawing.Points[2].X - moveLeft, Drawing.Points[2].Y - moveTop);
            Drawing.Points[1] = new Point(Drawing.Points[1].X, Drawing.Points[1].Y - moveTop);

            // The wrapper, the grid and the baseline all take the new size, so the next resize is
            // measured from here.
            contentControl.Width = grid.Width = nowWidth = Width;
            contentControl.Height = grid.Height = nowHeight = Height;
            // Resize numbers text align
            txt1.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
            txt3.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
            txt2.Text = MathHelper.ConvertLength(Drawing.Height, "0.0").ToString();
            double a, b, c, AngleGreen, AngleBlue;
            // CalAngle refreshes the vertex fields, arcs and degree-label positions without
            // rewriting the degree texts.
            CalAngle(out a, out b, out c, out AngleGreen, out AngleBlue, false);
            Canvas.SetLeft(pathSize1, 0);
            Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
            pathSize1.Width = b;

            // Only the horizontal placement and lengths of pathSize2 and pathSize3 are updated
            // here. Their top offsets and rotations keep the values set earlier.
            Canvas.SetLeft(pathSize2, a / 2);
            pathSize2.Height = a;
            Canvas.SetLeft(pathSize3, -13);
            pathSize3.Height = c;

            // The length labels are re-placed on the moved sides in the same way as in CalLength.
            // The last assignment to each text is a.
            Point pt = TriangleHelper.FindTwoPoints(redPoint, bluePoint, (int)Math.Ceiling(a / 2));
            txt1.Text = MathHelper.ConvertLength(a, "0.0").ToString();
            Canvas.SetTop(txt1, pt.Y);
            Canvas.SetLeft(txt1, pt.X - 15);

            Point pt1 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(a / 2));
            txt2.Text = MathHelper.ConvertLength(a, "0.0").ToString(); ;
            Canvas.SetTop(txt2, pt1.Y - 30);
            Canvas.SetLeft(txt2, pt1.X - 30);
            txt2.LayoutTransform = new RotateTransform() { Angle = -60, CenterX = 0, CenterY = 0 };


            Point pt2 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(a / 2));
            txt3.Text = MathHelper.ConvertLength(a, "0.0").ToString(); ;
            Canvas.SetTop(txt3, pt2.Y - 28);
            Canvas.SetLeft(txt3, pt2.X - 8);
            // The arcs and degree labels are shown only while sizes are on and the displayed
            // length parses to at least 3.2; otherwise they are hidden.
            if (IsShowSize)
            {
                if (!String.IsNullOrEmpty(txt1.Text))
                {
                    if (Convert.ToDouble(txt1.Text) >= 3.2)
                    {
                        AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                }
            }
        }
        /// <summary>
        /// Show or hide size
        /// </summary>
        public override void ShowOrHideSize()
        {
            // With sizes on, every annotation is made visible first, then the arcs and degree
            // labels are hidden again if the length label is empty or below 3.2. With sizes off,
            // everything is hidden.
            if (IsShowSize)
            {
                AnglePath.Visibility = txt1.Visibility = txt2.Visibility = txt3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Visible;
                AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Visible;
                if (!String.IsNullOrEmpty(txt1.Text))
                {
                    if (Convert.ToDouble(txt1.Text) >= 3.2)
                    {
                        AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    AnglePath.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // Two chained assignments are needed because a single chain here covers only the
                // text labels and AnglePath, not the size paths.
                AnglePath.Visibility = txt1.Visibility = txt2.Visibility = txt3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility = txtAngle3.Visibility = Visibility.Hidden;
                AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Hidden;
            }
        }
        int minWidth = 20;
        /// <summary>
        /// Repeats Update's vertex and annotation rebuild without the IsDrawing check and without
        /// setting IsShowSize. Finish uses it to produce a default shape when the drag was too
        /// small.
        /// </summary>
        public void DrawMinor(Point e)
        {
            try
            {
                double width = e.X - StartPoint.X;
                double height = e.Y - StartPoint.Y;
                // Return if don't have changed mouse
                if (width == 0 && height == 0)
                    return;

                if (height < 0)
                {
                    quadrant = 2;
                    if (width < 0)
                        quadrant = 1;
                }
                else
                {
                    quadrant = 4;
                    if (width < 0)
                        quadrant = 3;
                }

                diffTriangleRegular = 0;

                if (Math.Abs(width) > Math.Abs(height))
                    diffTriangleRegular = Math.Abs(height);
                else
                    diffTriangleRegular = Math.Abs(width);

                Drawing.Width = diffTriangleRegular + StyleHelper.CurrentStyle.BorderSize;
                Drawing.Height = diffTriangleRegular + StyleHelper.CurrentStyle.BorderSize;

                switch (quadrant)
                {
                    case 1:
                        Drawing.Points[0] = new Point(-diffTriangleRegular / 2, -diffTriangleRegular);
                        Drawing.Points[2] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 1.05, (int)Math.Ceiling(diffTriangleRegular));//c            
                        Drawing.Points[1] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 2.1, (int)Math.Ceiling(diffTriangleRegular));////b
                        break;
                    case 2:
                        Drawing.Points[0] = new Point(diffTriangleRegular / 2, -diffTriangleRegular);
                        Drawing.Points[2] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 1.05, (int)Math.Ceiling(diffTriangleRegular));//c            
                        Drawing.Points[1] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 2.1, (int)Math.Ceiling(diffTriangleRegular));////b
                        break;
                    case 3:
                        Drawing.Points[0] = new Point(-diffTriangleRegular / 2, 0);
                        Drawing.Points[2] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 1.05, (int)Math.Ceiling(diffTriangleRegular));////c            
                        Drawing.Points[1] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 2.1, (int)Math.Ceiling(diffTriangleRegular));////b
                        break;
                    case 4:
                        Drawing.Points[0] = new Point(diffTriangleRegular / 2, 0);
                        Drawing.Points[2] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 1.05, (int)Math.Ceiling(diffTriangleRegular));////c            
                        Drawing.Points[1] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 2.1, (int)Math.Ceiling(diffTriangleRegular));////b
                        break;
                }
                double a = 0, b = 0, c, AngleGreen = 0, AngleBlue = 0;
                CalAngle(out a, out b, out c, out AngleGreen, out AngleBlue);
                CalLength(a, b, c, AngleGreen, AngleBlue);
            }
            catch (Exception)
            {
            }
        }
        public override void Finish()
        {
            // The base class finishes first, then the triangle is rebuilt in local coordinates
            // that start at (0,0).
            base.Finish();
            // These hold side plus border from the last Update. They are NaN if no Update ran,
            // since a WPF element's Width defaults to NaN.
            double width = Drawing.Width;
            double heigh = Drawing.Height;
            // The polygon and its labels are removed so the new polygon can be re-added beneath
            // them. The size paths stay in place and therefore end up below the polygon.
            grid.Children.Remove(Drawing as UIElement);
            grid.Children.Remove(txtAngle1 as UIElement);
            grid.Children.Remove(txtAngle2 as UIElement);
            grid.Children.Remove(txtAngle3 as UIElement);
            grid.Children.Remove(txt1 as UIElement);
            grid.Children.Remove(txt2 as UIElement);
            grid.Children.Remove(txt3 as UIElement);
            grid.Children.Remove(AnglePath as UIElement);

            // NaN compares false with 5, so the explicit IsNaN check is what catches a click with
            // no drag.
            if (width < 5 || heigh < 5 || double.IsNaN(width))
            {
                // The synthetic point (+350, +300) gives quadrant 4 with side 300. The new polygon
                // built below replaces DrawMinor's vertices, but quadrant stays 4, so the shift
                // switch below moves nothing. The size then defaults to 175.
                DrawMinor(new Point() { X = StartPoint.X + 350, Y = StartPoint.Y + 300 });
                width = 175;
                heigh = 175;
            }
                // A fresh polygon replaces the dragged one. It takes the base Id as its Uid,
                // whereas the polygon made in Create got a new Guid.
                Drawing = new Polygon();
                Drawing.Fill = StyleHelper.CurrentStyle.Background;
                Drawing.Stroke = StyleHelper.CurrentStyle.Border;
                Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Drawing.Points = new PointCollection();
                Drawing.Points.Add(new Point(0, 0));
                Drawing.Points.Add(new Point(0, 0));
                Drawing.Points.Add(new Point(0, 0));
                Drawing.Tag = this;
                Drawing.Uid = Id;
                // Create a style for the drawing
                Style = new DrawerStyle(StyleHelper.CurrentStyle);

            // The apex is placed at half the width on the top edge, which is the quadrant 4
            // layout, so every finished triangle lies right of and below its local origin.
            Drawing.Points[0] = new Point(width / 2, 0);
            Drawing.Points[2] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 1.05, (int)Math.Ceiling(heigh));       
            Drawing.Points[1] = TriangleHelper.FindTwoPointsBySlope(Drawing.Points[0], 0, 2.1, (int)Math.Ceiling(heigh));

            // The re-add order puts the polygon first, then the labels and arc path, so the
            // annotations render above the triangle.
            grid.Children.Add(Drawing as UIElement);
            grid.Children.Add(txtAngle1 as UIElement);
            grid.Children.Add(txtAngle2 as UIElement);
            grid.Children.Add(txtAngle3 as UIElement);
            grid.Children.Add(txt1 as UIElement);
            grid.Children.Add(txt2 as UIElement);
            grid.Children.Add(txt3 as UIElement);
            grid.Children.Add(AnglePath as UIElement);

            // The size markers take width for all three lengths, with the same tilts as in
            // CalLength.
            Canvas.SetLeft(pathSize1, 0);
            Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
            pathSize1.Width = width;

            Canvas.SetTop(pathSize2, -5);
            Canvas.SetLeft(pathSize2, (width / 2) + 3);
            pathSize2.Height = width;
            pathSize2.LayoutTransform = new RotateTransform() { Angle = -30, CenterX = 0, CenterY = 0 };

            Canvas.SetTop(pathSize3, -5);
            Canvas.SetLeft(pathSize3, -13);
            pathSize3.Height = width;
            pathSize3.LayoutTransform = new RotateTransform() { Angle = 30, CenterX = 0, CenterY = 0 };

            double a, b, c, AngleGreen, AngleBlue;
            // CalAngle rebuilds the arcs and degree labels for the new vertices and returns the
            // side lengths used for the text.
            CalAngle(out a, out b, out c, out AngleGreen, out AngleBlue);
            txt1.Text = MathHelper.ConvertLength(a, "0.0").ToString();
            txt2.Text = MathHelper.ConvertLength(a, "0.0").ToString();
            txt3.Text = MathHelper.ConvertLength(a, "0.0").ToString();

            Point pt = TriangleHelper.FindTwoPoints(redPoint, bluePoint, (int)Math.Ceiling(a / 2));
            Canvas.SetTop(txt1, pt.Y);
            Canvas.SetLeft(txt1, pt.X - 15);

            Point pt1 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(a / 2));
            Canvas.SetTop(txt2, pt1.Y - 30);
            Canvas.SetLeft(txt2, pt1.X - 30);
            txt2.LayoutTransform = new RotateTransform() { Angle = -60, CenterX = 0, CenterY = 0 };

            Point pt2 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(a / 2));
            Canvas.SetTop(txt3, pt2.Y - 28);
            Canvas.SetLeft(txt3, pt2.X - 8);


            // Wrap all with content control (Draggable, resize)
            contentControl.Width = nowWidth = Drawing.Points[2].X - Drawing.Points[1].X;
            contentControl.Height = nowHeight = Drawing.Points[2].Y;
            OwnedShape = Drawing;
            contentControl.Tag = this;

            // For a drag up or left the triangle used to lie at negative offsets, so the wrapper
            // is moved back by the width and/or height. For example, quadrant 1 with a 60-unit
            // side and a border of 2 moves it 62 left and 62 up.
            switch (quadrant)
            {
                case 1:
                    Canvas.SetTop(contentControl, Canvas.GetTop(contentControl) - heigh);
                    Canvas.SetLeft(contentControl, Canvas.GetLeft(contentControl) - width);
                    break;
                case 2:
                    Canvas.SetTop(contentControl, Canvas.GetTop(contentControl) - heigh);
                    break;
                case 3:
                    Canvas.SetLeft(contentControl, Canvas.GetLeft(contentControl) - width);
                    break;
                case 4:
                    break;
            }            
            // Sizes start hidden after finishing, and ShowOrHideSize reveals them.
            IsShowSize = false;
        }
    }
}
