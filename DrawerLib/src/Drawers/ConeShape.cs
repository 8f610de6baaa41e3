/*
 * Builds a cone on a WPF canvas in stages and then wraps the finished cone in one movable control.
 * Create places a start dot and an ellipse, Update sizes that ellipse from the pointer's
 * horizontal offset, CreateLine adds guide lines once, and UpdateLine uses the pointer's vertical
 * offset to set the cone height and whether the apex points up or down. Finish removes the
 * temporary guides. It then turns the ellipse radii and guide line coordinates into a solid
 * outline plus a dashed rim, and stacks them with the size markers in a Grid inside a
 * ContentControl on the page. The ellipse geometry, guide lines, markers and labels are shared
 * fields, so Create must run first and CreateLine before UpdateLine. DrawMinor instead sizes a
 * fixed base and finishes on a one-shot timer, and UpdateByAdorner later rescales the markers when
 * the control is resized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using DrawerLib.Helpers;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// Holds both the temporary construction visuals and the finished control; which fields are
    /// non-null depends on how far the drawing has gone through Create, CreateLine and Finish.
    /// </summary>
    public class ConeShape : XShape, IShape, ICubeShape
    {
        /// <summary>
        /// Solid outline shown to the user: it holds the base ellipse while sizing, and Finish
        /// replaces its data with the cone geometry.
        /// </summary>
        public Path Drawing;
        /// <summary>
        /// Dashed outline built in Finish; it strokes only the half of the rim that the solid
        /// outline leaves out.
        /// </summary>
        public Path DottedLine;
        /// <summary>
        /// Figure of the solid cone outline; Finish may append extra arc segments to it after the
        /// intersection test.
        /// </summary>
        public PathFigure pathFigures;
        public PathFigure DottedPathFigures;
        /// <summary>
        /// Small dot marking the click point; it only exists during construction and Finish removes
        /// it.
        /// </summary>
        public Ellipse StartPointEllipse;
        /// <summary>
        /// Base of the cone; every later stage reads its radii, so it must be sized by Update
        /// before CreateLine and Finish.
        /// </summary>
        public EllipseGeometry ellipseGeometry;
        public PathGeometry pathGeometry;
        public PathGeometry DottedPathGeometry;
        /// <summary>
        /// Vertical guide whose Y2 (apex below) or Y1 (apex above, negative) holds the signed cone
        /// height that Finish and the markers read.
        /// </summary>
        public Line CenterLine;
        /// <summary>
        /// The four slant guides come in two pairs: the up pair is visible when the apex is above
        /// the start point and the down pair when it is below. Finish tells the direction from
        /// their Visibility, so UpdateLine must keep exactly one pair visible.
        /// </summary>
        public Line RightPointUpLine;
        public Line LeftPointUpLine;
        public Line LeftPointDownLine;
        public Line RightPointDownLine;
        public ContentControl contentControl;
        public bool IsFinishRoound;
        /// <summary>
        /// Makes CreateLine run only once per shape.
        /// </summary>
        private bool IsCreatedLine;
        /// <summary>
        /// Previous pointer position seen by Update, compared with the current one on each move.
        /// </summary>
        internal Point? LastPoint;
        /// <summary>
        /// Width marker under or over the base; pathSize2 below is the height marker beside the
        /// cone. Both are paired with the txt1 and txt2 labels.
        /// </summary>
        public Path pathSize1;
        public Path pathSize2;

        /// <summary>
        /// WPF scales dash array entries by the stroke thickness, so dashes are 1.5 and gaps 2
        /// thicknesses long.
        /// </summary>
        private DoubleCollection DottedSize = new DoubleCollection { 1.5, 2 };
        private TextBlock txt1;
        private TextBlock txt2;
        public Viewbox DottedPathViewbox { get; set; }
        /// <summary>
        /// Win32 call that moves the system pointer to the given integer coordinates.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool SetCursorPos(int X, int Y);
        /// <summary>
        /// Set by Finish to 1 when the apex is above the base and 2 when below; it selects the
        /// marker layout inside the finished control.
        /// </summary>
        private int direction;
        public Stopwatch stopWatch;

        /// <summary>
        /// Every page change in this class goes through Drawer.Page, so the drawer must already
        /// have its page.
        /// </summary>
        public ConeShape(Helpers.Drawer drawer) : base(drawer)
        {
            Drawer = drawer;
        }

        /// <summary>
        /// Starts a new cone at point e, which becomes StartPoint and the centre of the base. It
        /// adds the dot, an empty ellipse, two hidden markers and two labels to the page, and sets
        /// IsDrawing so that Update responds.
        /// </summary>
        public void Create(Point e)
        {
            IsDrawing = true;
            StartPoint = e;
            // A 10-unit dot placed at e minus 5 on each axis, so it is centred on the click.
            StartPointEllipse = new Ellipse();
            StartPointEllipse.Fill = new SolidColorBrush(Colors.Black);
            StartPointEllipse.Width = 10;
            StartPointEllipse.Height = 10;
            StartPointEllipse.Stroke = new SolidColorBrush(Colors.Black);
            StartPointEllipse.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;

            // The ellipse starts with zero radii and stays faint at opacity 0.2 until Update gives
            // it a size.
            Drawing = new Path();
            ellipseGeometry = new EllipseGeometry();

            Drawing.Data = ellipseGeometry;
            Drawing.Fill = StyleHelper.CurrentStyle.Background;
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Drawing.Opacity = 0.2;
            Drawing.Stretch = System.Windows.Media.Stretch.Fill;
            Drawing.Tag = this;
            Drawing.Uid = Guid.NewGuid().ToString();
            // Drawing is tagged with this shape and given a fresh Uid, so handlers that receive
            // the path can find its owner.
            OwnedShape = Drawing;

            Style = new DrawerStyle(StyleHelper.CurrentStyle);

            Drawing.PreviewMouseLeftButtonDown += OnSelect;
            Drawing.StylusDown += OnErase;
            System.Windows.Controls.Canvas.SetLeft(Drawing, e.X);
            System.Windows.Controls.Canvas.SetTop(Drawing, e.Y);

            System.Windows.Controls.Canvas.SetLeft(StartPointEllipse, e.X - 5);
            System.Windows.Controls.Canvas.SetTop(StartPointEllipse, e.Y - 5);

            Drawer.Page.Children.Add(Drawing);
            Drawer.Page.Children.Add(StartPointEllipse);
            Drawer.IsObjectCreating = true;

            // The style holds marker shapes as path markup strings; the Geometry type converter
            // parses them into geometry.
            var tc = TypeDescriptor.GetConverter(typeof(Geometry));
            pathSize1 = new System.Windows.Shapes.Path();
            // Kept collapsed until Update or UpdateLine places it and makes it visible.
            pathSize1.Visibility = Visibility.Collapsed;
            pathSize1.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize1.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize1.Stretch = System.Windows.Media.Stretch.Fill;
            pathSize1.Data = (Geometry)tc.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
            Drawer.Page.Children.Add(pathSize1);

            pathSize2 = new System.Windows.Shapes.Path();
            pathSize2.Visibility = Visibility.Collapsed;
            pathSize2.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize2.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize2.Stretch = System.Windows.Media.Stretch.Fill;
            pathSize2.Data = (Geometry)tc.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            Drawer.Page.Children.Add(pathSize2);

            txt1 = new TextBlock();
            txt1.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt1.Foreground = StyleHelper.CurrentStyle.Foreground;
            Drawer.Page.Children.Add(txt1);
            txt2 = new TextBlock();
            txt2.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt2.Foreground = StyleHelper.CurrentStyle.Foreground;
            Drawer.Page.Children.Add(txt2);
            stopWatch = new Stopwatch();
            stopWatch.Start();
        }
        /// <summary>
        /// Adds the centre guide and four slant guides, each anchored on the canvas at the start
        /// point or at a rim end. UpdateLine later sets only their coordinates relative to these
        /// anchors. It returns early if already run or if Create has not yet made the ellipse.
        /// </summary>
        public void CreateLine()
        {
            if (IsCreatedLine || ellipseGeometry == null)
            {
                return;
            }
            CenterLine = new Line();
            CenterLine.Fill = new SolidColorBrush(Colors.Black);
            CenterLine.Stroke = new SolidColorBrush(Colors.Black);
            CenterLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            System.Windows.Controls.Canvas.SetLeft(CenterLine, StartPoint.X);
            System.Windows.Controls.Canvas.SetTop(CenterLine, StartPoint.Y);
            Drawer.Page.Children.Add(CenterLine);

            RightPointUpLine = new Line();
            RightPointUpLine.Fill = new SolidColorBrush(Colors.Black);
            RightPointUpLine.Stroke = new SolidColorBrush(Colors.Black);
            RightPointUpLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            // Anchored at the right rim end, using RadiusX as it is at this call; UpdateLine draws
            // this line back toward the centre from here.
            System.Windows.Controls.Canvas.SetLeft(RightPointUpLine, StartPoint.X + ellipseGeometry.RadiusX);
            System.Windows.Controls.Canvas.SetTop(RightPointUpLine, StartPoint.Y);
            Drawer.Page.Children.Add(RightPointUpLine);

            LeftPointDownLine = new Line();
            LeftPointDownLine.Fill = new SolidColorBrush(Colors.Black);
            LeftPointDownLine.Stroke = new SolidColorBrush(Colors.Black);
            LeftPointDownLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            System.Windows.Controls.Canvas.SetLeft(LeftPointDownLine, StartPoint.X);
            System.Windows.Controls.Canvas.SetTop(LeftPointDownLine, StartPoint.Y);
            Drawer.Page.Children.Add(LeftPointDownLine);

            RightPointDownLine = new Line();
            RightPointDownLine.Fill = new SolidColorBrush(Colors.Black);
            RightPointDownLine.Stroke = new SolidColorBrush(Colors.Black);
            RightPointDownLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            System.Windows.Controls.Canvas.SetLeft(RightPointDownLine, StartPoint.X);
            System.Windows.Controls.Canvas.SetTop(RightPointDownLine, StartPoint.Y);
            Drawer.Page.Children.Add(RightPointDownLine);

            LeftPointUpLine = new Line();
            LeftPointUpLine.Fill = new SolidColorBrush(Colors.Black);
            LeftPointUpLine.Stroke = new SolidColorBrush(Colors.Black);
            LeftPointUpLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            // Anchored at the left rim end, mirroring RightPointUpLine.
            System.Windows.Controls.Canvas.SetLeft(LeftPointUpLine, StartPoint.X - ellipseGeometry.RadiusX);
            System.Windows.Controls.Canvas.SetTop(LeftPointUpLine, StartPoint.Y);
            Drawer.Page.Children.Add(LeftPointUpLine);

            IsCreatedLine = true;
        }
        /// <summary>
        /// One-shot timer used by DrawMinor to finish the shape after a short delay.
        /// </summary>
        DispatcherTimer readDataTimer = new DispatcherTimer();
        /// <summary>
        /// Timer tick for DrawMinor: it ends drawing, builds the final control through Finish,
        /// clears the drawer's creation state and current cone, switches the tool back to
        /// selection, and stops the timer so it fires once.
        /// </summary>
        public void timeCycle(Object sender, EventArgs e)
        {
            IsFinishRoound = true;
            IsDrawing = false;
            Finish();
            Drawer.Selector.IsDrawing = false;
            Drawer.IsObjectCreating = false;
            Drawer.coneShape = null;
            Drawer.DrawTool = Tool.Selection;
            readDataTimer.Stop();
        }
        /// <summary>
        /// Produces a default cone without a drag. The pointer and Update both go to 150 units
        /// right of and above the start point, so the base gets RadiusX 150 and RadiusY 37.5.
        /// Finish then runs on the first tick, 100 ms later.
        /// </summary>
        public void DrawMinor()
        {
            // Moves the real pointer to the same spot passed to Update, so later pointer events
            // start from the drawn size.
            SetCursorPos((int)StartPoint.X + 150, (int)StartPoint.Y - 150);
            Update(new Point()
            {
                X = StartPoint.X + 150,
                Y = StartPoint.Y - 150
            });
            readDataTimer.Tick += timeCycle;
            readDataTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            readDataTimer.Start();
        }

        private void SetPosition(int a, int b)
        {
            SetCursorPos(a, b);
        }

        /// <summary>
        /// Sets the cone height and apex side from pointer e. Below the start point the down pair
        /// of guides forms the apex; above it the up pair does. The height marker and its label
        /// follow the chosen side. It does nothing until CreateLine has run.
        /// </summary>
        public void UpdateLine(Point e)
        {
            try
            {
                if (CenterLine == null)
                {
                    return;
                }
                // The width marker always spans the full base diameter.
                pathSize1.Width = (ellipseGeometry.RadiusX * 2);
                if (e.Y >= StartPoint.Y)
                {
                    //检测第一象限：Y相较于Start的Y正差值与椭圆一个轴长度的相对大小
                    if (e.Y - StartPoint.Y <= (ellipseGeometry.RadiusX * 2) * 1.1)
                    {
                        // A pointer too close below the start snaps the height to 2.2 times
                        // RadiusX; for example RadiusX 80 gives a minimum height of 176, so a
                        // pointer 100 below still yields 176, while one 300 below yields 300.
                        CenterLine.Y2 = (ellipseGeometry.RadiusX * 2) * 1.1;
                        CenterLine.Y1 = 0;
                        // Left down guide runs from the left rim end (-R, 0) to the apex (0, h)
                        // relative to the start point; the right one runs from the apex to (R, 0).
                        LeftPointDownLine.Y2 = CenterLine.Y2;
                        LeftPointDownLine.Y1 = 0;
                        LeftPointDownLine.X1 = -ellipseGeometry.RadiusX;
                        LeftPointDownLine.X2 = 0;
                        RightPointDownLine.X2 = ellipseGeometry.RadiusX;
                        RightPointDownLine.X1 = 0;
                        RightPointDownLine.Y1 = CenterLine.Y2;
                        RightPointDownLine.Y2 = 0;
                    }
                    else
                    {

                        CenterLine.Y2 = e.Y - StartPoint.Y;
                        CenterLine.Y1 = 0;
                        LeftPointDownLine.Y2 = e.Y - StartPoint.Y;
                        LeftPointDownLine.Y1 = 0;
                        LeftPointDownLine.X1 = -ellipseGeometry.RadiusX;
                        LeftPointDownLine.X2 = 0;
                        RightPointDownLine.X2 = ellipseGeometry.RadiusX;
                        RightPointDownLine.X1 = 0;
                        RightPointDownLine.Y1 = e.Y - StartPoint.Y;
                        RightPointDownLine.Y2 = 0;
                    }

                    // The unused up pair is flattened and hidden, so Finish reads the direction
                    // from Visibility.
                    RightPointUpLine.Y1 = 0;
                    RightPointUpLine.Y2 = 0;
                    LeftPointUpLine.Y1 = 0;
                    LeftPointUpLine.Y2 = 0;

                    LeftPointDownLine.Visibility = Visibility.Visible;
                    RightPointDownLine.Visibility = Visibility.Visible;
                    RightPointUpLine.Visibility = Visibility.Collapsed;
                    LeftPointUpLine.Visibility = Visibility.Collapsed;


                    // With the apex below, the width marker and its label sit just above the base
                    // ellipse.
                    System.Windows.Controls.Canvas.SetLeft(pathSize1, StartPoint.X - ellipseGeometry.RadiusX);
                    System.Windows.Controls.Canvas.SetTop(pathSize1, StartPoint.Y - ellipseGeometry.RadiusY - 7);

                    System.Windows.Controls.Canvas.SetLeft(txt1, StartPoint.X - 13);
                    System.Windows.Controls.Canvas.SetTop(txt1, StartPoint.Y - ellipseGeometry.RadiusY - 17);
                    pathSize2.Visibility = Visibility.Visible;
                    // The height marker length is the distance from the rim line to the apex,
                    // taken from CenterLine.
                    pathSize2.Height = Math.Abs(CenterLine.Y2);//获取的长度
                    System.Windows.Controls.Canvas.SetLeft(pathSize2, StartPoint.X + ellipseGeometry.RadiusX + 3);
                    System.Windows.Controls.Canvas.SetTop(pathSize2, StartPoint.Y);
                    txt2.Text = MathHelper.ConvertLength(pathSize2.Height, "0.0").ToString();
                    // Turns the height label a quarter turn so it reads along the vertical marker.
                    txt2.LayoutTransform = new RotateTransform() { Angle = 90, CenterX = 0, CenterY = 0 };
                    System.Windows.Controls.Canvas.SetLeft(txt2, StartPoint.X + ellipseGeometry.RadiusX);
                    System.Windows.Controls.Canvas.SetTop(txt2, StartPoint.Y + pathSize2.Height / 2 - 15);
                }
                else if (e.Y < StartPoint.Y)
                {
                    //检测第四象限：Y相较于Start的Y负差值与椭圆一个轴长度的相对大小
                    if (e.Y - StartPoint.Y > -ellipseGeometry.RadiusX * 2)
                    {
                        // A pointer less than one diameter above the start snaps the height to 2.2
                        // times RadiusX; with RadiusX 80 a pointer 100 above gives 176, and one
                        // 200 above gives 200.
                        CenterLine.Y1 = -ellipseGeometry.RadiusX * 2 * 1.1;
                        CenterLine.Y2 = 0;
                        // Right up guide, anchored at the right rim end, runs from the apex at
                        // (-R, -h) back to the rim with a 3-unit offset.
                        RightPointUpLine.Y1 = CenterLine.Y1;
                        RightPointUpLine.Y2 = 0;
                        RightPointUpLine.X1 = -ellipseGeometry.RadiusX;
                        RightPointUpLine.X2 = 3;
                        // Left up guide, anchored at the left rim end, runs from the rim (0, 0) to
                        // the apex at (R, -h).
                        LeftPointUpLine.Y1 = 0;
                        LeftPointUpLine.Y2 = CenterLine.Y1;

                        LeftPointUpLine.X1 = 0;
                        LeftPointUpLine.X2 = ellipseGeometry.RadiusX;
                    }
                    else
                    {
                        CenterLine.Y1 = e.Y - StartPoint.Y;
                        CenterLine.Y2 = 0;
                        RightPointUpLine.Y1 = e.Y - StartPoint.Y;
                        RightPointUpLine.Y2 = 0;
                        RightPointUpLine.X1 = -ellipseGeometry.RadiusX;
                        RightPointUpLine.X2 = 3;
                        LeftPointUpLine.Y1 = 0;
                        LeftPointUpLine.Y2 = e.Y - StartPoint.Y;

                        LeftPointUpLine.X1 = 0;
                        LeftPointUpLine.X2 = ellipseGeometry.RadiusX;
                    }

                    // The down pair is flattened and hidden, the mirror of the downward case.
                    LeftPointDownLine.Y2 = 0;
                    LeftPointDownLine.Y1 = 0;
                    RightPointDownLine.Y2 = 0;
                    RightPointDownLine.Y1 = 0;

                    LeftPointDownLine.Visibility = Visibility.Collapsed;
                    RightPointDownLine.Visibility = Visibility.Collapsed;
                    RightPointUpLine.Visibility = Visibility.Visible;
                    LeftPointUpLine.Visibility = Visibility.Visible;


                    System.Windows.Controls.Canvas.SetLeft(pathSize1, StartPoint.X - ellipseGeometry.RadiusX);
                    // With the apex above, the width marker sits just under the base ellipse, and
                    // its label 8 units lower.
                    System.Windows.Controls.Canvas.SetTop(pathSize1, StartPoint.Y + ellipseGeometry.RadiusY);

                    System.Windows.Controls.Canvas.SetLeft(txt1, StartPoint.X - 13);
                    System.Windows.Controls.Canvas.SetTop(txt1, StartPoint.Y + ellipseGeometry.RadiusY + 8);
                    pathSize2.Visibility = Visibility.Visible;
                    pathSize2.Height = Math.Abs(CenterLine.Y1);
                    System.Windows.Controls.Canvas.SetLeft(pathSize2, StartPoint.X + ellipseGeometry.RadiusX + 3);
                    // Its top is moved up by its own height, so the marker spans from the apex
                    // level down to the rim line.
                    System.Windows.Controls.Canvas.SetTop(pathSize2, StartPoint.Y - pathSize2.Height);
                    txt2.Text = MathHelper.ConvertLength(pathSize2.Height, "0.0").ToString();
                    System.Windows.Controls.Canvas.SetLeft(txt2, StartPoint.X + ellipseGeometry.RadiusX);
                    System.Windows.Controls.Canvas.SetTop(txt2, StartPoint.Y - pathSize2.Height / 2 - 15);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Turns the construction state into the final shape. It removes the guides, builds the
        /// solid outline and dashed rim from the ellipse radii and the guide lines, optionally adds
        /// arcs at their crossings, and places both with the markers in one ContentControl at the
        /// ellipse's canvas position.
        /// </summary>
        public void Finish()
        {
            // The temporary dot and guides are discarded, and the markers and labels leave the
            // page as well. A WPF element can have only one parent, and those four are added to
            // the inner canvas below.
            Drawer.Page.Children.Remove(StartPointEllipse);
            Drawer.Page.Children.Remove(CenterLine);
            Drawer.Page.Children.Remove(RightPointUpLine);
            Drawer.Page.Children.Remove(LeftPointUpLine);
            Drawer.Page.Children.Remove(LeftPointDownLine);
            Drawer.Page.Children.Remove(RightPointDownLine);
            Drawer.Page.Children.Remove(pathSize1);
            Drawer.Page.Children.Remove(pathSize2);
            Drawer.Page.Children.Remove(txt1);
            Drawer.Page.Children.Remove(txt2);

            // Without guide lines there is no height, so the ellipse is removed as well and no
            // cone is built.
            if (CenterLine == null || RightPointUpLine == null || LeftPointUpLine == null || LeftPointDownLine == null || RightPointDownLine == null)
            {
                Drawer.Page.Children.Remove(Drawing);
                return;
            }
            contentControl = new ContentControl();
            pathGeometry = new PathGeometry();
            pathFigures = new PathFigure();

            DottedPathGeometry = new PathGeometry();

            // Dashed path drawn in the foreground colour; its figure repeats the outline's extent
            // with unstroked segments, so both paths stretch to the same bounds in the Grid.
            DottedLine = new Path
            {
                Fill = StyleHelper.CurrentStyle.Background,
                Stroke = StyleHelper.CurrentStyle.Foreground,
                StrokeThickness = StyleHelper.CurrentStyle.BorderSize,
                Stretch = System.Windows.Media.Stretch.Fill,
                Tag = this,
                Uid = Guid.NewGuid().ToString(),
                StrokeDashArray = DottedSize
            };
            // Closing arc shared by both directions; each branch sets its end and size, and it is
            // appended to the dashed figure so that only this half of the rim shows dashed.
            var arc = new ArcSegment()
            {
                IsSmoothJoin = true,
            };
            DottedPathFigures = new PathFigure();
            // A hidden down pair means UpdateLine last took the apex-above branch; this is
            // direction 1.
            if ((LeftPointDownLine?.Visibility == Visibility.Collapsed || RightPointDownLine?.Visibility == Visibility.Collapsed))
            {
                direction = 1;
                // Apex-above outline starts at the left rim end, with the rim spanning x from -2R
                // to 0 and its centre at -R; Stretch Fill later maps these coordinates to the
                // control size.
                pathFigures.StartPoint = new Point()
                {
                    X = -ellipseGeometry.RadiusX * 2,
                    Y = -2
                };
                DottedPathFigures.StartPoint = new Point()
                {
                    X = -ellipseGeometry.RadiusX * 2,
                    Y = 0
                };
                // Arc to the right rim end with the ellipse radii and the default counterclockwise
                // sweep, giving one half of the rim as a solid line.
                ArcSegment arc1 = new ArcSegment();
                arc1.Point = new Point()
                {
                    X = 0,
                    Y = 0,
                };
                arc1.Size = new System.Windows.Size()
                {
                    Width = ellipseGeometry.RadiusX,
                    Height = ellipseGeometry.RadiusY
                };
                arc1.IsSmoothJoin = true;

                pathFigures.Segments.Add(arc1);
                // The dashed figure repeats the same arc unstroked, so its path covers the same
                // region without drawing it.
                ArcSegment dotted = new ArcSegment();
                dotted.Point = new Point()
                {
                    X = 0,
                    Y = 0,
                };
                dotted.Size = new System.Windows.Size()
                {
                    Width = ellipseGeometry.RadiusX,
                    Height = ellipseGeometry.RadiusY
                };
                dotted.IsSmoothJoin = true;
                dotted.IsStroked = false;
                DottedPathFigures.Segments.Add(dotted);

                // Line to the apex at the centre x and at the negative height stored in
                // RightPointUpLine.Y1, then back to the left rim end.
                LineSegment linea = new LineSegment();
                linea.Point = new Point()
                {
                    X = -ellipseGeometry.RadiusX,
                    Y = RightPointUpLine.Y1
                };
                linea.IsSmoothJoin = true;
                pathFigures.Segments.Add(linea);
                LineSegment linea1 = new LineSegment();
                linea1.Point = new Point()
                {
                    X = -ellipseGeometry.RadiusX,
                    Y = RightPointUpLine.Y1
                };
                linea1.IsSmoothJoin = true;
                linea1.IsStroked = false;
                DottedPathFigures.Segments.Add(linea1);


                LineSegment lineb = new LineSegment();
                lineb.Point = new Point()
                {
                    X = -ellipseGeometry.RadiusX * 2,
                    Y = 0
                };
                lineb.IsSmoothJoin = true;
                pathFigures.Segments.Add(lineb);
                LineSegment lineb1 = new LineSegment();
                lineb1.Point = new Point()
                {
                    X = -ellipseGeometry.RadiusX * 2,
                    Y = 0
                };
                lineb1.IsSmoothJoin = true;
                lineb1.IsStroked = false;
                DottedPathFigures.Segments.Add(lineb1);
                // The control's top moves from the ellipse top to the apex. For RadiusY 20 and
                // height 176 it goes from StartPoint.Y - 20 to StartPoint.Y - 176.
                double top = Canvas.GetTop(Drawing);
                Canvas.SetTop(Drawing, top + CenterLine.Y1 + ellipseGeometry.RadiusY);

                // Clockwise sweep between the same ends draws the other half of the rim, which the
                // dashed path strokes.
                arc.Point = new Point()
                {
                    X = 0,
                    Y = 0,
                };
                arc.SweepDirection = SweepDirection.Clockwise;
                arc.Size = new System.Windows.Size()
                {
                    Width = ellipseGeometry.RadiusX,
                    Height = ellipseGeometry.RadiusY
                };
                DottedPathFigures.Segments.Add(arc);
                // Control height is the cone height plus RadiusY, covering apex to rim bottom; for
                // example 176 + 20 = 196.
                contentControl.Height = -CenterLine.Y1 + ellipseGeometry.RadiusY;
                pathGeometry.Figures.Add(pathFigures);
                DottedPathGeometry.Figures.Add(DottedPathFigures);
            }
            else
            {
                // Apex below: the figure is mirrored, starting at the right rim end at x = 2R and
                // sweeping toward x = 0.
                direction = 2;
                pathFigures.StartPoint = new Point()
                {
                    X = ellipseGeometry.RadiusX * 2,
                    Y = 2
                };
                DottedPathFigures.StartPoint = new Point()
                {
                    X = ellipseGeometry.RadiusX*2,
                    Y = 0
                };
                var paraArc = new ArcSegment();
                paraArc.Point = new Point()
                {
                    X = 0,
                    Y = 0,
                };
                paraArc.Size = new System.Windows.Size()
                {
                    Width = ellipseGeometry.RadiusX,
                    Height = ellipseGeometry.RadiusY
                };
                pathFigures.Segments.Add(paraArc);
                var paraArc1 = new ArcSegment();
                paraArc1.Point = new Point()
                {
                    X = 0,
                    Y = 0,
                };
                paraArc1.Size = new System.Windows.Size()
                {
                    Width = ellipseGeometry.RadiusX,
                    Height = ellipseGeometry.RadiusY
                };
                paraArc1.IsStroked = false;
                DottedPathFigures.Segments.Add(paraArc1);
                // The apex is at x = R and y = h, read back from the left down guide's
                // coordinates.
                LineSegment linea = new LineSegment();
                linea.Point = new Point()
                {
                    X = -LeftPointDownLine.X1,
                    Y = LeftPointDownLine.Y2,
                };
                pathFigures.Segments.Add(linea);

                LineSegment linea1 = new LineSegment();
                linea1.Point = new Point()
                {
                    X = -LeftPointDownLine.X1,
                    Y = LeftPointDownLine.Y2,
                };
                linea1.IsStroked = false;
                DottedPathFigures.Segments.Add(linea1);

                LineSegment lineb = new LineSegment();
                lineb.Point = new Point()
                {
                    X = ellipseGeometry.RadiusX * 2,
                    Y = 0
                };
                pathFigures.Segments.Add(lineb);

                LineSegment lineb1 = new LineSegment();
                lineb1.Point = new Point()
                {
                    X = ellipseGeometry.RadiusX * 2,
                    Y = 0
                };
                lineb1.IsStroked = false;
                DottedPathFigures.Segments.Add(lineb1);

                // Clockwise sweep from the right rim end to x = 0, the half of the rim that the
                // solid arc above does not draw.
                arc.Point = new Point()
                {
                    X = 0,
                    Y = 0,
                };
                arc.Size = new System.Windows.Size()
                {
                    Width = ellipseGeometry.RadiusX,
                    Height = ellipseGeometry.RadiusY
                };
                arc.SweepDirection = System.Windows.Media.SweepDirection.Clockwise;
                DottedPathGeometry.Figures.Add(DottedPathFigures);
                pathGeometry.Figures.Add(pathFigures);
                // Height spans from the ellipse top to the apex: the centre guide length plus
                // RadiusY.
                contentControl.Height = CenterLine.ActualHeight + ellipseGeometry.RadiusY;
            }
            DottedPathFigures.Segments.Add(arc);
            DottedPathGeometry.Figures.Add(DottedPathFigures);

            // Finds where the solid and dashed outlines overlap, one point per overlap region.
            Point[] points = GetIntersectionPoints(pathGeometry, DottedPathGeometry);
            // Sorting by x makes the appended arcs run left to right across the base.
            List<Point> points1 = points.ToList().OrderBy(p => p.X).ToList();
            // Extra arcs are added only when more than two overlap points are found.
            if (points.Length > 2)
            {
                int index = 0;
                foreach (var item in points1)
                {
                    ArcSegment arc1 = new ArcSegment();
                    arc1.Point = new Point()
                    {
                        X = item.X,
                        Y = item.Y
                    };
                    arc1.Size = new System.Windows.Size()
                    {
                        Height = ellipseGeometry.RadiusY,
                        Width = ellipseGeometry.RadiusX
                    };
                    // Sweep alternates by index and flips with direction: for apex above, indices
                    // 1 and 3 are clockwise and 0 and 2 counterclockwise; for apex below it is the
                    // reverse.
                    if ((LeftPointDownLine?.Visibility == Visibility.Collapsed || RightPointDownLine?.Visibility == Visibility.Collapsed))
                    {
                        if (index == 1 || index == 3)
                        {
                            arc1.SweepDirection = SweepDirection.Clockwise;
                        }
                        else
                        {
                            arc1.SweepDirection = SweepDirection.Counterclockwise;
                        }
                    }
                    else
                    {
                        if (index == 1 || index == 3)
                        {
                            arc1.SweepDirection = SweepDirection.Counterclockwise;
                        }
                        else
                        {
                            arc1.SweepDirection = SweepDirection.Clockwise;
                        }
                    }
                    // Arcs 0 and 2 are unstroked and only move the pen, so with four points only
                    // the arcs ending at points 1 and 3 are drawn.
                    if (index == 2||index == 0)
                    {
                        arc1.IsStroked = false;
                    }
                    pathFigures.Segments.Add(arc1);
                    ++index;
                }
            }

            // From here both paths show the cone geometry instead of the ellipse.
            Drawing.Data = pathGeometry;
            DottedLine.Data = DottedPathGeometry;
            // Drawing must leave the page before it can become a child of the Grid.
            Drawer.Page.Children.Remove(Drawing);
            // The Grid stacks its children in one cell: the dashed rim first, the solid outline
            // over it, then the marker canvas on top.
            Grid grid = new Grid();
            grid.Children.Add(DottedLine);
            grid.Children.Add(Drawing);

            // The markers get their own Canvas so they can be positioned absolutely inside the
            // Grid cell.
            var canvas = new Canvas();
            canvas.Children.Add(pathSize1);
            canvas.Children.Add(pathSize2);
            canvas.Children.Add(txt1);
            canvas.Children.Add(txt2);
            // Marker coordinates are now relative to the control's top-left corner rather than the
            // page.
            switch (direction)
            {
                case 1:
                    Canvas.SetLeft(pathSize1, 0);
                    // Apex above: the width marker sits at the rim bottom, y = RadiusY + height
                    // (196 for 20 and 176), and the height marker runs from the top along the
                    // right edge, 4 units past the base width.
                    Canvas.SetTop(pathSize1, ellipseGeometry.RadiusY + pathSize2.Height);
                    Canvas.SetLeft(txt1, ellipseGeometry.RadiusX - 13);
                    Canvas.SetTop(txt1, ellipseGeometry.RadiusY + pathSize2.Height + 10);
                    Canvas.SetLeft(pathSize2, ellipseGeometry.RadiusX * 2 + 4);
                    Canvas.SetTop(pathSize2, 0);
                    Canvas.SetLeft(txt2, ellipseGeometry.RadiusX * 2 + 12);
                    Canvas.SetTop(txt2, pathSize2.Height / 2 - 17);
                    break;
                case 2:
                    Canvas.SetLeft(pathSize1, 0);
                    // Apex below: the width marker sits 8 units above the control, and the height
                    // marker starts at the rim's centre line, y = RadiusY, and runs down to the
                    // apex.
                    Canvas.SetTop(pathSize1, -8);
                    Canvas.SetLeft(txt1, ellipseGeometry.RadiusX - 13);
                    Canvas.SetTop(txt1, -17);
                    Canvas.SetLeft(pathSize2, ellipseGeometry.RadiusX * 2 + 4);
                    Canvas.SetTop(pathSize2, ellipseGeometry.RadiusY);
                    Canvas.SetLeft(txt2, ellipseGeometry.RadiusX * 2 + 12);
                    Canvas.SetTop(txt2, ellipseGeometry.RadiusY + pathSize2.Height / 2 - 17);
                    break;
            }
            grid.Children.Add(canvas);
            contentControl.Content = grid;
            // Width comes from the outline's last measured layout width, taken before it joined
            // the Grid.
            contentControl.Width = Drawing.ActualWidth;

            // The control shares the shape's Id and points back to this shape through Tag, like
            // the construction path did.
            contentControl.Uid = Id;
            contentControl.Tag = this;
            OwnedControl = contentControl;
            // The control takes the canvas position of Drawing, which for direction 1 was already
            // moved up to the apex.
            Canvas.SetLeft(contentControl, Canvas.GetLeft(Drawing));
            Canvas.SetTop(contentControl, Canvas.GetTop(Drawing));
            Drawer.Page.Children.Add(contentControl);
            // Sizes start flagged as hidden; ShowOrHideSize applies this flag to the markers.
            IsShowSize = false;
        }

        /// <summary>
        /// Sizes the base from pointer e while drawing: the horizontal distance from the start
        /// point sets RadiusX, RadiusY is a quarter of it, and the ellipse stays centred on the
        /// start point. The width marker and label are placed just under the ellipse.
        /// </summary>
        public void Update(Point e)
        {
            if (!IsDrawing)
            {
                return;
            }
            // Signed horizontal offset; only its absolute value is used, so dragging left or right
            // gives the same base.
            var a = e.X - StartPoint.X;
            // On the first move LastPoint is seeded with e, so the comparison below always has a
            // value.
            if (!LastPoint.HasValue)
            {
                LastPoint = e;
            }

            if (LastPoint.HasValue)
            {
                pathSize1.Visibility = Visibility.Visible;
                // Both branches of this comparison set the same radii; the pointer's direction of
                // travel does not change the result.
                if (LastPoint?.X < e.X)
                {
                    // Offsets under 80 clamp the base to radii 80 by 20, so the smallest base is
                    // 160 wide.
                    if (Math.Abs(a) < 80)
                    {
                        ellipseGeometry.RadiusX = 80;
                        ellipseGeometry.RadiusY = 20;
                        System.Windows.Controls.Canvas.SetLeft(Drawing, StartPoint.X - 80);
                        System.Windows.Controls.Canvas.SetTop(Drawing, StartPoint.Y - 20);
                    }
                    else
                    {
                        // For example, an offset of 200 either way gives RadiusX 200 and RadiusY
                        // 50, with the ellipse's top-left corner at (StartPoint.X - 200,
                        // StartPoint.Y - 50).
                        ellipseGeometry.RadiusX = Math.Abs(a);
                        ellipseGeometry.RadiusY = Math.Abs(a / 4);
                        System.Windows.Controls.Canvas.SetLeft(Drawing, StartPoint.X - Math.Abs(a));
                        System.Windows.Controls.Canvas.SetTop(Drawing, StartPoint.Y - Math.Abs(a / 4));
                    }
                }
                else if (LastPoint?.X >= e.X)
                {
                    if (Math.Abs(a) < 80)
                    {
                        ellipseGeometry.RadiusX = 80;
                        ellipseGeometry.RadiusY = 20;
                        System.Windows.Controls.Canvas.SetLeft(Drawing, StartPoint.X - 80);
                        System.Windows.Controls.Canvas.SetTop(Drawing, StartPoint.Y - 20);
                    }
                    else
                    {
                        ellipseGeometry.RadiusX = Math.Abs(a);
                        ellipseGeometry.RadiusY = Math.Abs(a / 4);
                        System.Windows.Controls.Canvas.SetLeft(Drawing, StartPoint.X - Math.Abs(a));
                        System.Windows.Controls.Canvas.SetTop(Drawing, StartPoint.Y - Math.Abs(a / 4));
                    }
                }
                // Marker placement repeats the same clamp so it always matches the ellipse drawn
                // above.
                if (Math.Abs(a) < 80)
                {
                    pathSize1.Width = 160;
                    System.Windows.Controls.Canvas.SetLeft(pathSize1, StartPoint.X - 80);
                    System.Windows.Controls.Canvas.SetTop(pathSize1, StartPoint.Y - 20 + 40);
                    // The clamped label always shows the converted length of 160, placed near the
                    // base centre 8 units below the marker.
                    txt1.Text = MathHelper.ConvertLength(160, "0.0").ToString();
                    System.Windows.Controls.Canvas.SetLeft(txt1, StartPoint.X - 80 + 80 - 10);
                    System.Windows.Controls.Canvas.SetTop(txt1, StartPoint.Y - 20 + 40 + 8);
                }
                else
                {
                    pathSize1.Width = ellipseGeometry.RadiusX * 2;
                    System.Windows.Controls.Canvas.SetLeft(pathSize1, StartPoint.X - Math.Abs(a));
                    // Top works out to StartPoint.Y + RadiusY, the bottom of the ellipse, e.g.
                    // StartPoint.Y + 50 for an offset of 200.
                    System.Windows.Controls.Canvas.SetTop(pathSize1, StartPoint.Y - Math.Abs(a / 4) + ellipseGeometry.RadiusY * 2);
                    txt1.Text = MathHelper.ConvertLength(ellipseGeometry.RadiusX * 2, "0.0").ToString();
                    System.Windows.Controls.Canvas.SetLeft(txt1, StartPoint.X - Math.Abs(a) + ellipseGeometry.RadiusX - 10);
                    System.Windows.Controls.Canvas.SetTop(txt1, StartPoint.Y - Math.Abs(a / 4) + ellipseGeometry.RadiusY * 2 + 8);
                }

                // Stored for the comparison on the next move.
                LastPoint = e;
            }
        }

        /// <summary>
        /// Shows or hides all four size markers together according to the inherited IsShowSize
        /// flag.
        /// </summary>
        public override void ShowOrHideSize()
        {
            if (IsShowSize)
            {
                txt1.Visibility = txt2.Visibility =
                    pathSize1.Visibility = pathSize2.Visibility = Visibility.Visible;
            }
            else
            {
                txt1.Visibility = txt2.Visibility =
                    pathSize1.Visibility = pathSize2.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Ratios of each marker's size or position to the control's size, captured on the first
        /// UpdateByAdorner call and reused on every later call.
        /// </summary>
        private double pathSize1WidthScale;
        private double pathSize1TopScale;
        private double pathSize1LeftScale;
        private double pathSize2HeightScale;
        private double pathSize2TopScale;
        private double pathSize2LeftScale;
        private double txt1TopScale;
        private double txt1LeftScale;
        private double txt2TopScale;
        private double txt2LeftScale;

        /// <summary>
        /// Keeps the markers proportional when the control is resized to Width by Height, and
        /// updates the labels to the scaled lengths.
        /// </summary>
        public override void UpdateByAdorner(double Height, double Width)
        {
            try
            {
                // A zero width ratio means no ratios have been taken yet, so the current layout is
                // recorded against the given size; if the marker width is itself zero, the capture
                // repeats on the next call.
                if (pathSize1WidthScale == 0)
                {
                    pathSize1WidthScale = pathSize1.Width / Width;
                    pathSize1TopScale = Canvas.GetTop(pathSize1) / Height;
                    pathSize1LeftScale = Canvas.GetLeft(pathSize1) / Width;

                    txt1TopScale = Canvas.GetTop(txt1) / Height;
                    txt1LeftScale = Canvas.GetLeft(txt1) / Width;

                    // This field holds the height line's length as a share of
                    // the control height.
                    pathSize2HeightScale = pathSize2.Height / Height;
                    pathSize2TopScale = Canvas.GetTop(pathSize2) / Height;
                    pathSize2LeftScale = Canvas.GetLeft(pathSize2) / Width;

                    txt2TopScale = Canvas.GetTop(txt2) / Height;
                    txt2LeftScale = Canvas.GetLeft(txt2) / Width;
                }

                // For example, a marker 160 wide captured at width 160 has ratio 1, so resizing to
                // 240 makes it 240 wide and the label shows the converted length of 240.
                txt1.Text = MathHelper.ConvertLength(Width * pathSize1WidthScale, "0.0").ToString();
                System.Windows.Controls.Canvas.SetTop(txt1, Height * txt1TopScale);
                System.Windows.Controls.Canvas.SetLeft(txt1, Width * txt1LeftScale);
                System.Windows.Controls.Canvas.SetTop(pathSize1, Height * pathSize1TopScale);
                System.Windows.Controls.Canvas.SetLeft(pathSize1, Width * pathSize1LeftScale);
                pathSize1.Width = Width * pathSize1WidthScale;

                txt2.Text = MathHelper.ConvertLength(Height * pathSize2HeightScale, "0.0").ToString();
                System.Windows.Controls.Canvas.SetTop(txt2, Height * txt2TopScale);
                System.Windows.Controls.Canvas.SetLeft(txt2, Width * txt2LeftScale);
                System.Windows.Controls.Canvas.SetTop(pathSize2, Height * pathSize2TopScale);
                System.Windows.Controls.Canvas.SetLeft(pathSize2, Width * pathSize2LeftScale);
                pathSize2.Height = Height * pathSize2HeightScale;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Returns one point per region where the two outlines' strokes overlap, taken as the
        /// centre of that region's bounding box; it returns an empty array when they do not meet.
        /// </summary>
        public Point[] GetIntersectionPoints(Geometry g1, Geometry g2)
        {
            // Each outline is widened by a 1-unit pen, turning its strokes into thin areas that
            // can be intersected.
            var g1w = g1.GetWidenedPathGeometry(new Pen(Brushes.Black, 1));
            var g2w = g2.GetWidenedPathGeometry(new Pen(Brushes.Black, 1));
            // Intersecting the widened areas and flattening the result gives one figure per
            // overlap region.
            var combinedGeometry = new CombinedGeometry(GeometryCombineMode.Intersect, g1w, g2w);
            var intersect = combinedGeometry.GetFlattenedPathGeometry();
            var intersectionPoints = new Point[intersect.Figures.Count];
            for (var i = 0; i < intersect.Figures.Count; ++i)
            {
                // The centre of each figure's bounds stands in for that overlap region.
                Rect rect = new PathGeometry(new PathFigure[] { intersect.Figures[i] }).Bounds;
                intersectionPoints[i] = new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            }
            return intersectionPoints;
        }
    }
}
