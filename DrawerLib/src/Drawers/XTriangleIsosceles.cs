/*
 * Draws an isosceles triangle on the drawer's page by dragging, and annotates it with its base and
 * leg lengths, its three angles and arc marks at the corners. Create builds a ContentControl at
 * the press point that holds a Canvas with the Polygon, an angle Path, six TextBlocks and three
 * hidden marker Paths. Update then reshapes the triangle from each later point, and Finish
 * rebuilds it with its apex on top and moves the control so the shape stays where it was drawn.
 * UpdateByAdorner resizes that finished layout. CalAngle fills the shared vertex fields that the
 * placement code in CalLength, Update, UpdateByAdorner and Finish reads, so it must run before any
 * label is placed; Confirm then rewrites the leg and apex labels from the base label and base
 * angle text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using DrawerLib.Helpers;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// 等腰三角形的类
    /// </summary>
    public class XTriangleIsosceles : XShape, IShape
    {
        /// <summary>
        /// 等腰三角形的Polygon对象
        /// </summary>
        public Polygon Drawing;
        
        /// <summary>
        /// contentControl对象
        /// </summary>
        public ContentControl contentControl;
        
        /// <summary>
        /// txt1 shows the base length and txt2/txt3 show the two legs; txtAngle1 labels the corner
        /// at bluePoint, txtAngle2 the apex and txtAngle3 the corner at redPoint.
        /// </summary>
        private TextBlock txt1, txt2, txt3, txtAngle1, txtAngle2, txtAngle3;
        /// <summary>
        /// pathSize1 is the base marker, sized to the base width; pathSize2 and pathSize3 are leg
        /// markers, tilted by half the apex angle.
        /// </summary>
        private Path pathSize1, pathSize2, pathSize3;
        /// <summary>
        /// Set by CalAngle from the polygon: greenPoint is Points[0] (the apex), bluePoint is
        /// Points[1] and redPoint is Points[2] (the base ends).
        /// </summary>
        private Point greenPoint, bluePoint, redPoint;
        /// <summary>
        /// Endpoints of the three corner arcs, two per vertex: aArc* at redPoint, bArc* at
        /// greenPoint and cArc* at bluePoint, each taken towards one neighbouring vertex.
        /// </summary>
        private Point aArcP1, aArcP2, bArcP1, bArcP2, cArcP1, cArcP2;
        private Path AnglePath;
        private PathGeometry AngleGeometry;
        private PathFigure AnglepathFigure;
        private LineSegment SizeLine;
        private ArcSegment aArc;
        private Canvas grid;
        /// <summary>
        /// Drag direction from StartPoint: 1 is up-left, 2 up-right, 3 down-left and 4 down-right;
        /// a zero x offset counts as rightward and a zero y offset as downward.
        /// </summary>
        private int quadrant;
        int minWidth = 20;
        bool isTriangleRegular;
        
        // 当前宽高
        double nowWidth, nowHeight;
       
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="drawer"></param>
        public XTriangleIsosceles(Drawer drawer) : base(drawer)
        {
            this.Drawer = drawer;
        }

        /// <summary>
        /// 创建图形
        /// </summary>
        /// <param name="e">鼠标点击时的位置</param>
        public void Create(Point e)
        {
            // Create must run before Update, Finish or UpdateByAdorner, because those methods use
            // the Polygon, text blocks and paths built here.
            this.IsDrawing = true;
            this.StartPoint = e;
            grid = new Canvas();
            Drawing = new Polygon();
            Drawing.Fill = StyleHelper.CurrentStyle.Background;
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            // Three placeholder vertices at the origin, so Update and CalAngle can write and read
            // Points[0..2] by index from the first move on.
            Drawing.Points = new PointCollection();
            Drawing.Points.Add(new Point(0, 0));
            Drawing.Points.Add(new Point(0, 0));
            Drawing.Points.Add(new Point(0, 0));
            Drawing.Tag = this;
            Drawing.Uid = Guid.NewGuid().ToString();

            Style = new DrawerLib.DrawerStyle(StyleHelper.CurrentStyle);
            AnglePath = new Path();
            AnglePath.Stroke = (Brush)StyleHelper.CurrentStyle.Foreground;
            AnglePath.StrokeThickness = 1;
            grid.Children.Add(Drawing);
            grid.Children.Add(AnglePath);
            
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
            txtAngle3.Foreground =  StyleHelper.CurrentStyle.Foreground;
            grid.Children.Add(txtAngle1);
            grid.Children.Add(txtAngle2);
            grid.Children.Add(txtAngle3);

            // The marker geometries come as path-markup strings from the current style, so they
            // are parsed through the Geometry type converter.
            TypeConverter geometryConv = TypeDescriptor.GetConverter(typeof(Geometry));
            pathSize1 = new Path();
            pathSize1.Visibility = Visibility.Hidden;
            pathSize1.Stroke = (Brush)StyleHelper.CurrentStyle.Foreground;
            pathSize1.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize1.Stretch = Stretch.Fill;
            // Stretch.Fill scales this parsed geometry to whatever Width or Height the placement
            // code gives the path later.
            pathSize1.Data = (Geometry)geometryConv.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
            grid.Children.Add(pathSize1);

            pathSize2 = new Path();
            pathSize2.Visibility = Visibility.Hidden;
            pathSize2.Stroke = (Brush)StyleHelper.CurrentStyle.Foreground;
            pathSize2.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize2.Stretch = Stretch.Fill;
            pathSize2.Data = (Geometry)geometryConv.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            grid.Children.Add(pathSize2);

            pathSize3 = new Path();
            pathSize3.Visibility = Visibility.Hidden;
            pathSize3.Stroke = (Brush)StyleHelper.CurrentStyle.Foreground;
            pathSize3.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize3.Stretch = Stretch.Fill;
            pathSize3.Data = (Geometry)geometryConv.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            grid.Children.Add(pathSize3);

            // The polygon uses coordinates relative to this control, which sits at the press
            // point; that is why Update can place vertices at negative coordinates.
            contentControl = new ContentControl();
            contentControl.Content = this.grid;
            contentControl.Uid = this.Id;
            this.OwnedControl = contentControl;
            this.OwnedShape = Drawing;
            contentControl.Tag = this;
            Canvas.SetLeft(contentControl, e.X);//当前图形在Canvas的横坐标 
            Canvas.SetTop(contentControl, e.Y); //当前图形在Canvas的竖坐标 
            Drawing.Stroke = DrawerLib.Helpers.StyleHelper.CurrentStyle.Border;
            // The control is added to the page straight away so that the shape is visible while it
            // is dragged out.
            this.Drawer.Page.Children.Add(contentControl);
            this.Drawer.IsObjectCreating = true;
            this.IsShowSize = false;
        }

        /// <summary>
        /// 更新图形大小
        /// </summary>
        /// <param name="e">鼠标的点</param>
        public void Update(Point e)
        {
            try
            {
                // Moves that arrive after Finish, or before Create, are ignored.
                if (!this.IsDrawing) { return; }
                double xWidth = e.X - this.StartPoint.X, yHeight = e.Y - this.StartPoint.Y;

                // Returning here leaves the vertices as they were when the pointer is back on the
                // start point, so no zero-size triangle is built.
                if (xWidth == 0 && yHeight == 0)
                {
                    return;
                }
                // Example: start (100,100) and pointer (60,40) give xWidth -40 and yHeight -60, so
                // quadrant 1; pointer (140,160) gives quadrant 4.
                if (yHeight < 0)
                {
                    quadrant = 2;
                    if (xWidth < 0)
                    {
                        quadrant = 1;
                    }
                }
                else
                {
                    quadrant = 4;
                    if (xWidth < 0)
                    {
                        quadrant = 3;
                    }
                }

                // Each case places the base on the start row (y = 0) when dragging up, or on the
                // pointer row (y = height) when dragging down, with the apex over the middle of
                // the base.
                double width = Math.Abs(xWidth), height = Math.Abs(yHeight);
                switch (quadrant)
                {
                    case 1:
                        Drawing.Points[0] = new Point(-width / 2, -height);
                        Drawing.Points[1] = new Point(-width, 0);
                        Drawing.Points[2] = new Point(0, 0);
                        break;
                    case 2:
                        Drawing.Points[0] = new Point(width / 2, -height);
                        Drawing.Points[1] = new Point(0, 0);
                        Drawing.Points[2] = new Point(width, 0);
                        break;
                    case 3:
                        Drawing.Points[0] = new Point(-width / 2, 0);
                        Drawing.Points[1] = new Point(-width, height);
                        Drawing.Points[2] = new Point(0, height);
                        break;
                    // Example: width 40 and height 60 give apex (20,0) and base (0,60)-(40,60)
                    // relative to the control.
                    case 4:
                        Drawing.Points[0] = new Point(width / 2, 0);
                        Drawing.Points[1] = new Point(0, height);
                        Drawing.Points[2] = new Point(width, height);
                        break;
                }
                double a = 0, b = 0, c = 0, AngleGreen, AngleBlue;
                // CalAngle computes the sides and rounded angles and rebuilds the arcs; CalLength
                // then places the markers and length labels using those values and the vertex
                // fields CalAngle set.
                CalAngle(out a, out b, out c, out AngleGreen, out AngleBlue);
                CalLength(a, b, c, AngleGreen, AngleBlue);

                // A zero angle marks a flat triangle; for example height 0 with width 40 gives an
                // apex angle of 180 and base angles of 0, so the annotations are turned off.
                if (AngleGreen == 0 || AngleBlue == 0)
                {
                    IsShowSize = false;
                }
                else
                {
                    IsShowSize = true;
                }

                // When IsShowSize is false this block is skipped, so the markers keep whatever
                // visibility they had before.
                if (IsShowSize)
                {
                    if (!string.IsNullOrEmpty(txt1.Text))
                    {
                        // Markers and angle labels appear only once the converted base reaches 3.2
                        // and the converted leg reaches 2.75; the same threshold is used in
                        // UpdateByAdorner and ShowOrHideSize.
                        if (Convert.ToDouble(txt1.Text) >= 3.2 && Convert.ToDouble(txt2.Text) >= 2.75)
                        {
                            AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility =
                                pathSize3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility =
                                txtAngle3.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility =
                                pathSize3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility =
                                txtAngle3.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility =
                            pathSize3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility =
                            txtAngle3.Visibility = Visibility.Hidden;
                    }
                }
                // Runs last because it parses the base text written by CalLength and the base
                // angle text written by CalAngle; a parse failure is swallowed by the catch below.
                Confirm();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 计算边长
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <param name="AngleGreen"></param>
        /// <param name="AngleBlue"></param>
        void CalLength(double a, double b, double c, double AngleGreen, double AngleBlue)
        {
            Point p;
            // Only the base marker and base label change from case to case: each case shifts them
            // left by the base width when the drag went left, and puts them next to the row where
            // the base lies.
            switch (quadrant)
            {
                case 1:
                    // In quadrant 1 the base is at y = 0 and Points[1].Y is 0, so this top works
                    // out to -3, just above the base line.
                    Canvas.SetLeft(pathSize1, -b);
                    Canvas.SetTop(pathSize1, -Drawing.Points[1].Y - 3);
                    pathSize1.Width = b;

                    Canvas.SetTop(pathSize2, Drawing.Points[0].Y);
                    Canvas.SetLeft(pathSize2, -(b / 2+3));
                    pathSize2.Height = a;
                    // The legs lean away from vertical by half the apex angle, so the leg markers
                    // are turned by minus and plus half of AngleGreen.
                    pathSize2.LayoutTransform = new RotateTransform() { Angle = -AngleGreen / 2, CenterX = 0, CenterY = 0 };
                    
                    Canvas.SetTop(pathSize3, Drawing.Points[0].Y);
                    Canvas.SetLeft(pathSize3, -b - 13);
                    pathSize3.Height = c;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = AngleGreen / 2, CenterX = 0, CenterY = 0 };

                    // The base label is placed vertically from a point found between redPoint and
                    // bluePoint using half the leg length, and horizontally at the middle of the
                    // base less 15.
                    p = TriangleHelper.FindTwoPoints(redPoint, bluePoint, (int)Math.Ceiling(a / 2));
                    txt1.Text = MathHelper.ConvertLength(b, "0.0").ToString();
                    Canvas.SetTop(txt1, p.Y);
                    Canvas.SetLeft(txt1, -(Drawing.Points[2].X - Drawing.Points[1].X) / 2 - 15);
                    break;
                case 2:
                    Canvas.SetLeft(pathSize1, 0);
                    Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
                    pathSize1.Width = b;

                    Canvas.SetTop(pathSize2, Drawing.Points[0].Y);
                    Canvas.SetLeft(pathSize2, b / 2+3);
                    pathSize2.Height = a;
                    pathSize2.LayoutTransform = new RotateTransform() { Angle = -AngleGreen / 2, CenterX = 0, CenterY = 0 };

                    Canvas.SetTop(pathSize3, Drawing.Points[0].Y);
                    Canvas.SetLeft(pathSize3, -13);
                    pathSize3.Height = c;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = AngleGreen / 2 , CenterX=0,CenterY=0 };

                    p = TriangleHelper.FindTwoPoints(redPoint, bluePoint, (int)Math.Ceiling(a / 2));
                    txt1.Text = MathHelper.ConvertLength(b, "0.0").ToString();
                    Canvas.SetTop(txt1, p.Y);
                    Canvas.SetLeft(txt1, (Drawing.Points[2].X - Drawing.Points[1].X) / 2 - 15);
                    break;
                case 3:
                    Canvas.SetLeft(pathSize1, -b);
                    Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
                    pathSize1.Width = b;

                    // When dragging down the apex sits at y = 0, so the leg markers start a little
                    // above it and are lengthened by 5 to cover that offset.
                    Canvas.SetTop(pathSize2, -10);
                    Canvas.SetLeft(pathSize2, -(b / 2));
                    pathSize2.Height = a+5;
                    pathSize2.LayoutTransform = new RotateTransform() { Angle = -AngleGreen / 2, CenterX = 0, CenterY = 0 };

                    Canvas.SetTop(pathSize3, -5);
                    Canvas.SetLeft(pathSize3, -b - 13);
                    pathSize3.Height = c;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = AngleGreen / 2, CenterX = 0, CenterY = 0 };

                    p = TriangleHelper.FindTwoPoints(redPoint, bluePoint, (int)Math.Ceiling(a / 2));
                    txt1.Text = MathHelper.ConvertLength(b, "0.0").ToString();
                    Canvas.SetTop(txt1, p.Y);
                    Canvas.SetLeft(txt1, -(Drawing.Points[2].X - Drawing.Points[1].X) / 2 - 15);

                    break;
                case 4:
                    Canvas.SetLeft(pathSize1, 0);
                    Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
                    pathSize1.Width = b;

                    Canvas.SetTop(pathSize2, -10);
                    Canvas.SetLeft(pathSize2, b/2);
                    pathSize2.Height = a+5;
                    pathSize2.LayoutTransform = new RotateTransform() { Angle = -AngleGreen / 2, CenterX = 0, CenterY = 0 };

                    Canvas.SetTop(pathSize3, -10);
                    Canvas.SetLeft(pathSize3, -13);
                    pathSize3.Height = c+5;
                    pathSize3.LayoutTransform = new RotateTransform() { Angle = AngleGreen / 2, CenterX = 0, CenterY = 0 };


                    p = TriangleHelper.FindTwoPoints(redPoint, bluePoint, (int)Math.Ceiling(a / 2));
                    txt1.Text = MathHelper.ConvertLength(b, "0.0").ToString();
                    Canvas.SetTop(txt1, p.Y);
                    Canvas.SetLeft(txt1, (Drawing.Points[2].X - Drawing.Points[1].X) / 2 - 15);
                    break;
            }


            // The leg labels are placed the same way in every quadrant, from points found along
            // each leg using half the leg length.
            p =TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(a / 2));
            txt2.Text = MathHelper.ConvertLength(a, "0.0").ToString();
            Canvas.SetTop(txt2, p.Y - 30);
            Canvas.SetLeft(txt2, p.X - 35);
            // Turning txt2 by minus the base angle and txt3 by plus it tilts each label along its
            // leg; both show length a because the two legs are equal.
            txt2.LayoutTransform = new RotateTransform() { Angle = -AngleBlue, CenterX = 0, CenterY = 0 };

            Point p1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(a / 2));
            txt3.Text = MathHelper.ConvertLength(a, "0.0").ToString();
            Canvas.SetTop(txt3, p1.Y - 28);
            Canvas.SetLeft(txt3, p1.X - 3);
            txt3.LayoutTransform = new RotateTransform() { Angle = AngleBlue, CenterX = 0, CenterY = 0 };

        }

        /// <summary>
        /// 计算夹角
        /// </summary>
        void CalAngle(out double a, out double b, out double c, out double AngleGreen, 
            out double AngleBlue, bool IsUpdateAngle = true)
        {
            // These vertex fields are shared state: the arc points below and all later label
            // placement read them.
            greenPoint= Drawing.Points[0];
            bluePoint = Drawing.Points[1];
            redPoint = Drawing.Points[2];
            // a is the red-to-apex leg, b the base between the two base points, and c the
            // blue-to-apex leg.
            a = Math.Sqrt((Math.Abs(redPoint.X - greenPoint.X)) * (Math.Abs(redPoint.X - greenPoint.X))
                 + (Math.Abs(redPoint.Y - greenPoint.Y)) * (Math.Abs(redPoint.Y - greenPoint.Y)));
            b = Math.Sqrt((Math.Abs(redPoint.X - bluePoint.X)) * (Math.Abs(redPoint.X - bluePoint.X))
                + (Math.Abs(redPoint.Y - bluePoint.Y)) * (Math.Abs(redPoint.Y - bluePoint.Y)));
            c = Math.Sqrt((Math.Abs(greenPoint.X - bluePoint.X)) * (Math.Abs(greenPoint.X - bluePoint.X))
                + (Math.Abs(greenPoint.Y - bluePoint.Y)) * (Math.Abs(greenPoint.Y - bluePoint.Y)));
            double At = (a * a + b * b - c * c) / (2 * a * b);
            // Law of cosines at the apex: the cosine of the apex angle from the two legs a, c and
            // the base b.
            double Ag = (a * a + c * c - b * b) / (2 * a * c);
            double At2 = (b * b + c * c - a * a) / (2 * b * c);
            // The apex angle is rounded to whole degrees, the base angle is rounded up, and the
            // apex is recomputed from it so the three always add up to 180. Example: base 40,
            // height 60 gives legs of about 63.25 and a cosine of 0.8, which is 36.87 rounded to
            // 37; the base is (180-37)/2 = 71.5, rounded up to 72; apex 180-144 = 36.
            AngleGreen = Math.Round((Math.Acos(Ag) * 180 / Math.PI));
            AngleBlue = (180 - AngleGreen) / 2;
            double angle3 = (180 - AngleGreen) / 2;
            // angle3 is the same value as AngleBlue; it is the label for the second base corner.
            angle3 = AngleBlue = Math.Ceiling(AngleBlue);           
            AngleGreen = 180 - angle3 * 2;

            // TriangleHelper.FindTwoPoints is called with each vertex first and one of its
            // neighbours second, with 20, to get the two ends of that vertex's arc.
            aArcP2 = TriangleHelper.FindTwoPoints(redPoint, greenPoint, 20);
            aArcP1 = TriangleHelper.FindTwoPoints(redPoint, bluePoint, 20);
            bArcP1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, 20);
            bArcP2 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, 20);
            cArcP1 = TriangleHelper.FindTwoPoints(bluePoint, redPoint, 20);
            cArcP2 = TriangleHelper.FindTwoPoints(bluePoint, greenPoint, 20);

            // A fresh geometry is built on every call, so the previous arcs are replaced rather
            // than added to.
            AngleGeometry = new PathGeometry();
            AnglepathFigure = new PathFigure();
            SizeLine = new LineSegment();
            SizeLine.IsStroked = false;

            // One figure holds all three arcs; the straight moves between them have IsStroked
            // false, so only the arcs are drawn.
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
            // At a right-angled apex the arc is left undrawn and the square corner mark built
            // below is shown in its place.
            if (AngleGreen == 90)
            {
                aArc.IsStroked = false;
            }
            AnglepathFigure.Segments.Add(aArc);
            AngleGeometry.Figures.Add(AnglepathFigure);
            AnglePath.Data = AngleGeometry;

            //添加90度角标志 
            if (AngleGreen == 90)
            {
                // The two short lines of the square mark start at the apex arc endpoints; each is
                // built by TriangleHelper.FindTwoPointsBySlope with the slope and Atan2 direction
                // of the other leg, so they meet as a square.
                double k = (redPoint.Y - greenPoint.Y) / (redPoint.X - greenPoint.X);
                double angle = Math.Atan2(redPoint.Y - greenPoint.Y, redPoint.X - greenPoint.X);
                Point p = TriangleHelper.FindTwoPointsBySlope(bArcP2, k, angle, 20);
                LineSegment sizeLine = new LineSegment();
                sizeLine.Point = p;
                PathFigure pathFigure = new PathFigure();
                pathFigure.StartPoint = bArcP2;
                pathFigure.Segments.Add(sizeLine);
                AngleGeometry.Figures.Add(pathFigure);


                double k1 = (bluePoint.Y - greenPoint.Y) / (bluePoint.X - greenPoint.X);
                double angle1 = Math.Atan2(bluePoint.Y - greenPoint.Y, bluePoint.X - greenPoint.X);
                Point p1 = TriangleHelper.FindTwoPointsBySlope(bArcP1, k1, angle1, 20);
                LineSegment sizeLine1 = new LineSegment();
                sizeLine1.Point = p1;
                pathFigure = new PathFigure();
                pathFigure.StartPoint = bArcP1;
                pathFigure.Segments.Add(sizeLine1);
                AngleGeometry.Figures.Add(pathFigure);

                AnglePath.Data = AngleGeometry;
            }

            // UpdateByAdorner passes false, which keeps the existing angle texts but still moves
            // the angle labels below.
            if (IsUpdateAngle)
            {
                txtAngle1.Text = AngleBlue.ToString() + "°";
                txtAngle2.Text = AngleGreen.ToString() + "°";
                txtAngle3.Text = angle3.ToString() + "°";
            }

            //改变角度位置
            Point ptemp = new Point() { X = (cArcP2.X + cArcP1.X) / 2, Y = (cArcP2.Y + cArcP1.Y) / 2 };
            // Each angle label sits along the line from its vertex through the middle of that
            // vertex's arc, 22 further out, then nudged by fixed offsets.
            double k2 = (ptemp.Y - bluePoint.Y) / (ptemp.X - bluePoint.X);
            double angle2 = Math.Atan2(ptemp.Y - bluePoint.Y, ptemp.X - bluePoint.X);
            Point p31 = TriangleHelper.FindTwoPointsBySlope(ptemp, k2, angle2, 22);
            Canvas.SetLeft(txtAngle1, p31.X - 5);
            Canvas.SetTop(txtAngle1, p31.Y - 6);

            // Same placement for the apex label, using the midpoint of the apex arc.
            Point parc = new Point() { X = (bArcP2.X + bArcP1.X) / 2, Y = (bArcP2.Y + bArcP1.Y) / 2 };
            double k3 = (parc.Y - greenPoint.Y) / (parc.X - greenPoint.X);
            double parcAngle = Math.Atan2(parc.Y - greenPoint.Y, parc.X - greenPoint.X);
            Point p32 = TriangleHelper.FindTwoPointsBySlope(parc, k3, parcAngle, 22);
            Canvas.SetLeft(txtAngle2, p32.X - 8 - 5);
            Canvas.SetTop(txtAngle2, p32.Y - 6);

            // Same placement for the label of the corner at redPoint, with a larger left nudge.
            Point aarc = new Point() { X = (aArcP2.X + aArcP1.X) / 2, Y = (aArcP2.Y + aArcP1.Y) / 2 };
            double k4 = (aarc.Y - redPoint.Y) / (aarc.X - redPoint.X);
            double angle4 = Math.Atan2(aarc.Y - redPoint.Y, aarc.X - redPoint.X);
            Point p33 = TriangleHelper.FindTwoPointsBySlope(aarc, k4, angle4, 22);
            Canvas.SetLeft(txtAngle3, p33.X - 18 - 5);
            Canvas.SetTop(txtAngle3, p33.Y - 6);

        }

        /// <summary>
        /// 通过调整大小调整图形大小
        /// </summary>
        /// <param name="Height"></param>
        /// <param name="Width"></param>
        public override void UpdateByAdorner(double Height, double Width)
        {
            try
            {
                // nowWidth and nowHeight hold the size from Finish or the last resize, so these
                // are old minus new. Example: 100 to 120 wide gives xWidth -20.
                double xWidth = nowWidth - Width;
                double yHeight = nowHeight - Height;

                // This keeps the layout that Finish sets up, with the apex on top and the base at
                // the bottom: the apex moves by half the width change so it stays centred, the
                // right base point moves by the full change in both axes and the left base point
                // only vertically. With xWidth -20 the apex x grows by 10 and the right point x by
                // 20.
                Drawing.Points[0] = new Point(Drawing.Points[0].X - xWidth / 2, Drawing.Points[0].Y);
                Drawing.Points[2] = new Point(Drawing.Points[2].X - xWidth, Drawing.Points[2].Y - yHeight);
                Drawing.Points[1] = new Point(Drawing.Points[1].X, Drawing.Points[1].Y - yHeight);
                // The Canvas, the control and the stored size are updated together so the next
                // resize takes its delta from this size.
                grid.Width = contentControl.Width = nowWidth = Width;
                grid.Height = contentControl.Height = nowHeight = Height;
                txt1.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
                txt3.Text = MathHelper.ConvertLength(Drawing.Width, "0.0").ToString();
                txt2.Text = MathHelper.ConvertLength(Drawing.Height, "0.0").ToString();
                double a = 0, b = 0, c = 0, AngleGreen, AngleBlue;
                // false keeps the angle labels' text; only the geometry, the arcs and the label
                // positions are refreshed.
                CalAngle(out a, out b, out c, out AngleGreen, out AngleBlue, false);
                // These placements are the down-right case from CalLength, because Finish always
                // leaves the triangle in that layout.
                Canvas.SetLeft(pathSize1, 0);
                Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
                pathSize1.Width = b;

                Canvas.SetTop(pathSize2, -10);
                Canvas.SetLeft(pathSize2, b / 2);
                pathSize2.Height = a+5;
                pathSize2.LayoutTransform = new RotateTransform() { Angle = -AngleGreen / 2, CenterX = 0, CenterY = 0 };

                Canvas.SetTop(pathSize3, -10);
                Canvas.SetLeft(pathSize3, -13);
                pathSize3.Height = c+5;
                pathSize3.LayoutTransform = new RotateTransform() { Angle = AngleGreen / 2 , CenterX=0,CenterY=0};

                Point p;
                p = TriangleHelper.FindTwoPoints(redPoint, bluePoint, (int)Math.Ceiling(a / 2));
                txt1.Text = MathHelper.ConvertLength(b, "0.0").ToString();
                Canvas.SetTop(txt1, p.Y);
                Canvas.SetLeft(txt1, (Drawing.Points[2].X - Drawing.Points[1].X) / 2 - 15);


                p = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(a / 2));
                txt2.Text = MathHelper.ConvertLength(a, "0.0").ToString();
                Canvas.SetTop(txt2, p.Y - 30);
                Canvas.SetLeft(txt2, p.X - 35);
                txt2.LayoutTransform = new RotateTransform() { Angle = -AngleBlue, CenterX = 0, CenterY = 0 };

                Point p1 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(a / 2));
                txt3.Text = MathHelper.ConvertLength(a, "0.0").ToString();
                Canvas.SetTop(txt3, p1.Y - 28);
                Canvas.SetLeft(txt3, p1.X - 3);
                txt3.LayoutTransform = new RotateTransform() { Angle = AngleBlue, CenterX = 0, CenterY = 0 };

                // As in Update, the annotations stay as they were when IsShowSize is false.
                if (IsShowSize)
                {
                    if (!string.IsNullOrEmpty(txt1.Text))
                    {
                        if (Convert.ToDouble(txt1.Text) >= 3.2 && Convert.ToDouble(txt2.Text) >= 2.75)
                        {
                            AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility =
                                pathSize3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility =
                                txtAngle3.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility =
                                pathSize3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility =
                                txtAngle3.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility =
                            pathSize3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility =
                            txtAngle3.Visibility = Visibility.Hidden;
                    }
                }
                // Confirm makes the leg and apex labels agree with the base text and the base
                // angle text.
                Confirm();
            }
            catch (Exception) { }

        }

        /// <summary>
        /// 改正参数
        /// </summary>
        void Confirm()
        {
            // Confirm reads the displayed, converted base length and the base angle text instead
            // of pixel sizes, so the labels agree with each other.
            double bottom = double.Parse(this.txt1.Text);
            double angle = double.Parse(this.txtAngle3.Text.TrimEnd('°'));
            // Half the base divided by the cosine of the base angle gives the leg. Example: base
            // 4.0 and base angle 72 give 2 / 0.309, about 6.47, shown as "6.5".
            double edge = bottom / 2 / Math.Cos(angle * Math.PI / 180);
            this.txt2.Text = this.txt3.Text = edge.ToString("0.0");
            // The apex label is rebuilt from the base angle: 72 gives 36°.
            this.txtAngle2.Text = (180 - angle * 2).ToString() + "°";
        }

        
        /// <summary>
        /// 显示或隐藏文字信息
        /// </summary>
        public override void ShowOrHideSize()
        {
            if (this.IsShowSize)
            {
                // A "0°" apex or base angle marks a flat triangle, and its annotations stay as
                // they are.
                if (txtAngle2.Text == "0°" || txtAngle3.Text == "0°")
                {
                    return;
                }
                // The length labels are shown first; the markers and angle labels are then checked
                // against the same size threshold as in Update.
                this.AnglePath.Visibility = this.txt1.Visibility = this.txt2.Visibility =
                    this.txt3.Visibility = this.txtAngle1.Visibility = this.txtAngle2.Visibility =
                    this.txtAngle3.Visibility = Visibility.Visible;

                AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Visible;

                if (!string.IsNullOrEmpty(txt1.Text))
                {
                    if (Convert.ToDouble(txt1.Text) >= 3.2 && Convert.ToDouble(txt2.Text) >= 2.75)
                    {
                        AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility =
                            pathSize3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility =
                            txtAngle3.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility =
                            pathSize3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility =
                            txtAngle3.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility =
                        pathSize3.Visibility = txtAngle1.Visibility = txtAngle2.Visibility =
                        txtAngle3.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // Hiding clears the length labels, angle labels, arcs and all three markers.
                this.AnglePath.Visibility = this.txt1.Visibility
                    = this.txt2.Visibility = this.txt3.Visibility = this.txtAngle1.Visibility = this.txtAngle2.Visibility = this.txtAngle3.Visibility = Visibility.Hidden;

                AnglePath.Visibility = pathSize1.Visibility = pathSize2.Visibility = pathSize3.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 按给定的点画出等腰三角形
        /// </summary>
        /// <param name="e"></param>
        public void DrawMinor(Point e)
        {
            // Rebuilds the vertices with the apex on top, sized from the gap between StartPoint
            // and e, whatever the drag direction.
            double xWidth = e.X - StartPoint.X, yHeight = e.Y - StartPoint.Y;
            double width = Math.Abs(xWidth), height = Math.Abs(yHeight);
            Drawing.Points[0] = new Point(width / 2, 0);
            Drawing.Points[1] = new Point(0, height);
            Drawing.Points[2] = new Point(width, height);
        }

        /// <summary>
        /// 重写父类的完成方法
        /// </summary>
        public override void Finish()
        {
            double width, height;
            // Width is the span between the two base points and height the distance from the apex
            // row to the base row.
            width = Math.Abs(Drawing.Points[1].X - Drawing.Points[2].X);
            height = Math.Abs(Drawing.Points[0].Y - Drawing.Points[1].Y);

            // A triangle under 2 units in either direction, or one whose base angle or apex angle
            // reads under 10 degrees, is replaced by a default one.
            if (width < 2 || height < 2|| int.Parse(this.txtAngle1.Text.TrimEnd('°'))<10 || int.Parse(this.txtAngle2.Text.TrimEnd('°')) < 10)
          {
                Point p = new Point();
                // A point 100 right and 150 below the start gives a 100 by 150 triangle, and the
                // leg labels get a fixed text and tilt.
                p.X = StartPoint.X + 100;
                p.Y = StartPoint.Y + 150;
                DrawMinor(p);
                width = Math.Abs(Drawing.Points[1].X - Drawing.Points[2].X);
                height = Math.Abs(Drawing.Points[0].Y - Drawing.Points[1].Y);
                this.txt2.Text = "4.2";
                this.txt3.Text = "4.2";
                this.txt2.LayoutTransform = new RotateTransform() { Angle = -70, CenterX = 0, CenterY = 0 };
                this.txt3.LayoutTransform = new RotateTransform() { Angle = 70, CenterX = 0, CenterY = 0 };
            }
            try
            {
                // Finish in the base class runs before the vertices are rebuilt and laid out.
                base.Finish();

                // The finished triangle always gets the apex-on-top layout with its bounding box
                // starting at the origin, which UpdateByAdorner and the placement below rely on.
                Drawing.Points[0] = new Point(width/2, 0);
                Drawing.Points[1] = new Point(0, height);
                Drawing.Points[2] = new Point(width, height);
                double a, b, c, AngleGreen, AngleBlue;
                CalAngle(out a, out b, out c, out AngleGreen, out AngleBlue);
                // A NaN angle marks a triangle whose angles could not be worked out; the angles
                // are set to zero and the whole control is collapsed.
                if (double.IsNaN(AngleGreen) || double.IsNaN(AngleBlue))
                {
                    AngleGreen = AngleBlue = 0;
                    this.contentControl.Visibility = Visibility.Collapsed;
                }


                // The markers and labels are placed as in the down-right case of CalLength, to
                // match the rebuilt layout.
                Canvas.SetLeft(pathSize1, 0);
                Canvas.SetTop(pathSize1, Drawing.Points[1].Y + 3);
                pathSize1.Width = b;

                Canvas.SetTop(pathSize2, -10);
                Canvas.SetLeft(pathSize2, b / 2);
                pathSize2.Height = a+5;
                pathSize2.LayoutTransform = new RotateTransform() { Angle = -AngleGreen / 2, CenterX = 0, CenterY = 0 };

                Canvas.SetTop(pathSize3, -10);
                Canvas.SetLeft(pathSize3, -13);
                pathSize3.Height = c+5;
                pathSize3.LayoutTransform = new RotateTransform() { Angle = AngleGreen / 2 , CenterX=0,CenterY=0};

                Point p;
                p = TriangleHelper.FindTwoPoints(redPoint, bluePoint, (int)Math.Ceiling(a / 2));
                txt1.Text = MathHelper.ConvertLength(b, "0.0").ToString();
                Canvas.SetTop(txt1, p.Y);
                Canvas.SetLeft(txt1, (Drawing.Points[2].X - Drawing.Points[1].X) / 2 - 15);

                Point p1 = TriangleHelper.FindTwoPoints(greenPoint, bluePoint, (int)Math.Ceiling(a / 2));
                Canvas.SetTop(txt2, p1.Y - 30);
                Canvas.SetLeft(txt2, p1.X - 35);

                Point p2 = TriangleHelper.FindTwoPoints(greenPoint, redPoint, (int)Math.Ceiling(a / 2));
                Canvas.SetTop(txt3, p2.Y - 28);
                Canvas.SetLeft(txt3, p2.X - 3);
                // Points[1].X is 0 here, so the control's width is the base width and its height
                // is the base row, that is, the triangle's height.
                contentControl.Width = nowWidth = Drawing.Points[2].X - (-Drawing.Points[1].X);
                contentControl.Height = nowHeight = Drawing.Points[2].Y;
                this.OwnedShape = Drawing;
                contentControl.Tag = this;
                // The control is moved so the rebuilt triangle stays where it was drawn. Example:
                // start (100,100) dragged to (60,40) is quadrant 1 with width 40 and height 60;
                // the control moves to (60,40), putting the apex at (80,40) and the base at y 100,
                // as during the drag.
                switch (quadrant)
                {
                    case 1:
                        // When dragging up the triangle was drawn above the start row, so the
                        // control moves up by the height, and left by the width if the drag also
                        // went left.
                        Canvas.SetTop(contentControl, Canvas.GetTop(contentControl) - height);
                        Canvas.SetLeft(contentControl, Canvas.GetLeft(contentControl) - width);
                        break;
                    case 2:
                        Canvas.SetTop(contentControl, Canvas.GetTop(contentControl) - height);
                        break;
                    case 3:
                        Canvas.SetLeft(contentControl, Canvas.GetLeft(contentControl) - width);
                        break;
                    case 4:

                        break;
                }
                // The annotations start out hidden on the finished shape.
                this.IsShowSize = false;
            }
            catch (Exception) { }
        }

    }
}
