/*
 * Draws an oblique box (cube) on the drawer's page in stages. Create records the start point and
 * adds preview lines, invisible corner markers and hidden size marks; Update or DrawMinor(Point)
 * turns four construction lines at two fixed angles into a slanted parallelogram base reaching the
 * pointer; CreateLine adds eight more lines, which UpdateLine moves into a vertically shifted copy
 * of the base plus four joining edges. Finish swaps the preview for one ContentControl holding a
 * solid outline, a dashed outline and the size labels. directionMode and directionModeFinal, set
 * from where the corners fall, choose label offsets and which edges are dashed.
 */
namespace DrawerLib.Drawers
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;

    using DrawerLib.Extensions;
    using DrawerLib.Helpers;

    using Point = System.Windows.Point;
    using Size = System.Windows.Size;

    /// <summary>
    /// Preview state lives in public fields whose elements sit directly on Drawer.Page: Line1–Line4
    /// are the base edges, Line9–Line12 the shifted copy of them, Line5–Line8 the edges joining
    /// matching corners, and the transparent E-lines keep corner positions between calls through
    /// their X1/Y1. Finish takes all of these off the page and moves only the size marks and labels
    /// into the final control.
    /// </summary>
    public class CubeShape : XShape, IShape, ICubeShape
    {
        #region Inicial parameter

        /// <summary>
        /// Path
        /// </summary>
        public Path Drawing;

        /// <summary>
        /// Dotted
        /// </summary>
        public Path DottedPath;

        /// <summary>
        /// The dotted path.
        /// </summary>
        public Viewbox DottedPathViewbox { get; set; }

        /// <summary>
        /// Poly line segmet path
        /// </summary>
        public Path PolyLineSegmentPath;

        /// <summary>
        /// Rectangle.
        /// </summary>
        public RectangleGeometry rectangleGeometry;

        /// <summary>
        /// Group.
        /// </summary>
        public GeometryGroup geometryGroup;

        /// <summary>
        /// Path.
        /// </summary>
        public PathGeometry pathGeometry;

        /// <summary>
        /// Path figure.
        /// </summary>
        public PathFigure pathFigures;

        /// <summary>
        /// Rectangle.
        /// </summary>
        public RectangleGeometry StartRectangleGeometry;

        /// <summary>
        /// Line 1
        /// </summary>
        public Line Line1;

        /// <summary>
        /// Line 2
        /// </summary>
        public Line Line2;

        /// <summary>
        /// Line 3
        /// </summary>
        public Line Line3;

        /// <summary>
        /// Line 4
        /// </summary>
        public Line Line4;

        /// <summary>
        /// Line 5
        /// </summary>
        public Line Line5;

        /// <summary>
        /// Line 6
        /// </summary>
        public Line Line6;

        /// <summary>
        /// Line 7
        /// </summary>
        public Line Line7;

        /// <summary>
        /// Line 8
        /// </summary>
        public Line Line8;

        /// <summary>
        /// Line 9
        /// </summary>
        public Line Line9;

        /// <summary>
        /// Line 10
        /// </summary>
        public Line Line10;

        /// <summary>
        /// Line 11
        /// </summary>
        public Line Line11;

        /// <summary>
        /// Line 12
        /// </summary>
        public Line Line12;




        /// <summary>
        /// Line 1
        /// </summary>
        public Line E1;

        /// <summary>
        /// Line 2
        /// </summary>
        public Line E2;

        /// <summary>
        /// Line 3
        /// </summary>
        public Line E3;

        /// <summary>
        /// Line 4
        /// </summary>
        public Line E4;

        /// <summary>
        /// Line E5
        /// </summary>
        public Line E55;

        /// <summary>
        /// Line 5
        /// </summary>
        public Line E5;

        /// <summary>
        /// Line 6
        /// </summary>
        public Line E6;

        /// <summary>
        /// Line 7
        /// </summary>
        public Line E7;

        /// <summary>
        /// Line 8
        /// </summary>
        public Line E8;


        /// <summary>
        /// Base corner where Line1 meets Line2; once Update trims the lines it is both Line1's
        /// start and Line2's end. Like every corner here it holds whole numbers, because Intersect
        /// rounds.
        /// </summary>
        private Point intP12;

        /// <summary>
        /// Base corner shared by Line1 and Line4, the two lines built around StartPoint, so it
        /// falls close to the start point; Line1 ends here.
        /// </summary>
        private Point intP14;

        /// <summary>
        /// Base corner shared by Line2 and Line3, the lines built around the pointer, so it falls
        /// close to the point passed to Update; Line2 starts here.
        /// </summary>
        private Point intP23;

        /// <summary>
        /// Fourth base corner, where Line3 meets Line4; it depends on both input points and is
        /// Line3's start and Line4's end.
        /// </summary>
        private Point intP34;

        /// <summary>
        /// Corners of the shifted copy found in UpdateLine; intP910 is intP12 moved by the vertical
        /// offset, and Line5 joins the two.
        /// </summary>
        private Point intP910;

        /// <summary>
        /// Shifted twin of intP23, joined to it by Line7.
        /// </summary>
        private Point intP1011;

        /// <summary>
        /// Shifted twin of intP34, joined to it by Line8.
        /// </summary>
        private Point intP1112;

        /// <summary>
        /// Shifted twin of intP14, joined to it by Line6.
        /// </summary>
        private Point intP129;


        /// <summary>
        /// Collection of line.
        /// </summary>
        private List<Line> ListLine = new List<Line>();

        /// <summary>
        /// Pointer position of the last base update; it is stored after the base edges are final
        /// and stays null before the first Update.
        /// </summary>
        internal Nullable<Point> LastPoint;

        /// <summary>
        /// Container made by Finish for the finished cube; it is added to Drawer.Page and stored as
        /// OwnedControl.
        /// </summary>
        public ContentControl contentControl;

        /// <summary>
        /// Becomes true only inside timeCycle, once the timer-driven finish has run.
        /// </summary>
        public bool IsFinishRoound = false;

        /// <summary>
        /// Becomes true once Line5–Line12 exist and are on the page; CreateLine returns at once
        /// while it is set, so the lines are not made twice, whereas CreateLineMinor does not check
        /// it.
        /// </summary>
        public bool IsCreatedLine = false;

        /// <summary>
        /// The DottedSize
        /// </summary>
        private DoubleCollection DottedSize = new DoubleCollection(){
          1.5,
          2
        };

        /// <summary>
        /// Quadrant code written by CreateLine and CreateLineMinor from the E-marker positions. For
        /// the same base its numbering matches directionMode in cases 1 and 2 but swaps 3 and 4:
        /// the case Update calls 4 (intP12 right of intP14, intP23 below intP12) is 3 here. Equal Y
        /// values on E3 and E4 leave it unchanged.
        /// </summary>
        private int direction = 0;

        #endregion

        #region Size Config
        /// <summary>
        /// Path size1
        /// </summary>
        public Path pathSize1;

        /// <summary>
        /// Path size 2
        /// </summary>
        public Path pathSize2;

        /// <summary>
        /// Path size3
        /// </summary>
        public Path pathSize3;

        /// <summary>
        /// Text block 1.
        /// </summary>
        public TextBlock txt1;

        /// <summary>
        /// Text block 2.
        /// </summary>
        public TextBlock txt2;

        /// <summary>
        /// Text block 3.
        /// </summary>
        public TextBlock txt3;

        #endregion

        #region Size scale
        /// <summary>
        /// Ratios captured by UpdateByAdorner: each size mark's length and Canvas position divided
        /// by the element's Height or Width at capture time, so later resizes can multiply them
        /// back out.
        /// </summary>
        private double pathSize1WidthScale;

        private double pathSize1TopScale;

        private double pathSize1LeftScale;

        private double pathSize2HeightScale;

        private double pathSize2TopScale;

        private double pathSize2LeftScale;

        /// <summary>
        /// pathSize3HeightScale doubles as the capture flag: while it is 0, UpdateByAdorner
        /// recomputes every ratio in this region.
        /// </summary>
        private double pathSize3HeightScale;

        private double pathSize3TopScale;

        private double pathSize3LeftScale;

        /// <summary>
        /// Label positions in the same fractional form; the label text is recomputed from the mark
        /// ratios, not from these.
        /// </summary>
        private double txt1TopScale;

        private double txt1LeftScale;

        private double txt2TopScale;

        private double txt2LeftScale;

        private double txt3TopScale;

        private double txt3LeftScale;
        #endregion

        #region updatedColor
        private Brush dottedColor = new SolidColorBrush(Colors.White);
        #endregion

        #region Drawempty
        /// <summary>
        /// Created and started at the end of Create, so its elapsed time counts from the shape's
        /// first point.
        /// </summary>
        public Stopwatch stopWatch;
        #endregion

        #region Direction of Shape
        /// <summary>
        /// The direction mode.
        /// </summary>
        private int directionMode = 0;

        /// <summary>
        /// Final layout code set by UpdateLine: the base quadrant directionMode (1–4, set by
        /// Update) times ten, plus 1 when the shifted copy lies above the base and plus 2 when it
        /// lies below, for example 31 or 32 under mode 3. It stays 0 when UpdateLine never picked a
        /// branch, and Finish then gives the solid outline no points.
        /// </summary>
        private int directionModeFinal = 0;
        #endregion 

        #region Path Builder
        /// <summary>
        /// Figure of the solid outline, rebuilt in Finish from one PolyLineSegment.
        /// </summary>
        private PathFigure pathFigure;

        /// <summary>
        /// Figure of the dashed outline; Finish always gives it the same 21 LineSegments and then
        /// switches them off by index.
        /// </summary>
        private PathFigure pathFigureDotted;
        #endregion
        /// <summary>
        /// Fires once per start: DrawMinor() starts it at 100 ms and timeCycle stops it on the
        /// first tick.
        /// </summary>
        DispatcherTimer readDataTimer = new DispatcherTimer();


        #region Constructor 

        /// <summary>
        /// Initializes a new instance of the <see cref="CubeShape"/> class.
        /// </summary>
        /// <param name="drawer">
        /// The drawer.
        /// </param>
        public CubeShape(Helpers.Drawer drawer) : base(drawer)
        {
            // Kept on Drawer so every later step can add to and remove from Drawer.Page; the base
            // constructor receives the same drawer.
            Drawer = drawer;
            // The handler is attached once per instance; the timer does not run until DrawMinor()
            // starts it.
            readDataTimer.Tick += new EventHandler(timeCycle);
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Create a new rectangle.
        /// </summary>
        /// <param name="e">
        /// Starting point.
        /// </param>
        public void Create(Point e)
        {
            // Store start position.
            StartPoint = e;

            // Create a new path, set the rectangle geometry.
            Drawing = new Path();
            // The rectangle geometry is only a placeholder: the preview is drawn with separate
            // Line elements, and Finish replaces Drawing with a new Path holding the cube outline.
            this.rectangleGeometry = new RectangleGeometry();
            Drawing.Data = this.rectangleGeometry;

            // Add default color and style.
            Drawing.Fill = StyleHelper.CurrentStyle.Background;
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            // Stretch.Fill scales whatever geometry the path carries to the element's size; Finish
            // sets the same on the final paths.
            Drawing.Stretch = Stretch.Fill;
            // Tag points back to this shape so handlers can reach it from the element; Uid is a
            // fresh GUID string for this preview path.
            Drawing.Tag = this;
            Drawing.Uid = Guid.NewGuid().ToString();
            // Style and OwnedShape are set on the preview path here; Finish later points
            // OwnedShape at the new solid-outline Path.
            Style = new DrawerStyle(StyleHelper.CurrentStyle);
            OwnedShape = Drawing;

            Style = new DrawerStyle(StyleHelper.CurrentStyle);

            // Set events.
            Drawing.PreviewMouseLeftButtonDown += this.OnSelect;

            // Stylus presses go to OnErase, separately from the mouse-button selection handler.
            Drawing.StylusDown += this.OnErase;

            // Set position.
            Canvas.SetLeft(Drawing, e.X);
            // Drawing is not added to the page here, but these attached values still hold the
            // start point; Update and UpdateLine read them back through Canvas.GetLeft and GetTop
            // as the anchor for every size-mark offset.
            Canvas.SetTop(Drawing, e.Y);

            // Marks the drawer as busy creating a shape; timeCycle clears it, and UpdateLine sets
            // it again on every move.
            Drawer.IsObjectCreating = true;

            // Each base line starts collapsed to zero length at StartPoint, so nothing shows until
            // the first Update stretches the four into base edges.
            Line1 = new Line();
            Line1.Stroke = new SolidColorBrush(Colors.Black);
            Line1.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Line1.X1 = StartPoint.X;
            Line1.Y1 = StartPoint.Y;
            Line1.X2 = StartPoint.X;
            Line1.Y2 = StartPoint.Y;

            Line2 = new Line();
            Line2.Stroke = new SolidColorBrush(Colors.Black);
            Line2.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Line2.X1 = StartPoint.X;
            Line2.Y1 = StartPoint.Y;

            Line2.X2 = StartPoint.X;
            Line2.Y2 = StartPoint.Y;

            Line3 = new Line();
            Line3.Stroke = new SolidColorBrush(Colors.Black);
            Line3.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Line3.X1 = StartPoint.X;
            Line3.Y1 = StartPoint.Y;
            Line3.X2 = StartPoint.X;
            Line3.Y2 = StartPoint.Y;

            Line4 = new Line();
            Line4.Stroke = new SolidColorBrush(Colors.Black);
            Line4.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Line4.X1 = StartPoint.X;
            Line4.Y1 = StartPoint.Y;
            Line4.X2 = StartPoint.X;
            Line4.Y2 = StartPoint.Y;
            // The base edges are page children in their own right until Finish removes them.
            Drawer.Page.Children.Add(Line1);
            Drawer.Page.Children.Add(Line2);
            Drawer.Page.Children.Add(Line3);
            Drawer.Page.Children.Add(Line4);

            // E-lines are transparent 5-unit stubs that are never seen; only their X1/Y1 carry
            // data, holding the base corners (E1–E4 and E55) that CreateLine and UpdateLine read
            // back.
            E1 = new Line();
            E1.Fill = new SolidColorBrush(Colors.Transparent);
            E1.Stroke = new SolidColorBrush(Colors.Transparent);
            E1.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Drawer.Page.Children.Add(E1);

            E2 = new Line();
            E2.Fill = new SolidColorBrush(Colors.Transparent);
            E2.Stroke = new SolidColorBrush(Colors.Transparent);
            E2.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Drawer.Page.Children.Add(E2);

            E3 = new Line();
            E3.Fill = new SolidColorBrush(Colors.Transparent);
            E3.Stroke = new SolidColorBrush(Colors.Transparent);
            E3.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Drawer.Page.Children.Add(E3);

            E4 = new Line();
            E4.Fill = new SolidColorBrush(Colors.Transparent);
            E4.Stroke = new SolidColorBrush(Colors.Transparent);
            E4.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Drawer.Page.Children.Add(E4);

            E55 = new Line();
            E55.Fill = new SolidColorBrush(Colors.Transparent);
            E55.Stroke = new SolidColorBrush(Colors.Transparent);
            E55.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Drawer.Page.Children.Add(E55);

            // E5–E8 hold the shifted corners set in UpdateLine; they use a fixed thickness of 10
            // instead of the style's border size and are transparent as well.
            E5 = new Line();
            E5.Fill = new SolidColorBrush(Colors.Transparent);
            E5.Stroke = new SolidColorBrush(Colors.Transparent);
            E5.StrokeThickness = 10;
            Drawer.Page.Children.Add(E5);

            E6 = new Line();
            E6.Fill = new SolidColorBrush(Colors.Transparent);
            E6.Stroke = new SolidColorBrush(Colors.Transparent);
            E6.StrokeThickness = 10;
            Drawer.Page.Children.Add(E6);

            E7 = new Line();
            E7.Fill = new SolidColorBrush(Colors.Transparent);
            E7.Stroke = new SolidColorBrush(Colors.Transparent);
            E7.StrokeThickness = 10;
            Drawer.Page.Children.Add(E7);

            E8 = new Line();
            E8.Fill = new SolidColorBrush(Colors.Transparent);
            E8.Stroke = new SolidColorBrush(Colors.Transparent);
            E8.StrokeThickness = 10;
            Drawer.Page.Children.Add(E8);

            // Update and UpdateLine return early until this is set; timeCycle clears it again.
            this.IsDrawing = true;

            // Converter that turns the style's path-markup strings into Geometry for the three
            // size marks; ConvertFrom returns object, hence the casts below.
            System.ComponentModel.TypeConverter geometryConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Geometry));

            // Width mark: it follows a width edge and stays hidden until the first Update sizes
            // and shows it.
            pathSize1 = new System.Windows.Shapes.Path();
            pathSize1.Visibility = Visibility.Hidden;
            pathSize1.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize1.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize1.Stretch = Stretch.Fill;
            pathSize1.Data = (Geometry)geometryConverter.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
            Drawer.Page.Children.Add(pathSize1);

            // Depth mark along Line2's slope; it starts as the style's vertical line and Update
            // rotates it.
            pathSize2 = new System.Windows.Shapes.Path();
            pathSize2.Visibility = Visibility.Hidden;
            pathSize2.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize2.Stretch = Stretch.Fill;
            pathSize2.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize2.Data = (Geometry)geometryConverter.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            Drawer.Page.Children.Add(pathSize2);

            // Height mark for the vertical edges; it stays hidden until UpdateLine sizes it.
            pathSize3 = new System.Windows.Shapes.Path();
            pathSize3.Visibility = Visibility.Hidden;
            pathSize3.Stroke = StyleHelper.CurrentStyle.Foreground;
            pathSize3.Stretch = Stretch.Fill;
            pathSize3.StrokeThickness = StyleHelper.CurrentStyle.SizePathSize;
            pathSize3.Data = (Geometry)geometryConverter.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            Drawer.Page.Children.Add(pathSize3);

            // Labels txt1, txt2 and txt3 show width, depth and height; they start with no text and
            // are on the page from now on, so Update only sets their text and position.
            txt1 = new TextBlock();
            txt1.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt1.Foreground = StyleHelper.CurrentStyle.Foreground;

            
            Drawer.Page.Children.Add(txt1);

            txt2 = new TextBlock();
            txt2.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt2.Foreground = StyleHelper.CurrentStyle.Foreground;

           
            Drawer.Page.Children.Add(txt2);

            txt3 = new TextBlock();
            txt3.FontSize = StyleHelper.CurrentStyle.FontSize;
            txt3.Foreground = StyleHelper.CurrentStyle.Foreground;

            Drawer.Page.Children.Add(txt3);

            stopWatch = new Stopwatch();
            stopWatch.Start();
        }
        /// <summary>
        /// Update rectangle end point.
        /// </summary>
        /// <param name="e">
        /// End point
        /// </param>
        public void Update(Point e)
        {
            // Does nothing before Create has set IsDrawing or after timeCycle has cleared it.
            if (!IsDrawing)
            {
                return;
            }

            // FindTwoPointsBySlope reads its second argument as an angle in radians. 0.185 and
            // 3.325 differ by about π, so these endpoints lie a screen width away on nearly
            // opposite sides of StartPoint, and Line1 becomes a long line passing close to it,
            // sloping down to the right at about 10.6° because screen Y grows downward.
            var temp = FindTwoPointsBySlope(StartPoint, 0.185, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            // The length is the primary screen width rounded to an int, for example 1920; it only
            // decides where the temporary endpoints go, since Intersect treats each line as
            // infinite.
            var temp2 = FindTwoPointsBySlope(StartPoint, 3.325, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            Line1.X1 = temp.X;
            Line1.Y1 = temp.Y;
            Line1.X2 = temp2.X;
            Line1.Y2 = temp2.Y;


            // Line2 passes close to the pointer e with angles −0.75 and 2.38 rad, again about π
            // apart, so it rises to the right at about 43°; the base edges therefore keep two
            // fixed directions wherever the pointer goes.
            var temp3 = FindTwoPointsBySlope(e, -0.75, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            var temp4 = FindTwoPointsBySlope(e, 2.38, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            Line2.X1 = temp3.X;
            Line2.Y1 = temp3.Y;
            Line2.X2 = temp4.X;
            Line2.Y2 = temp4.Y;

            // Line3 uses Line1's pair of angles around e, so it is parallel to Line1; with Line4
            // below, parallel to Line2, the four lines bound a parallelogram.
            var temp5 = FindTwoPointsBySlope(e, 3.325, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            var temp6 = FindTwoPointsBySlope(e, 0.185, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            Line3.X1 = temp5.X;
            Line3.Y1 = temp5.Y;
            Line3.X2 = temp6.X;
            Line3.Y2 = temp6.Y;

            // Line4 is Line2's direction placed around StartPoint.
            var temp7 = FindTwoPointsBySlope(StartPoint, -0.75, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            var temp8 = FindTwoPointsBySlope(StartPoint, 2.38, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            Line4.X1 = temp7.X;
            Line4.Y1 = temp7.Y;
            Line4.X2 = temp8.X;
            Line4.Y2 = temp8.Y;

            // Each adjacent pair meets at one base corner; the parallel pairs Line1/Line3 and
            // Line2/Line4 are never intersected, which would return (0, 0). Corners come back
            // rounded to whole units.
            intP12 = Intersect(Line1, Line2);
            intP14 = Intersect(Line1, Line4);
            intP23 = Intersect(Line2, Line3);
            intP34 = Intersect(Line3, Line4);


            // The long construction lines are cut back to the parallelogram's sides, chained end
            // to start: Line1 intP12 to intP14, Line4 intP14 to intP34, Line3 intP34 to intP23,
            // Line2 intP23 to intP12. Later steps rely on this endpoint order, for example
            // Line1.X2/Y2 being the corner near StartPoint that UpdateLine measures the shift
            // from.
            Line1.X1 = intP12.X;
            Line1.Y1 = intP12.Y;
            Line1.X2 = intP14.X;
            Line1.Y2 = intP14.Y;

            Line2.X1 = intP23.X;
            Line2.Y1 = intP23.Y;
            Line2.X2 = intP12.X;
            Line2.Y2 = intP12.Y;

            Line3.X1 = intP34.X;
            Line3.Y1 = intP34.Y;
            Line3.X2 = intP23.X;
            Line3.Y2 = intP23.Y;

            Line4.X1 = intP14.X;
            Line4.Y1 = intP14.Y;
            Line4.X2 = intP34.X;
            Line4.Y2 = intP34.Y;
            LastPoint = e;

            //Size
            E1.X1 = Line1.X1;
            E1.Y1 = Line1.Y1;

            // Only X1/Y1 matter; the +5 end merely gives the invisible stub a length. E1 and E4
            // both end up holding intP12, E2 holds intP14, E3 intP23 and E55 intP34.
            E1.X2 = Line1.X1 + 5;
            E1.Y2 = Line1.Y1 + 5;

            E2.X1 = Line1.X2;
            E2.Y1 = Line1.Y2;

            E2.X2 = Line1.X2 + 5;
            E2.Y2 = Line1.Y2 + 5;

            E3.X1 = Line2.X1;
            E3.Y1 = Line2.Y1;

            E3.X2 = Line2.X1 + 5;
            E3.Y2 = Line2.Y1 + 5;

            E4.X1 = Line2.X2;
            E4.Y1 = Line2.Y2;

            E4.X2 = Line2.X2 + 5;
            E4.Y2 = Line2.Y2 + 5;

            E55.X1 = Line3.X1;
            E55.Y1 = Line3.Y1;

            E55.X2 = Line3.X1 + 5;
            E55.Y2 = Line3.Y1 + 5;



            // Re-created on every move; DrawMinor(Point) instead tilts txt2 by 10° inside each
            // branch, and UpdateLine sets −46° again on each call.
            txt2.LayoutTransform = new RotateTransform
            {
                Angle = -46,
                CenterX = 0,
                CenterY = 0
            };

            // Quadrant of the base: Line1.X1 > Line1.X2 means intP12 lies right of intP14, so the
            // base extends right of the start point, and Line2.Y1 > Line2.Y2 means intP23 lies
            // below intP12, so the base extends downward. The four combinations set directionMode
            // 1–4; if either pair is equal no branch runs, and directionMode, marks and labels
            // keep their previous values.
            if (Line1.X1 > Line1.X2)
            {
                if (Line2.Y1 > Line2.Y2)
                {
                    // Mode 4: base to the right of and below the start point. In every mode the
                    // width mark goes above the upper width edge and the depth mark along the
                    // right-hand depth edge; here those are Line1 and Line2.
                    directionMode = 4;

                    Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                    Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                    // MathHelper.GetDistance gives the edge length in page units, which sizes the
                    // mark and is formatted by ConvertLength with the "0.0" pattern for the label.
                    var width = MathHelper.GetDistance(line1Start, line1End);

                    pathSize1.Width = width;
                    pathSize1.Visibility = Visibility.Visible;
                    // LayoutTransform, unlike RenderTransform, changes the element's layout
                    // bounds, so Canvas.Left/Top below place the rotated mark's bounding box.
                    // 10.5° is close to Line1's 0.185 rad (10.6°) slope, so the mark lies parallel
                    // to the edge.
                    pathSize1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Line1 starts at the start point in this mode, so fixed offsets are enough:
                    // 13 right of and 15 above Drawing's Canvas position.
                    Canvas.SetLeft(pathSize1, Canvas.GetLeft(Drawing) + 13);
                    Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - 15);
                    //width

                    txt1.Text = MathHelper.ConvertLength(width, "0.0").ToString();

                    txt1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Half the width to the right puts the label near the middle of the edge; half
                    // the edge's vertical drop minus 25 lifts it above the sloping line.
                    Canvas.SetLeft(txt1, Canvas.GetLeft(Drawing) + 5 + width / 2);
                    Canvas.SetTop(txt1, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25);

                    //depth
                    Point line2Start = new Point { X = Line2.X1, Y = Line2.Y1 };
                    Point line2End = new Point { X = Line2.X2, Y = Line2.Y2 };
                    var height = MathHelper.GetDistance(line2Start, line2End);

                    // A vertical mark turned 46° clockwise rises to the right at about 44°,
                    // matching Line2's 0.75 rad (43°) slope; its length is the depth.
                    pathSize2.Height = height;
                    pathSize2.Visibility = Visibility.Visible;
                    pathSize2.LayoutTransform = new RotateTransform
                    {
                        Angle = 46,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Line2.X2 − Line2.X1 is positive here, since intP12 is right of intP23 on a
                    // line rising rightward, so the mark's box starts near intP23's x: the start
                    // point's x plus roughly the width, minus Line2's horizontal span.
                    Canvas.SetLeft(pathSize2, Canvas.GetLeft(Drawing) + width + 12 - (Line2.X2 - Line2.X1));
                    Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + 5);

                    txt2.Text = MathHelper.ConvertLength(height, "0.0").ToString();

                    // Label near the middle of the depth edge: half of Line2's horizontal span
                    // back from its right end and half its vertical span down from intP12.
                    Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + width + 18 - Math.Abs(Line2.X2 - Line2.X1) / 2 - 20);
                    Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + Math.Abs(Line2.Y2 - Line2.Y1) / 2 - 5);
                }
                else if (Line2.Y1 < Line2.Y2)
                {
                    // Mode 2: base right of and above the start point, so the upper width edge is
                    // Line3; the offsets first climb Line2's span from the start point.
                    directionMode = 2;

                    Point line2Start = new Point { X = Line2.X1, Y = Line2.Y1 };
                    Point line2End = new Point { X = Line2.X2, Y = Line2.Y2 };
                    var height = MathHelper.GetDistance(line2Start, line2End);

                    Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                    Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                    var width = MathHelper.GetDistance(line1Start, line1End);

                    pathSize1.Width = width;
                    pathSize1.Visibility = Visibility.Visible;
                    pathSize1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Adding Line2's horizontal span and subtracting its vertical span moves the
                    // width mark from the start point to intP34, where the far edge Line3 starts,
                    // then 13 right and 15 above it.
                    Canvas.SetLeft(pathSize1, Canvas.GetLeft(Drawing) + Math.Abs(Line2.X2 - Line2.X1) + 13);
                    Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) - 15);
                    //width

                    txt1.Text = MathHelper.ConvertLength(width, "0.0").ToString();

                    txt1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Label near the middle of Line3: the far-edge origin plus half of Line1's
                    // horizontal span, lifted 28 above its mid-height.
                    Canvas.SetLeft(txt1, Canvas.GetLeft(Drawing) + 8 + Math.Abs(Line2.X2 - Line2.X1) + Math.Abs(Line1.X2 - Line1.X1) / 2);
                    Canvas.SetTop(txt1, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 28);

                    //depth

                    pathSize2.Height = height;
                    pathSize2.Visibility = Visibility.Visible;
                    pathSize2.LayoutTransform = new RotateTransform
                    {
                        Angle = 46,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Depth mark box starts at intP12's x and at intP23's height, because Line2
                    // rises from intP12 to intP23.
                    Canvas.SetLeft(pathSize2, Canvas.GetLeft(Drawing) + Math.Abs(Line1.X2 - Line1.X1) + 20);
                    Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + 5);

                    txt2.Text = MathHelper.ConvertLength(height, "0.0").ToString();

                    // Label at Line2's middle, shifted 10 to the right of the edge.
                    Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) / 2 + 10);
                    Canvas.SetTop(txt2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + 5 + Math.Abs(Line2.Y2 - Line2.Y1) / 2 - 8);
                }
            }
            else if (Line1.X1 < Line1.X2)
            {
                if (Line2.Y1 > Line2.Y2)
                {
                    // Mode 3: base left of and below the start point; the upper width edge is
                    // Line1 and the right-hand depth edge is Line4, which runs down-left from the
                    // start point.
                    directionMode = 3;

                    Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                    Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                    var width = MathHelper.GetDistance(line1Start, line1End);


                    pathSize1.Width = width;
                    pathSize1.Visibility = Visibility.Visible;
                    pathSize1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Line1 runs left from the start point and rises as it goes, so the mark moves
                    // left by the whole width and up by Line1's vertical span.
                    Canvas.SetLeft(pathSize1, Canvas.GetLeft(Drawing) + 22 - width);
                    Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - Math.Abs(Line1.Y2 - Line1.Y1) - 15);
                    //width

                    txt1.Text = MathHelper.ConvertLength(width, "0.0").ToString();

                    txt1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // width / 2 − width is half the width to the left of the start point, then 15
                    // right; the top subtracts Line1's span to follow the raised left end.
                    Canvas.SetLeft(txt1, Canvas.GetLeft(Drawing) + 15 + width / 2 - width);
                    Canvas.SetTop(txt1, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25 - Math.Abs(Line1.Y2 - Line1.Y1));

                    //depth
                    Point line2Start = new Point { X = Line2.X1, Y = Line2.Y1 };
                    Point line2End = new Point { X = Line2.X2, Y = Line2.Y2 };
                    var height = MathHelper.GetDistance(line2Start, line2End);

                    pathSize2.Height = height;
                    pathSize2.Visibility = Visibility.Visible;
                    pathSize2.LayoutTransform = new RotateTransform
                    {
                        Angle = 46,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // The depth mark follows Line4 through the start point: Line2.X2 − Line2.X1 is
                    // positive here and equals Line4's horizontal span, so the box starts that far
                    // left of the start point; the Line1 terms in the top cancel, leaving 5 below
                    // it.
                    Canvas.SetLeft(pathSize2, Canvas.GetLeft(Drawing) + 14 - (Line2.X2 - Line2.X1));
                    Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + 5 - Math.Abs(Line1.Y2 - Line1.Y1));

                    txt2.Text = MathHelper.ConvertLength(height, "0.0").ToString();

                    // The two width terms cancel, leaving half of Line4's horizontal span left of
                    // the start point, plus 10.
                    Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + width - Math.Abs(Line2.X2 - Line2.X1) / 2 - width + 10);
                    Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line2.Y2 - Line2.Y1) / 2);
                }
                else if (Line2.Y1 < Line2.Y2)
                {
                    // Mode 1: base left of and above the start point; the upper width edge is
                    // Line3 and the right-hand depth edge is Line4, rising from the start point to
                    // intP34.
                    directionMode = 1;

                    Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                    Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                    var width = MathHelper.GetDistance(line1Start, line1End);
                    pathSize1.Width = width;
                    pathSize1.Visibility = Visibility.Visible;
                    pathSize1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Line3's highest, leftmost point lies right by Line2's span, left by Line1's,
                    // and up by both vertical spans from the start point; the mark sits 13 right
                    // and 15 above that.
                    Canvas.SetLeft(pathSize1, Canvas.GetLeft(Drawing) - Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) + 13);
                    Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - (Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1)) - 15);
                    //width

                    txt1.Text = MathHelper.ConvertLength(width, "0.0").ToString();

                    txt1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Label near the middle of Line3: the same far-edge origin plus half of
                    // Line1's horizontal span.
                    Canvas.SetLeft(txt1, Canvas.GetLeft(Drawing) - Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) + 8 + Math.Abs(Line1.X2 - Line1.X1) / 2);
                    Canvas.SetTop(txt1, Canvas.GetTop(Drawing) - (Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1)) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 23);

                    //depth
                    Point line2Start = new Point { X = Line2.X1, Y = Line2.Y1 };
                    Point line2End = new Point { X = Line2.X2, Y = Line2.Y2 };
                    var height = MathHelper.GetDistance(line2Start, line2End);

                    pathSize2.Height = height;
                    pathSize2.Visibility = Visibility.Visible;
                    pathSize2.LayoutTransform = new RotateTransform
                    {
                        Angle = 46,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Depth mark box starts at the start point's x and at intP34's height, since
                    // Line4 rises from the start point to intP34.
                    Canvas.SetLeft(pathSize2, Canvas.GetLeft(Drawing) + 20);
                    Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + 5);

                    txt2.Text = MathHelper.ConvertLength(height, "0.0").ToString();

                    // Label beside Line4's middle: half its horizontal span right of and half its
                    // vertical span above the start point.
                    Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + 15 + Math.Abs(Line2.X2 - Line2.X1) / 2);
                    Canvas.SetTop(txt2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line2.Y2 - Line2.Y1) / 2);

                }
            }
        }

        /// <summary>
        /// Draws the base of the cube towards the given point.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        public void DrawMinor(Point e)
        {
            // Same base construction as Update, line for line, but with no IsDrawing check, so it
            // also runs after drawing has been switched off. Angles, trimming order and corner
            // meanings are those described in Update.
            var temp = FindTwoPointsBySlope(StartPoint, 0.185, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            var temp2 = FindTwoPointsBySlope(StartPoint, 3.325, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            Line1.X1 = temp.X;
            Line1.Y1 = temp.Y;
            Line1.X2 = temp2.X;
            Line1.Y2 = temp2.Y;


            var temp3 = FindTwoPointsBySlope(e, -0.75, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            var temp4 = FindTwoPointsBySlope(e, 2.38, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            Line2.X1 = temp3.X;
            Line2.Y1 = temp3.Y;
            Line2.X2 = temp4.X;
            Line2.Y2 = temp4.Y;

            var temp5 = FindTwoPointsBySlope(e, 3.325, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            var temp6 = FindTwoPointsBySlope(e, 0.185, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            Line3.X1 = temp5.X;
            Line3.Y1 = temp5.Y;
            Line3.X2 = temp6.X;
            Line3.Y2 = temp6.Y;

            var temp7 = FindTwoPointsBySlope(StartPoint, -0.75, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            var temp8 = FindTwoPointsBySlope(StartPoint, 2.38, (int)Math.Round(SystemParameters.PrimaryScreenWidth));
            Line4.X1 = temp7.X;
            Line4.Y1 = temp7.Y;
            Line4.X2 = temp8.X;
            Line4.Y2 = temp8.Y;

            intP12 = Intersect(Line1, Line2);
            intP14 = Intersect(Line1, Line4);
            intP23 = Intersect(Line2, Line3);
            intP34 = Intersect(Line3, Line4);


            Line1.X1 = intP12.X;
            Line1.Y1 = intP12.Y;
            Line1.X2 = intP14.X;
            Line1.Y2 = intP14.Y;

            Line2.X1 = intP23.X;
            Line2.Y1 = intP23.Y;
            Line2.X2 = intP12.X;
            Line2.Y2 = intP12.Y;

            Line3.X1 = intP34.X;
            Line3.Y1 = intP34.Y;
            Line3.X2 = intP23.X;
            Line3.Y2 = intP23.Y;

            Line4.X1 = intP14.X;
            Line4.Y1 = intP14.Y;
            Line4.X2 = intP34.X;
            Line4.Y2 = intP34.Y;


            LastPoint = e;

            //Size
            E1.X1 = Line1.X1;
            E1.Y1 = Line1.Y1;

            E1.X2 = Line1.X1 + 5;
            E1.Y2 = Line1.Y1 + 5;

            E2.X1 = Line1.X2;
            E2.Y1 = Line1.Y2;

            E2.X2 = Line1.X2 + 5;
            E2.Y2 = Line1.Y2 + 5;

            E3.X1 = Line2.X1;
            E3.Y1 = Line2.Y1;

            E3.X2 = Line2.X1 + 5;
            E3.Y2 = Line2.Y1 + 5;

            E4.X1 = Line2.X2;
            E4.Y1 = Line2.Y2;

            E4.X2 = Line2.X2 + 5;
            E4.Y2 = Line2.Y2 + 5;


            E55.X1 = Line3.X1;
            E55.Y1 = Line3.Y1;

            E55.X2 = Line3.X1 + 5;
            E55.Y2 = Line3.Y1 + 5;


            // Same quadrant test and directionMode numbering as Update. Some label offsets differ
            // by a few units, and txt2 gets a 10° tilt inside each branch instead of Update's
            // −46°.
            if (Line1.X1 > Line1.X2)
            {
                if (Line2.Y1 > Line2.Y2)
                {
                    directionMode = 4;

                    Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                    Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                    var width = MathHelper.GetDistance(line1Start, line1End);

                    pathSize1.Width = width;
                    pathSize1.Visibility = Visibility.Visible;
                    pathSize1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // As in Update's mode 4, Line1 starts at the start point, so the width mark
                    // takes fixed offsets from it.
                    Canvas.SetLeft(pathSize1, Canvas.GetLeft(Drawing) + 13);
                    Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - 15);
                    //width

                    txt1.Text = MathHelper.ConvertLength(width, "0.0").ToString();

                    txt1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    Canvas.SetLeft(txt1, Canvas.GetLeft(Drawing) + 5 + width / 2);
                    Canvas.SetTop(txt1, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25);

                    //depth
                    Point line2Start = new Point { X = Line2.X1, Y = Line2.Y1 };
                    Point line2End = new Point { X = Line2.X2, Y = Line2.Y2 };
                    var height = MathHelper.GetDistance(line2Start, line2End);

                    pathSize2.Height = height;
                    pathSize2.Visibility = Visibility.Visible;
                    pathSize2.LayoutTransform = new RotateTransform
                    {
                        Angle = 46,
                        CenterX = 0,
                        CenterY = 0
                    };
                    Canvas.SetLeft(pathSize2, Canvas.GetLeft(Drawing) + width + 12 - (Line2.X2 - Line2.X1));
                    Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + 5);

                    txt2.Text = MathHelper.ConvertLength(height, "0.0").ToString();
                    // Overrides txt2's rotation for this branch only; UpdateLine sets −46° again.
                    txt2.LayoutTransform = new RotateTransform
                    {
                        Angle = 10,
                        CenterX = 0,
                        CenterY = 0
                    };
                    Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + width + 18 - Math.Abs(Line2.X2 - Line2.X1) / 2 - 20);
                    Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + Math.Abs(Line2.Y2 - Line2.Y1) / 2 - 5);
                }
                else if (Line2.Y1 < Line2.Y2)
                {
                    directionMode = 2;

                    Point line2Start = new Point { X = Line2.X1, Y = Line2.Y1 };
                    Point line2End = new Point { X = Line2.X2, Y = Line2.Y2 };
                    var height = MathHelper.GetDistance(line2Start, line2End);

                    Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                    Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                    var width = MathHelper.GetDistance(line1Start, line1End);


                    pathSize1.Width = width;
                    pathSize1.Visibility = Visibility.Visible;
                    pathSize1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Far-edge placement as in Update's mode 2: climb Line2's span from the start
                    // point, then 13 right and 15 above.
                    Canvas.SetLeft(pathSize1, Canvas.GetLeft(Drawing) + Math.Abs(Line2.X2 - Line2.X1) + 13);
                    Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) - 15);
                    //width

                    txt1.Text = MathHelper.ConvertLength(width, "0.0").ToString();

                    txt1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    Canvas.SetLeft(txt1, Canvas.GetLeft(Drawing) + 8 + Math.Abs(Line2.X2 - Line2.X1) + Math.Abs(Line1.X2 - Line1.X1) / 2);
                    Canvas.SetTop(txt1, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 28);


                    //depth

                    pathSize2.Height = height;
                    pathSize2.Visibility = Visibility.Visible;
                    pathSize2.LayoutTransform = new RotateTransform
                    {
                        Angle = 46,
                        CenterX = 0,
                        CenterY = 0
                    };
                    Canvas.SetLeft(pathSize2, Canvas.GetLeft(Drawing) + Math.Abs(Line1.X2 - Line1.X1) + 20);
                    Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + 5);

                    txt2.Text = MathHelper.ConvertLength(height, "0.0").ToString();
                    txt2.LayoutTransform = new RotateTransform
                    {
                        Angle = 10,
                        CenterX = 0,
                        CenterY = 0
                    };

                    Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) / 2 + 25);
                    Canvas.SetTop(txt2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + 5 + Math.Abs(Line2.Y2 - Line2.Y1) / 2);
                }
            }
            else if (Line1.X1 < Line1.X2)
            {
                if (Line2.Y1 > Line2.Y2)
                {
                    directionMode = 3;

                    Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                    Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                    var width = MathHelper.GetDistance(line1Start, line1End);

                    pathSize1.Width = width;
                    pathSize1.Visibility = Visibility.Visible;
                    pathSize1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Line1 runs left from the start point and rises, so the mark moves left by
                    // the whole width and up by Line1's span.
                    Canvas.SetLeft(pathSize1, Canvas.GetLeft(Drawing) + 22 - width);
                    Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - Math.Abs(Line1.Y2 - Line1.Y1) - 15);
                    //width

                    txt1.Text = MathHelper.ConvertLength(width, "0.0").ToString();

                    txt1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    Canvas.SetLeft(txt1, Canvas.GetLeft(Drawing) + 15 + width / 2 - width);
                    Canvas.SetTop(txt1, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25 - Math.Abs(Line1.Y2 - Line1.Y1));

                    //depth
                    Point line2Start = new Point { X = Line2.X1, Y = Line2.Y1 };
                    Point line2End = new Point { X = Line2.X2, Y = Line2.Y2 };
                    var height = MathHelper.GetDistance(line2Start, line2End);

                    pathSize2.Height = height;
                    pathSize2.Visibility = Visibility.Visible;
                    pathSize2.LayoutTransform = new RotateTransform
                    {
                        Angle = 46,
                        CenterX = 0,
                        CenterY = 0
                    };
                    Canvas.SetLeft(pathSize2, Canvas.GetLeft(Drawing) + 14 - (Line2.X2 - Line2.X1));
                    Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + 5 - Math.Abs(Line1.Y2 - Line1.Y1));

                    txt2.Text = MathHelper.ConvertLength(height, "0.0").ToString();
                    txt2.LayoutTransform = new RotateTransform
                    {
                        Angle = 10,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // The width terms cancel, leaving half of Line4's horizontal span left of the
                    // start point, plus 15.
                    Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + width + 15 - Math.Abs(Line2.X2 - Line2.X1) / 2 - width);
                    Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line2.Y2 - Line2.Y1) / 2 + 8);
                }
                else if (Line2.Y1 < Line2.Y2)
                {
                    directionMode = 1;

                    Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                    Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                    var width = MathHelper.GetDistance(line1Start, line1End);
                    pathSize1.Width = width;
                    pathSize1.Visibility = Visibility.Visible;
                    pathSize1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Same far-edge origin as Update's mode 1, at Line3's highest, leftmost point.
                    Canvas.SetLeft(pathSize1, Canvas.GetLeft(Drawing) - Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) + 13);
                    Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - (Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1)) - 15);
                    //width

                    txt1.Text = MathHelper.ConvertLength(width, "0.0").ToString();

                    txt1.LayoutTransform = new RotateTransform
                    {
                        Angle = 10.5,
                        CenterX = 0,
                        CenterY = 0
                    };
                    Canvas.SetLeft(txt1, Canvas.GetLeft(Drawing) - Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) + 8 + Math.Abs(Line1.X2 - Line1.X1) / 2);
                    Canvas.SetTop(txt1, Canvas.GetTop(Drawing) - (Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1)) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 23);

                    //depth
                    Point line2Start = new Point { X = Line2.X1, Y = Line2.Y1 };
                    Point line2End = new Point { X = Line2.X2, Y = Line2.Y2 };
                    var height = MathHelper.GetDistance(line2Start, line2End);

                    pathSize2.Height = height;
                    pathSize2.Visibility = Visibility.Visible;
                    pathSize2.LayoutTransform = new RotateTransform
                    {
                        Angle = 46,
                        CenterX = 0,
                        CenterY = 0
                    };
                    Canvas.SetLeft(pathSize2, Canvas.GetLeft(Drawing) + 20);
                    Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + 5);

                    txt2.Text = MathHelper.ConvertLength(height, "0.0").ToString();
                    txt2.LayoutTransform = new RotateTransform
                    {
                        Angle = 10,
                        CenterX = 0,
                        CenterY = 0
                    };
                    // Label beside Line4's middle, 25 right of the start point plus half its
                    // horizontal span.
                    Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + 20 + Math.Abs(Line2.X2 - Line2.X1) / 2 + 5);
                    Canvas.SetTop(txt2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line2.Y2 - Line2.Y1) / 2 + 5);

                }
            }
        }

        /// <summary>
        /// Same as CreateLine but without the IsCreatedLine guard: every call makes eight new
        /// lines, adds them to the page and points Line5–Line12 at them.
        /// </summary>
        public void CreateLineMinor()
        {
            try
            {
                // E1 is null only before Create, when there are no corner markers to read.
                if (E1 == null)
                {
                    return;
                }

                // E1.X1 and E2.X1 are Line1's endpoints (intP12, intP14) and E3.Y1 and E4.Y1 are
                // Line2's (intP23, intP12), so this repeats Update's quadrant test through the
                // markers.
                if (E1.X1 > E2.X1)
                {
                    if (E3.Y1 > E4.Y1)
                    {
                        direction = 3;
                    }
                    else if (E3.Y1 < E4.Y1)
                    {
                        direction = 2;
                    }
                }
                else
                {
                    if (E3.Y1 > E4.Y1)
                    {
                        direction = 4;
                    }
                    else if (E3.Y1 < E4.Y1)
                    {
                        direction = 1;
                    }
                }

                // Line5–Line8 become the joining edges and Line9–Line12 the shifted copy of the
                // base; all start collapsed at StartPoint until UpdateLine places them.
                this.Line5 = new Line();
                Line5.Stroke = new SolidColorBrush(Colors.Black);
                Line5.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line5.X1 = StartPoint.X;
                Line5.Y1 = StartPoint.Y;
                Line5.X2 = StartPoint.X;
                Line5.Y2 = StartPoint.Y;

                this.Line6 = new Line();
                Line6.Stroke = new SolidColorBrush(Colors.Black);
                Line6.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line6.X1 = StartPoint.X;
                Line6.Y1 = StartPoint.Y;

                Line6.X2 = StartPoint.X;
                Line6.Y2 = StartPoint.Y;

                this.Line7 = new Line();
                Line7.Stroke = new SolidColorBrush(Colors.Black);
                Line7.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line7.X1 = StartPoint.X;
                Line7.Y1 = StartPoint.Y;
                Line7.X2 = StartPoint.X;
                Line7.Y2 = StartPoint.Y;

                this.Line8 = new Line();
                Line8.Stroke = new SolidColorBrush(Colors.Black);
                Line8.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line8.X1 = StartPoint.X;
                Line8.Y1 = StartPoint.Y;
                Line8.X2 = StartPoint.X;
                Line8.Y2 = StartPoint.Y;


                Line9 = new Line();
                Line9.Stroke = new SolidColorBrush(Colors.Black);
                Line9.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line9.X1 = StartPoint.X;
                Line9.Y1 = StartPoint.Y;
                Line9.X2 = StartPoint.X;
                Line9.Y2 = StartPoint.Y;

                Line10 = new Line();
                Line10.Stroke = new SolidColorBrush(Colors.Black);
                Line10.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line10.X1 = StartPoint.X;
                Line10.Y1 = StartPoint.Y;
                Line10.X2 = StartPoint.X;
                Line10.Y2 = StartPoint.Y;

                Line11 = new Line();
                Line11.Stroke = new SolidColorBrush(Colors.Black);
                Line11.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line11.X1 = StartPoint.X;
                Line11.Y1 = StartPoint.Y;
                Line11.X2 = StartPoint.X;
                Line11.Y2 = StartPoint.Y;

                Line12 = new Line();
                Line12.Stroke = new SolidColorBrush(Colors.Black);
                Line12.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line12.X1 = StartPoint.X;
                Line12.Y1 = StartPoint.Y;
                Line12.X2 = StartPoint.X;
                Line12.Y2 = StartPoint.Y;

                Drawer.Page.Children.Add(Line5);
                Drawer.Page.Children.Add(Line6);
                Drawer.Page.Children.Add(Line7);
                Drawer.Page.Children.Add(Line8);
                Drawer.Page.Children.Add(Line9);
                Drawer.Page.Children.Add(Line10);
                Drawer.Page.Children.Add(Line11);
                Drawer.Page.Children.Add(Line12);

                // Reached only when all eight lines are on the page.
                IsCreatedLine = true;
            }
            catch (Exception)
            {
                #region DeleteTempLine
                // Any exception while building takes every preview line, base edges included, off
                // the page; the E-markers, size marks and labels stay.
                Drawer.Page.Children.Remove(Line1);
                Drawer.Page.Children.Remove(Line2);
                Drawer.Page.Children.Remove(Line3);
                Drawer.Page.Children.Remove(Line4);
                Drawer.Page.Children.Remove(Line5);
                Drawer.Page.Children.Remove(Line6);
                Drawer.Page.Children.Remove(Line7);
                Drawer.Page.Children.Remove(Line8);
                Drawer.Page.Children.Remove(Line9);
                Drawer.Page.Children.Remove(Line10);
                Drawer.Page.Children.Remove(Line11);
                Drawer.Page.Children.Remove(Line12);
                #endregion
            }
        }

        /// <summary>
        /// Tick handler that ends drawing: it clears IsDrawing before Finish so later Update or
        /// UpdateLine calls do nothing, hands the drawer back to the selection tool, and stops the
        /// timer last, so each Start yields a single tick.
        /// </summary>
        public void timeCycle(object sender, EventArgs e)
        {

            IsFinishRoound = true;
            this.IsDrawing = false;
            this.Finish();
            Drawer.Selector.IsDrawing = false;
            Drawer.IsObjectCreating = false;
            // Clears the drawer's cubeShape reference to this shape.
            Drawer.cubeShape = null;
            Drawer.DrawTool = Tool.Selection;
            readDataTimer.Stop();
        }

        /// <summary>
        /// Completes a cube from the start point alone: it moves the system cursor, builds the base
        /// as though the pointer were 300 right of and 100 above the start point, then starts the
        /// timer so timeCycle finishes the shape about 100 ms later.
        /// </summary>
        public void DrawMinor()
        {
            // The casts truncate to whole units because SetCursorPos takes integers; its bool
            // result is not used.
            SetCursorPos((int)StartPoint.X + 300, (int)StartPoint.Y - 100);
            // The same offset point goes to Update, so the base matches the cursor target: a start
            // of (200, 400) gives (500, 300) for both. Update still does nothing unless IsDrawing
            // is set.
            Update(new Point { X = StartPoint.X + 300, Y = StartPoint.Y - 100 });
            // TimeSpan(days, hours, minutes, seconds, milliseconds), so 100 ms between the start
            // and the single tick.
            readDataTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            // If CreateLine has not run by the tick, Line5 is null and Finish only removes the
            // preview elements before returning.
            readDataTimer.Start();
        }
        /// <summary>
        /// Win32 call that moves the system cursor; both callers here ignore the returned bool.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SetCursorPos")]
        private static extern bool SetCursorPos(int X, int Y);
        /// <summary>
        /// Thin wrapper passing its two ints straight to SetCursorPos.
        /// </summary>
        private void SetPosition(int a, int b)
        {
            SetCursorPos(a, b);
        }

        /// <summary>
        /// Adds the eight lines for the shifted copy and joining edges once per cube; it needs the
        /// E-markers from Create and, to produce anything useful, a base from Update.
        /// </summary>
        public void CreateLine()
        {
            // Later calls return here once the lines exist.
            if (IsCreatedLine)
            {
                return;
            }
            try
            {
                if (E1 == null)
                {
                    return;
                }

                // Worked case: E1.X1 = 500 and E2.X1 = 200 take the first branch, and E3.Y1 = 400
                // with E4.Y1 = 300 then gives direction 3. The else branch also takes equal X
                // values.
                if (E1.X1 > E2.X1)
                {
                    if (E3.Y1 > E4.Y1)
                    {
                        direction = 3;
                    }
                    else if (E3.Y1 < E4.Y1)
                    {
                        direction = 2;
                    }
                }
                else
                {
                    if (E3.Y1 > E4.Y1)
                    {
                        direction = 4;
                    }
                    else if (E3.Y1 < E4.Y1)
                    {
                        direction = 1;
                    }
                }

                // Same collapsed start as in CreateLineMinor; UpdateLine gives the lines their
                // real endpoints.
                Line5 = new Line();
                Line5.Stroke = new SolidColorBrush(Colors.Black);
                Line5.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line5.X1 = StartPoint.X;
                Line5.Y1 = StartPoint.Y;
                Line5.X2 = StartPoint.X;
                Line5.Y2 = StartPoint.Y;

                Line6 = new Line();
                Line6.Stroke = new SolidColorBrush(Colors.Black);
                Line6.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line6.X1 = StartPoint.X;
                Line6.Y1 = StartPoint.Y;

                Line6.X2 = StartPoint.X;
                Line6.Y2 = StartPoint.Y;

                Line7 = new Line();
                Line7.Stroke = new SolidColorBrush(Colors.Black);
                Line7.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line7.X1 = StartPoint.X;
                Line7.Y1 = StartPoint.Y;
                Line7.X2 = StartPoint.X;
                Line7.Y2 = StartPoint.Y;

                Line8 = new Line();
                Line8.Stroke = new SolidColorBrush(Colors.Black);
                Line8.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line8.X1 = StartPoint.X;
                Line8.Y1 = StartPoint.Y;
                Line8.X2 = StartPoint.X;
                Line8.Y2 = StartPoint.Y;


                Line9 = new Line();
                Line9.Stroke = new SolidColorBrush(Colors.Black);
                Line9.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line9.X1 = StartPoint.X;
                Line9.Y1 = StartPoint.Y;
                Line9.X2 = StartPoint.X;
                Line9.Y2 = StartPoint.Y;

                Line10 = new Line();
                Line10.Stroke = new SolidColorBrush(Colors.Black);
                Line10.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line10.X1 = StartPoint.X;
                Line10.Y1 = StartPoint.Y;
                Line10.X2 = StartPoint.X;
                Line10.Y2 = StartPoint.Y;

                Line11 = new Line();
                Line11.Stroke = new SolidColorBrush(Colors.Black);
                Line11.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line11.X1 = StartPoint.X;
                Line11.Y1 = StartPoint.Y;
                Line11.X2 = StartPoint.X;
                Line11.Y2 = StartPoint.Y;

                Line12 = new Line();
                Line12.Stroke = new SolidColorBrush(Colors.Black);
                Line12.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Line12.X1 = StartPoint.X;
                Line12.Y1 = StartPoint.Y;
                Line12.X2 = StartPoint.X;
                Line12.Y2 = StartPoint.Y;

                Drawer.Page.Children.Add(Line5);
                Drawer.Page.Children.Add(Line6);
                Drawer.Page.Children.Add(Line7);
                Drawer.Page.Children.Add(Line8);
                Drawer.Page.Children.Add(Line9);
                Drawer.Page.Children.Add(Line10);
                Drawer.Page.Children.Add(Line11);
                Drawer.Page.Children.Add(Line12);

                // Set last, so a failure above leaves the flag false after the catch has removed
                // the lines.
                IsCreatedLine = true;
            }
            catch (Exception)
            {
                #region DeleteTempLine
                // Same cleanup as CreateLineMinor: all twelve preview lines leave the page.
                Drawer.Page.Children.Remove(Line1);
                Drawer.Page.Children.Remove(Line2);
                Drawer.Page.Children.Remove(Line3);
                Drawer.Page.Children.Remove(Line4);
                Drawer.Page.Children.Remove(Line5);
                Drawer.Page.Children.Remove(Line6);
                Drawer.Page.Children.Remove(Line7);
                Drawer.Page.Children.Remove(Line8);
                Drawer.Page.Children.Remove(Line9);
                Drawer.Page.Children.Remove(Line10);
                Drawer.Page.Children.Remove(Line11);
                Drawer.Page.Children.Remove(Line12);
                #endregion
            }
        }

        /// <summary>
        /// Moves the shifted copy of the base with the pointer: only e.Y is used, so the cube is
        /// extruded straight up or down, and the joining edges and height mark follow. It needs
        /// CreateLine to have run and IsDrawing to be set.
        /// </summary>
        public void UpdateLine(Point e)
        {
            // Rotations are set on every call before the guard, so they apply even when the method
            // returns early; 90° turns the height label to read along its vertical edge.
            txt3.LayoutTransform = new RotateTransform
            {
                Angle = 90,
                CenterX = 0,
                CenterY = 0
            };
            txt2.LayoutTransform = new RotateTransform
            {
                Angle = -46,
                CenterX = 0,
                CenterY = 0
            };
            try
            {
                // Line9 stays null until CreateLine runs; IsDrawing is cleared by timeCycle.
                if (Line9 == null || !IsDrawing)
                {
                    return;
                }

                // Offset = Line1.Y2 − e.Y, the pointer's height above the base corner near the
                // start point. Every shifted edge is its base edge moved up by that offset.
                // Example: Line1.Y2 = 300 and e.Y = 220 give 80, so each shifted edge lies 80
                // above its base edge; e.Y = 350 gives −50 and the copy drops below the base.
                Line9.X1 = Line1.X1;
                Line9.Y1 = Line1.Y1 - ((Line1.Y2) - e.Y);
                Line9.X2 = Line1.X2;
                Line9.Y2 = Line1.Y2 - ((Line1.Y2) - e.Y);

                Line10.X1 = Line2.X1;
                Line10.Y1 = Line2.Y1 - ((Line1.Y2) - e.Y);
                Line10.X2 = Line2.X2;
                Line10.Y2 = Line2.Y2 - ((Line1.Y2) - e.Y);

                Line11.X1 = Line3.X1;
                Line11.Y1 = Line3.Y1 - ((Line1.Y2) - e.Y);
                Line11.X2 = Line3.X2;
                Line11.Y2 = Line3.Y2 - ((Line1.Y2) - e.Y);

                Line12.X1 = Line4.X1;
                Line12.Y1 = Line4.Y1 - ((Line1.Y2) - e.Y);
                Line12.X2 = Line4.X2;
                Line12.Y2 = Line4.Y2 - ((Line1.Y2) - e.Y);
                // The base edges are already trimmed, so each adjacent pair meets at its shared
                // endpoint and these values equal the corners Update found.
                intP12 = Intersect(Line1, Line2);
                intP14 = Intersect(Line1, Line4);
                intP23 = Intersect(Line2, Line3);
                intP34 = Intersect(Line3, Line4);

                // Corners of the shifted copy: intP910 matches intP12, intP1011 intP23, intP1112
                // intP34 and intP129 intP14, each moved by the same offset.
                intP910 = Intersect(Line9, Line10);
                intP1011 = Intersect(Line10, Line11);
                intP1112 = Intersect(Line11, Line12);
                intP129 = Intersect(Line12, Line9);

                //update size
                E5.X1 = intP910.X;
                // E5–E8 store those corners the same way E1–E4 store the base ones: only X1/Y1
                // carry data.
                E5.Y1 = intP910.Y;

                E5.X2 = intP910.X + 5;
                E5.Y2 = intP910.Y + 5;

                E6.X1 = intP1011.X;
                E6.Y1 = intP1011.Y;

                E6.X2 = intP1011.X + 5;
                E6.Y2 = intP1011.Y + 5;

                E7.X1 = intP1112.X;
                E7.Y1 = intP1112.Y;

                E7.X2 = intP1112.X + 5;
                E7.Y2 = intP1112.Y + 5;

                E8.X1 = intP129.X;
                E8.Y1 = intP129.Y;


                E8.X2 = intP129.X + 5;
                E8.Y2 = intP129.Y + 5;

                //Update Line
                Line5.X1 = E1.X1;
                // Each joining edge runs from a base corner, read from its marker, to the matching
                // shifted corner: Line5 at intP12, Line6 at intP14, Line7 at intP23, Line8 at
                // intP34. Apart from rounding all four have the offset's absolute value as length.
                Line5.Y1 = E1.Y1;
                Line5.X2 = E5.X1;
                Line5.Y2 = E5.Y1;

                Line6.X1 = E2.X1;
                Line6.Y1 = E2.Y1;
                Line6.X2 = E8.X1;
                Line6.Y2 = E8.Y1;


                Line7.X1 = E3.X1;
                Line7.Y1 = E3.Y1;
                Line7.X2 = E6.X1;
                Line7.Y2 = E6.Y1;

                Line8.X1 = E55.X1;
                Line8.Y1 = E55.Y1;
                Line8.X2 = E7.X1;
                Line8.Y2 = E7.Y1;

                // Set on every move while the height is being dragged.
                Drawer.IsObjectCreating = true;

                // Combines the base quadrant with the direction of the shift: Line5.Y1 > Line5.Y2
                // means the shifted corner is above the base (codes ending in 1), smaller means
                // below (ending in 2); when the shift rounds to zero neither branch runs and
                // earlier values stay. In every mode pathSize3 goes on the vertical edge at the
                // rightmost base corner: intP34 in mode 1, intP23 in mode 2, the start point in
                // mode 3, intP12 in mode 4.
                switch (directionMode)
                {
                    case 1:
                        // Mode 1 raised: the copy is above, so the width mark and label move up by
                        // the height while the depth mark and label sit at the base.
                        if (Line5.Y1 > Line5.Y2)
                        {
                            directionModeFinal = 11;
                            Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                            Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                            var width = MathHelper.GetDistance(line1Start, line1End);

                            Point line5Start = new Point { X = Line5.X1, Y = Line5.Y1 };
                            Point line5End = new Point { X = Line5.X2, Y = Line5.Y2 };
                            var line5Length = MathHelper.GetDistance(line5Start, line5End);

                            // Height mark on the intP34 edge, moved up by its own length so it
                            // spans from the raised corner down to the base corner.
                            pathSize3.Height = line5Length;
                            pathSize3.Visibility = Visibility.Visible;
                            Canvas.SetLeft(pathSize3, Canvas.GetLeft(Drawing) + 13 + Math.Abs(Line2.X2 - Line2.X1));
                            Canvas.SetTop(pathSize3, Canvas.GetTop(Drawing) + 5 - line5Length - Math.Abs(Line2.Y2 - Line2.Y1));

                            txt3.Text = MathHelper.ConvertLength(line5Length, "0.0").ToString();
                            Canvas.SetLeft(txt3, Canvas.GetLeft(Drawing) + 15 + Math.Abs(Line2.X2 - Line2.X1));
                            Canvas.SetTop(txt3, Canvas.GetTop(Drawing) - 5 + line5Length / 2 - line5Length - Math.Abs(Line2.Y2 - Line2.Y1));

                            // Width mark raised by the extrusion on top of its far-edge offset, so
                            // it stays above the upper face.
                            Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - Math.Abs(Line5.Y2 - Line5.Y1) - Math.Abs(Line2.Y2 - Line2.Y1) - 10 - Math.Abs(Line1.Y2 - Line1.Y1));
                            Canvas.SetTop(txt1, Canvas.GetTop(Drawing) - Math.Abs(Line5.Y2 - Line5.Y1) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 20 - Math.Abs(Line1.Y2 - Line1.Y1));

                            //expand path
                            Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1));

                            Canvas.SetTop(txt2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) / 2 - 5);
                        }
                        else if (Line5.Y1 < Line5.Y2)
                        {
                            // Mode 1 lowered: the height mark starts at the base corner and hangs
                            // down, the width mark keeps its base position, and the depth mark and
                            // label move down by the extrusion to sit below the lower face.
                            directionModeFinal = 12;
                            Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                            Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                            var width = MathHelper.GetDistance(line1Start, line1End);

                            Point line5Start = new Point { X = Line5.X1, Y = Line5.Y1 };
                            Point line5End = new Point { X = Line5.X2, Y = Line5.Y2 };
                            var line5Length = MathHelper.GetDistance(line5Start, line5End);

                            pathSize3.Height = line5Length;
                            pathSize3.Visibility = Visibility.Visible;
                            Canvas.SetLeft(pathSize3, Canvas.GetLeft(Drawing) + 13 + Math.Abs(Line2.X2 - Line2.X1));
                            Canvas.SetTop(pathSize3, Canvas.GetTop(Drawing) + 5 - Math.Abs(Line2.Y2 - Line2.Y1));

                            txt3.Text = MathHelper.ConvertLength(line5Length, "0.0").ToString();
                            Canvas.SetLeft(txt3, Canvas.GetLeft(Drawing) + 15 + Math.Abs(Line2.X2 - Line2.X1));
                            Canvas.SetTop(txt3, Canvas.GetTop(Drawing) - 5 + line5Length / 2 - Math.Abs(Line2.Y2 - Line2.Y1));

                            Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) - Math.Abs(Line1.Y2 - Line1.Y1) - 10);
                            Canvas.SetTop(txt1, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) - Math.Abs(Line1.Y2 - Line1.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 18);

                            //expand path
                            Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + Math.Abs(Line5.Y2 - Line5.Y1) - Math.Abs(Line2.Y2 - Line2.Y1));

                            Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line5.Y2 - Line5.Y1) - Math.Abs(Line2.Y2 - Line2.Y1) / 2);
                        }
                        break;
                    case 2:
                        // Mode 2 raised: height mark on the intP23 edge, moved up by its own
                        // length; width mark and label rise by the extrusion.
                        if (Line5.Y1 > Line5.Y2)
                        {
                            directionModeFinal = 21;
                            Point line5Start = new Point { X = Line5.X1, Y = Line5.Y1 };
                            Point line5End = new Point { X = Line5.X2, Y = Line5.Y2 };
                            var line5Length = MathHelper.GetDistance(line5Start, line5End);

                            pathSize3.Height = line5Length;
                            pathSize3.Visibility = Visibility.Visible;
                            Canvas.SetLeft(pathSize3, Canvas.GetLeft(Drawing) + Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) + 15);
                            Canvas.SetTop(pathSize3, Canvas.GetTop(Drawing) - Math.Abs(Line5.Y2 - Line5.Y1) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1 - 3));

                            txt3.Text = MathHelper.ConvertLength(line5Length, "0.0").ToString();
                            Canvas.SetLeft(txt3, Canvas.GetLeft(Drawing) + Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) + 15);
                            Canvas.SetTop(txt3, Canvas.GetTop(Drawing) - Math.Abs(Line5.Y2 - Line5.Y1) / 2 - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) - 5);

                            //expand path
                            Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - Math.Abs(Line5.Y2 - Line5.Y1) - Math.Abs(Line2.Y2 - Line2.Y1) - 10);
                            Canvas.SetTop(txt1, Canvas.GetTop(Drawing) - Math.Abs(Line5.Y2 - Line5.Y1) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 20);


                            //expand path

                            Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1));

                            Canvas.SetTop(txt2, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) / 2 + Math.Abs(Line1.Y2 - Line1.Y1));
                        }
                        else if (Line5.Y1 < Line5.Y2)
                        {
                            // Mode 2 lowered: the width mark stays near the base while the depth
                            // mark drops by line5Length plus 8 below it.
                            directionModeFinal = 22;

                            //expand path
                            Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) - 8);

                            Canvas.SetTop(txt1, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 17);

                            Point line5Start = new Point { X = Line5.X1, Y = Line5.Y1 };
                            Point line5End = new Point { X = Line5.X2, Y = Line5.Y2 };
                            var line5Length = MathHelper.GetDistance(line5Start, line5End);

                            pathSize3.Height = line5Length;
                            pathSize3.Visibility = Visibility.Visible;
                            Canvas.SetLeft(pathSize3, Canvas.GetLeft(Drawing) + Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) + 15);
                            Canvas.SetTop(pathSize3, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1));

                            txt3.Text = MathHelper.ConvertLength(line5Length, "0.0").ToString();
                            Canvas.SetLeft(txt3, Canvas.GetLeft(Drawing) + Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line2.X2 - Line2.X1) + 15);
                            Canvas.SetTop(txt3, Canvas.GetTop(Drawing) - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + line5Length / 2);

                            //expand path
                            Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + 8 + line5Length - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1));

                            Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line2.Y2 - Line2.Y1) / 2 + 13 + line5Length - Math.Abs(Line2.Y2 - Line2.Y1) + Math.Abs(Line1.Y2 - Line1.Y1));
                        }
                        break;
                    // Mode 3: the height mark is on the vertical edge through the start point
                    // itself, so its left is a fixed 13 right of Drawing.
                    case 3:
                        if (Line5.Y1 > Line5.Y2)
                        {
                            directionModeFinal = 31;
                            Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                            Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                            var width = MathHelper.GetDistance(line1Start, line1End);

                            Point line5Start = new Point { X = Line5.X1, Y = Line5.Y1 };
                            Point line5End = new Point { X = Line5.X2, Y = Line5.Y2 };
                            var line5Length = MathHelper.GetDistance(line5Start, line5End);

                            pathSize3.Height = line5Length;
                            pathSize3.Visibility = Visibility.Visible;
                            Canvas.SetLeft(pathSize3, Canvas.GetLeft(Drawing) + 13);
                            Canvas.SetTop(pathSize3, Canvas.GetTop(Drawing) + 5 - line5Length);

                            txt3.Text = MathHelper.ConvertLength(line5Length, "0.0").ToString();
                            Canvas.SetLeft(txt3, Canvas.GetLeft(Drawing) + 15);
                            Canvas.SetTop(txt3, Canvas.GetTop(Drawing) - 5 + line5Length / 2 - line5Length);

                            // Raised case keeps the depth mark at the base; the width mark and
                            // label rise by line5Length.
                            Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + 8);
                            Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line2.Y2 - Line2.Y1) / 2 + 13);

                            Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - 15 - line5Length - Math.Abs(Line1.Y2 - Line1.Y1));
                            Canvas.SetTop(txt1, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25 - line5Length - Math.Abs(Line1.Y2 - Line1.Y1));
                        }
                        else if (Line5.Y1 < Line5.Y2)
                        {
                            // Lowered case: the height mark starts at the start point and the
                            // depth mark drops by line5Length.
                            directionModeFinal = 32;

                            Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                            Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                            var width = MathHelper.GetDistance(line1Start, line1End);

                            Point line5Start = new Point { X = Line5.X1, Y = Line5.Y1 };
                            Point line5End = new Point { X = Line5.X2, Y = Line5.Y2 };
                            var line5Length = MathHelper.GetDistance(line5Start, line5End);

                            pathSize3.Height = line5Length;
                            pathSize3.Visibility = Visibility.Visible;
                            Canvas.SetLeft(pathSize3, Canvas.GetLeft(Drawing) + 13);
                            Canvas.SetTop(pathSize3, Canvas.GetTop(Drawing) + 5);

                            txt3.Text = MathHelper.ConvertLength(line5Length, "0.0").ToString();
                            Canvas.SetLeft(txt3, Canvas.GetLeft(Drawing) + 15);
                            Canvas.SetTop(txt3, Canvas.GetTop(Drawing) - 5 + line5Length / 2);

                            Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + 8 + line5Length);
                            Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line2.Y2 - Line2.Y1) / 2 + 13 + line5Length);

                            Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - 15 - Math.Abs(Line1.Y2 - Line1.Y1));
                            Canvas.SetTop(txt1, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25 - Math.Abs(Line1.Y2 - Line1.Y1));
                        }
                        break;
                    // Mode 4: the height mark is on the intP12 edge, 10 right of the start point
                    // plus the width, at intP12's height.
                    case 4:
                        if (Line5.Y1 > Line5.Y2)
                        {
                            directionModeFinal = 41;
                            Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                            Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                            var width = MathHelper.GetDistance(line1Start, line1End);

                            Point line5Start = new Point { X = Line5.X1, Y = Line5.Y1 };
                            Point line5End = new Point { X = Line5.X2, Y = Line5.Y2 };
                            var line5Length = MathHelper.GetDistance(line5Start, line5End);

                            pathSize3.Height = line5Length;
                            pathSize3.Visibility = Visibility.Visible;
                            Canvas.SetLeft(pathSize3, Canvas.GetLeft(Drawing) + width + 10);
                            Canvas.SetTop(pathSize3, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + 5 - line5Length);

                            txt3.Text = MathHelper.ConvertLength(line5Length, "0.0").ToString();
                            Canvas.SetLeft(txt3, Canvas.GetLeft(Drawing) + width + 15);
                            Canvas.SetTop(txt3, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) - 5 + line5Length / 2 - line5Length);

                            Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + 8);
                            // Mode 4 also rewrites txt2's Left, 10 right of where Update put it.
                            Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + width + 18 - Math.Abs(Line2.X2 - Line2.X1) / 2 - 10);
                            Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + Math.Abs(Line2.Y2 - Line2.Y1) / 2);

                            Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - 15 - line5Length);
                            Canvas.SetTop(txt1, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25 - line5Length);
                        }
                        else if (Line5.Y1 < Line5.Y2)
                        {
                            directionModeFinal = 42;

                            Point line1Start = new Point { X = Line1.X1, Y = Line1.Y1 };
                            Point line1End = new Point { X = Line1.X2, Y = Line1.Y2 };
                            var width = MathHelper.GetDistance(line1Start, line1End);

                            Point line5Start = new Point { X = Line5.X1, Y = Line5.Y1 };
                            Point line5End = new Point { X = Line5.X2, Y = Line5.Y2 };
                            var line5Length = MathHelper.GetDistance(line5Start, line5End);

                            pathSize3.Height = line5Length;
                            pathSize3.Visibility = Visibility.Visible;
                            Canvas.SetLeft(pathSize3, Canvas.GetLeft(Drawing) + width + 10);
                            Canvas.SetTop(pathSize3, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + 5);

                            txt3.Text = MathHelper.ConvertLength(line5Length, "0.0").ToString();
                            Canvas.SetLeft(txt3, Canvas.GetLeft(Drawing) + width + 15);
                            Canvas.SetTop(txt3, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) - 5 + line5Length / 2);

                            Canvas.SetTop(pathSize2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + 8 + line5Length);
                            Canvas.SetTop(txt2, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) + Math.Abs(Line2.Y2 - Line2.Y1) / 2 + 8 + line5Length - 10);
                            Canvas.SetLeft(txt2, Canvas.GetLeft(Drawing) + width + 18 - Math.Abs(Line2.X2 - Line2.X1) / 2 - 13);

                            Canvas.SetTop(pathSize1, Canvas.GetTop(Drawing) - 15);
                            Canvas.SetTop(txt1, Canvas.GetTop(Drawing) + Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25);
                        }
                        break;
                }
            }
            catch (Exception)
            {
                #region DeleteTempLine
                // A failure while extruding takes all twelve preview lines off the page; markers,
                // size marks and labels stay.
                Drawer.Page.Children.Remove(Line1);
                Drawer.Page.Children.Remove(Line2);
                Drawer.Page.Children.Remove(Line3);
                Drawer.Page.Children.Remove(Line4);
                Drawer.Page.Children.Remove(Line5);
                Drawer.Page.Children.Remove(Line6);
                Drawer.Page.Children.Remove(Line7);
                Drawer.Page.Children.Remove(Line8);
                Drawer.Page.Children.Remove(Line9);
                Drawer.Page.Children.Remove(Line10);
                Drawer.Page.Children.Remove(Line11);
                Drawer.Page.Children.Remove(Line12);
                #endregion
            }
        }
        #region Feature method 
        /// <summary>
        /// Removes the temporary lines and builds the final cube element.
        /// </summary>
        public void Finish()
        {
            // The whole build runs inside a try whose catch discards any exception, so a failure
            // part-way leaves the page with whatever had already been removed or added.
            try
            {
                // Every preview element leaves the page first. The size marks and labels must be
                // detached here because they are added to the new canvas below, and a WPF element
                // can have only one parent.
                Drawer.Page.Children.Remove(Line1);
                Drawer.Page.Children.Remove(Line2);
                Drawer.Page.Children.Remove(Line3);
                Drawer.Page.Children.Remove(Line4);
                Drawer.Page.Children.Remove(Line5);
                Drawer.Page.Children.Remove(Line6);
                Drawer.Page.Children.Remove(Line7);
                Drawer.Page.Children.Remove(Line8);
                Drawer.Page.Children.Remove(Line9);
                Drawer.Page.Children.Remove(Line10);
                Drawer.Page.Children.Remove(Line11);
                Drawer.Page.Children.Remove(Line12);

                Drawer.Page.Children.Remove(E1);
                Drawer.Page.Children.Remove(E2);
                Drawer.Page.Children.Remove(E3);
                Drawer.Page.Children.Remove(E4);
                Drawer.Page.Children.Remove(E5);

                Drawer.Page.Children.Remove(E55);
                Drawer.Page.Children.Remove(E6);
                Drawer.Page.Children.Remove(E7);
                Drawer.Page.Children.Remove(E8);


                Drawer.Page.Children.Remove(txt1);
                Drawer.Page.Children.Remove(txt2);
                Drawer.Page.Children.Remove(txt3);
                Drawer.Page.Children.Remove(pathSize1);
                Drawer.Page.Children.Remove(pathSize2);
                Drawer.Page.Children.Remove(pathSize3);
                // Line5 is null when CreateLine never ran; there is then no cube to build, and the
                // method ends with the preview gone and no control added.
                if (Line5 == null)
                {
                    return;
                }

                #region Add new line.
                // contentControl, grid and the canvas made below become the single element
                // standing for the finished cube.
                contentControl = new ContentControl();
                pathGeometry = new PathGeometry();
                pathFigures = new PathFigure();
                Grid grid = new Grid();

                // All 24 endpoints of the twelve edges feed the bounding box.
                List<Point> lstPoint = new List<Point>();

                ListLine = new List<Line>();

                ListLine.Add(Line1);
                ListLine.Add(Line2);
                ListLine.Add(Line3);
                ListLine.Add(Line4);
                ListLine.Add(Line5);
                ListLine.Add(Line6);
                ListLine.Add(Line7);
                ListLine.Add(Line8);
                ListLine.Add(Line9);
                ListLine.Add(Line10);
                ListLine.Add(Line11);
                ListLine.Add(Line12);

                foreach (var item in ListLine)
                {
                    lstPoint.Add(new Point { X = item.X1, Y = item.Y1 });
                    lstPoint.Add(new Point { X = item.X2, Y = item.Y2 });
                }

                // bottom is the smallest Y, highest on screen, and top the largest Y; left and
                // right are the X extremes.
                double bottom = lstPoint.Min(p => p.Y);
                double top = lstPoint.Max(p => p.Y);
                double left = lstPoint.Min(p => p.X);
                double right = lstPoint.Max(p => p.X);

                // Every endpoint is reflected into the box's local frame: X becomes right − X and
                // Y becomes top − Y, so values run from 0 to right − left and 0 to top − bottom.
                // Example: right = 500 and top = 400 turn a corner at (450, 380) into (50, 20).
                // This is a half turn; the wireframe is symmetric about its centre, so apart from
                // rounding the outline matches the original shifted by (−left, −bottom).
                Line1.X1 = right - Line1.X1;
                Line1.X2 = right - Line1.X2;

                Line2.X1 = right - Line2.X1;
                Line2.X2 = right - Line2.X2;

                Line3.X1 = right - Line3.X1;
                Line3.X2 = right - Line3.X2;

                Line4.X1 = right - Line4.X1;
                Line4.X2 = right - Line4.X2;

                Line5.X1 = right - Line5.X1;
                Line5.X2 = right - Line5.X2;

                Line6.X1 = right - Line6.X1;
                Line6.X2 = right - Line6.X2;

                Line7.X1 = right - Line7.X1;
                Line7.X2 = right - Line7.X2;

                Line8.X1 = right - Line8.X1;
                Line8.X2 = right - Line8.X2;

                Line9.X1 = right - Line9.X1;
                Line9.X2 = right - Line9.X2;

                Line10.X1 = right - Line10.X1;
                Line10.X2 = right - Line10.X2;

                Line11.X1 = right - Line11.X1;
                Line11.X2 = right - Line11.X2;

                Line12.X1 = right - Line12.X1;
                Line12.X2 = right - Line12.X2;

                // Y is reflected against top, the largest Y, so the lowest point on screen maps to
                // 0.
                Line1.Y1 = top - Line1.Y1;
                Line1.Y2 = top - Line1.Y2;

                Line2.Y1 = top - Line2.Y1;
                Line2.Y2 = top - Line2.Y2;

                Line3.Y1 = top - Line3.Y1;
                Line3.Y2 = top - Line3.Y2;

                Line4.Y1 = top - Line4.Y1;
                Line4.Y2 = top - Line4.Y2;

                Line5.Y1 = top - Line5.Y1;
                Line5.Y2 = top - Line5.Y2;

                Line6.Y1 = top - Line6.Y1;
                Line6.Y2 = top - Line6.Y2;

                Line7.Y1 = top - Line7.Y1;
                Line7.Y2 = top - Line7.Y2;

                Line8.Y1 = top - Line8.Y1;
                Line8.Y2 = top - Line8.Y2;

                Line9.Y1 = top - Line9.Y1;
                Line9.Y2 = top - Line9.Y2;

                Line10.Y1 = top - Line10.Y1;
                Line10.Y2 = top - Line10.Y2;

                Line11.Y1 = top - Line11.Y1;
                Line11.Y2 = top - Line11.Y2;

                Line12.Y1 = top - Line12.Y1;
                Line12.Y2 = top - Line12.Y2;

                // Holds the size marks in the same local frame as the reflected edges; the grid
                // layers it over both outlines.
                var canvas = new Canvas();
                // Repositions the six size elements in local coordinates by base quadrant.
                // pathSize3, txt3 and txt2 use the same formulas in every case; only the width and
                // depth marks differ. With directionMode still 0 the default leaves their previous
                // page positions in place.
                switch (directionMode)
                {
                    case 1:
                        Canvas.SetLeft(pathSize1, Line1.X1-Math.Abs(Line1.X1- Line1.X2)+10);
                        Canvas.SetTop(pathSize1,- 15);
                        Canvas.SetLeft(txt1, Line1.X1- Math.Abs(Line1.X1 - Line1.X2) + Math.Abs(Line1.X1 - Line1.X2) / 2);
                        Canvas.SetTop(txt1, Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25);

                        Canvas.SetLeft(pathSize3, Line10.X1  + Line1.X2 + 12);
                        Canvas.SetTop(pathSize3, Math.Abs(Line1.Y1 - Line1.Y2) + 5);
                        Canvas.SetLeft(txt3, Line10.X1 + Line1.X2 + 15);
                        Canvas.SetTop(txt3, Math.Abs(Line1.Y1 - Line1.Y2) - 5 + Math.Abs(Line5.Y2 - Line5.Y1) / 2);

                        Canvas.SetLeft(pathSize2, Math.Abs(Line1.X2 - Line1.X1) + 18);
                        Canvas.SetTop(pathSize2, Math.Abs(Line5.Y2 - Line5.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + 8);
                        Canvas.SetLeft(txt2, Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line10.X2 - Line10.X1) / 2 + 5);
                        Canvas.SetTop(txt2, Math.Abs(Line5.Y2 - Line5.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + Math.Abs(Line10.Y2 - Line10.Y1) / 2 + 3);
                        break;
                    case 2:
                        Canvas.SetLeft(pathSize1, Line2.X1+Math.Abs(Line2.X2- Line2.X1)+10);
                        Canvas.SetTop(pathSize1, - 15);
                        Canvas.SetLeft(txt1, Math.Abs(Line2.X2 - Line2.X1) + Math.Abs(Line1.X2 - Line1.X1) / 2);
                        Canvas.SetTop(txt1, Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25);

                        Canvas.SetLeft(pathSize3, Line10.X1 + Line1.X2 + 12);
                        Canvas.SetTop(pathSize3, Math.Abs(Line1.Y1 - Line1.Y2) + 5);
                        Canvas.SetLeft(txt3, Line10.X1 + Line1.X2 + 15);
                        Canvas.SetTop(txt3, Math.Abs(Line1.Y1 - Line1.Y2) + Math.Abs(Line5.Y2 - Line5.Y1) / 2 - 5);

                        Canvas.SetLeft(pathSize2, Math.Abs(Line1.X2 - Line1.X1) + 15);
                        Canvas.SetTop(pathSize2, Math.Abs(Line5.Y2 - Line5.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + 10);
                        Canvas.SetLeft(txt2, Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line10.X2 - Line10.X1) / 2 + 5);
                        Canvas.SetTop(txt2, Math.Abs(Line5.Y2 - Line5.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + Math.Abs(Line10.Y2 - Line10.Y1) / 2 + 3);
                        break;
                    case 3:
                        Canvas.SetLeft(pathSize1, Line1.X1-Math.Abs(Line1.X1- Line1.X2)+Math.Abs(Line10.X1- Line10.X2)+10);
                        Canvas.SetTop(pathSize1, -15);
                        Canvas.SetLeft(txt1, Line1.X1- Math.Abs(Line1.X1 - Line1.X2) + Math.Abs(Line1.X1 - Line1.X2)/2 + Math.Abs(Line10.X1 - Line10.X2));
                        Canvas.SetTop(txt1, Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25);

                        Canvas.SetLeft(pathSize3, Line10.X1  + Line1.X2 + 12);
                        Canvas.SetTop(pathSize3, Math.Abs(Line1.Y1 - Line1.Y2) + 5);
                        Canvas.SetLeft(txt3, Line10.X1 + Line1.X2 + 15);
                        Canvas.SetTop(txt3, Math.Abs(Line1.Y1 - Line1.Y2) + Math.Abs(Line5.Y2 - Line5.Y1) / 2 - 5);
               
                        Canvas.SetLeft(pathSize2, Math.Abs(Line1.X2 - Line1.X1) + 15);
                        Canvas.SetTop(pathSize2, Math.Abs(Line5.Y2 - Line5.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + 10);
                        Canvas.SetLeft(txt2, Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line10.X2 - Line10.X1) / 2 + 5);
                        Canvas.SetTop(txt2, Math.Abs(Line5.Y2 - Line5.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + Math.Abs(Line10.Y2 - Line10.Y1) / 2 + 3);
                        break;
                    case 4:
                        Canvas.SetLeft(pathSize1, Line2.X1+10);
                        Canvas.SetTop(pathSize1,- 15);
                        Canvas.SetLeft(txt1, Line10.X1 + Line1.X2 / 2 - 5);
                        Canvas.SetTop(txt1, Math.Abs(Line1.Y2 - Line1.Y1) / 2 - 25);

                        Canvas.SetLeft(pathSize3, Line10.X1  + Line1.X2 + 12);
                        Canvas.SetTop(pathSize3, Math.Abs(Line1.Y1 - Line1.Y2) + 5);
                        Canvas.SetLeft(txt3, Line10.X1 + Line1.X2 + 15);
                        Canvas.SetTop(txt3, Math.Abs(Line1.Y1 - Line1.Y2) + Math.Abs(Line5.Y2 - Line5.Y1) / 2 - 5);

                        Canvas.SetLeft(pathSize2, Math.Abs(Line1.X2 - Line1.X1) + 15);
                        Canvas.SetTop(pathSize2, Math.Abs(Line5.Y2 - Line5.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + 10);
                        Canvas.SetLeft(txt2, Math.Abs(Line1.X2 - Line1.X1) + Math.Abs(Line10.X2 - Line10.X1) / 2 + 5);
                        Canvas.SetTop(txt2, Math.Abs(Line5.Y2 - Line5.Y1) + Math.Abs(Line1.Y2 - Line1.Y1) + Math.Abs(Line10.Y2 - Line10.Y1) / 2 + 3);
                        break;
                    default:
                        break;
                }

                // DottedPath takes the dashed edges; its dash pattern DottedSize (1.5 on, 2 off)
                // is measured in multiples of the stroke thickness, and its stroke comes from the
                // style's foreground.
                DottedPath = new Path();
                DottedPath.Stroke = StyleHelper.CurrentStyle.Foreground;
                DottedPath.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                DottedPath.Stretch = Stretch.Fill;
                DottedPath.Tag = this;
                DottedPath.Uid = Guid.NewGuid().ToString();

                DottedPath.StrokeDashArray = DottedSize;

                // A new Drawing replaces the placeholder from Create and carries the solid outline
                // in black with a new Uid.
                Drawing = new Path();
                Drawing.Stroke = new SolidColorBrush(Colors.Black);
                Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Drawing.Stretch = Stretch.Fill;
                Drawing.Tag = this;
                Drawing.Uid = Guid.NewGuid().ToString();

                pathGeometry = new PathGeometry();
                pathFigure = new PathFigure();
                pathFigureDotted = new PathFigure();
                // A single PolyLineSegment draws the solid edges as one connected stroke; points
                // repeat so the pen can come back along an edge already drawn rather than lifting.
                PolyLineSegment ps = new PolyLineSegment();
                ps.IsSmoothJoin = true;
                // Point order depends on directionModeFinal. Codes ending in 1 start at Line1.X2
                // and close the base loop Line1–Line4 first; codes ending in 2 start at Line9.X1
                // and close the shifted loop Line9–Line12 first, then visit joining edges. The
                // default leaves the figure at (0, 0) with no points, so nothing solid is drawn.
                switch (directionModeFinal)
                {
                    case 11:
                        pathFigure.StartPoint = new Point { X = Line1.X2, Y = Line1.Y2 };
                        ps.Points.Add(new Point { X = Line1.X1, Y = Line1.Y1 });
                        ps.Points.Add(new Point { X = Line2.X1, Y = Line2.Y1 });
                        ps.Points.Add(new Point { X = Line3.X1, Y = Line3.Y1 });
                        ps.Points.Add(new Point { X = Line4.X1, Y = Line4.Y1 });
                        ps.Points.Add(new Point { X = Line8.X1, Y = Line8.Y1 });
                        ps.Points.Add(new Point { X = Line8.X2, Y = Line8.Y2 });
                        ps.Points.Add(new Point { X = Line10.X1, Y = Line10.Y1 });
                        ps.Points.Add(new Point { X = Line7.X1, Y = Line7.Y1 });
                        ps.Points.Add(new Point { X = Line7.X2, Y = Line7.Y2 });
                        ps.Points.Add(new Point { X = Line10.X2, Y = Line10.Y2 });
                        ps.Points.Add(new Point { X = Line2.X2, Y = Line2.Y2 });
                        break;
                    case 12:
                        pathFigure.StartPoint = new Point { X = Line9.X1, Y = Line9.Y1 };
                        ps.Points.Add(new Point { X = Line10.X1, Y = Line10.Y1 });
                        ps.Points.Add(new Point { X = Line11.X1, Y = Line11.Y1 });
                        ps.Points.Add(new Point { X = Line12.X1, Y = Line12.Y1 });
                        ps.Points.Add(new Point { X = Line9.X1, Y = Line9.Y1 });
                        ps.Points.Add(new Point { X = Line2.X2, Y = Line2.Y2 });
                        ps.Points.Add(new Point { X = Line2.X1, Y = Line2.Y1 });
                        ps.Points.Add(new Point { X = Line7.X2, Y = Line7.Y2 });
                        ps.Points.Add(new Point { X = Line7.X1, Y = Line7.Y1 });
                        ps.Points.Add(new Point { X = Line3.X1, Y = Line3.Y1 });
                        ps.Points.Add(new Point { X = Line11.X1, Y = Line11.Y1 });
                        break;
                    case 21:
                        pathFigure.StartPoint = new Point { X = Line1.X2, Y = Line1.Y2 };
                        ps.Points.Add(new Point { X = Line1.X1, Y = Line1.Y1 });
                        ps.Points.Add(new Point { X = Line2.X1, Y = Line2.Y1 });
                        ps.Points.Add(new Point { X = Line3.X1, Y = Line3.Y1 });
                        ps.Points.Add(new Point { X = Line4.X1, Y = Line4.Y1 });
                        ps.Points.Add(new Point { X = Line8.X1, Y = Line8.Y1 });
                        ps.Points.Add(new Point { X = Line8.X2, Y = Line8.Y2 });
                        ps.Points.Add(new Point { X = Line10.X1, Y = Line10.Y1 });
                        ps.Points.Add(new Point { X = Line7.X1, Y = Line7.Y1 });
                        ps.Points.Add(new Point { X = Line7.X2, Y = Line7.Y2 });
                        ps.Points.Add(new Point { X = Line11.X1, Y = Line11.Y1 });

                        ps.Points.Add(new Point { X = Line12.X1, Y = Line12.Y1 });
                        ps.Points.Add(new Point { X = Line4.X1, Y = Line4.Y1 });
                        break;
                    case 22:
                        pathFigure.StartPoint = new Point { X = Line9.X1, Y = Line9.Y1 };
                        ps.Points.Add(new Point { X = Line10.X1, Y = Line10.Y1 });
                        ps.Points.Add(new Point { X = Line11.X1, Y = Line11.Y1 });
                        ps.Points.Add(new Point { X = Line12.X1, Y = Line12.Y1 });
                        ps.Points.Add(new Point { X = Line9.X1, Y = Line9.Y1 });
                        ps.Points.Add(new Point { X = Line9.X2, Y = Line9.Y2 });
                        ps.Points.Add(new Point { X = Line6.X1, Y = Line6.Y1 });
                        ps.Points.Add(new Point { X = Line8.X1, Y = Line8.Y1 });
                        ps.Points.Add(new Point { X = Line8.X2, Y = Line8.Y2 });

                        ps.Points.Add(new Point { X = Line8.X1, Y = Line8.Y1 });
                        ps.Points.Add(new Point { X = Line2.X1, Y = Line2.Y1 });
                        ps.Points.Add(new Point { X = Line10.X1, Y = Line10.Y1 });
                        break;
                    case 31:
                        pathFigure.StartPoint = new Point { X = Line1.X2, Y = Line1.Y2 };
                        ps.Points.Add(new Point { X = Line1.X1, Y = Line1.Y1 });
                        ps.Points.Add(new Point { X = Line2.X1, Y = Line2.Y1 });
                        ps.Points.Add(new Point { X = Line3.X1, Y = Line3.Y1 });
                        ps.Points.Add(new Point { X = Line4.X1, Y = Line4.Y1 });

                        ps.Points.Add(new Point { X = Line1.X2, Y = Line1.Y2 });
                        ps.Points.Add(new Point { X = Line6.X2, Y = Line6.Y2 });
                        ps.Points.Add(new Point { X = Line10.X2, Y = Line10.Y2 });



                        ps.Points.Add(new Point { X = Line1.X1, Y = Line1.Y1 });
                        ps.Points.Add(new Point { X = Line9.X1, Y = Line9.Y1 });
                        ps.Points.Add(new Point { X = Line10.X1, Y = Line10.Y1 });
                        ps.Points.Add(new Point { X = Line2.X1, Y = Line2.Y1 });
                        break;
                    case 32:
                        pathFigure.StartPoint = new Point { X = Line9.X1, Y = Line9.Y1 };
                        ps.Points.Add(new Point { X = Line10.X1, Y = Line10.Y1 });
                        ps.Points.Add(new Point { X = Line11.X1, Y = Line11.Y1 });
                        ps.Points.Add(new Point { X = Line12.X1, Y = Line12.Y1 });
                        ps.Points.Add(new Point { X = Line9.X1, Y = Line9.Y1 });
                        ps.Points.Add(new Point { X = Line9.X2, Y = Line9.Y2 });
                        ps.Points.Add(new Point { X = Line6.X1, Y = Line6.Y1 });

                        ps.Points.Add(new Point { X = Line1.X1, Y = Line1.Y1 });
                        ps.Points.Add(new Point { X = Line9.X1, Y = Line9.Y1 });
                        ps.Points.Add(new Point { X = Line1.X1, Y = Line1.Y1 });
                        ps.Points.Add(new Point { X = Line2.X1, Y = Line2.Y1 });
                        ps.Points.Add(new Point { X = Line10.X1, Y = Line10.Y1 });
                        break;
                    case 41:
                        pathFigure.StartPoint = new Point { X = Line1.X2, Y = Line1.Y2 };
                        ps.Points.Add(new Point { X = Line1.X1, Y = Line1.Y1 });
                        ps.Points.Add(new Point { X = Line2.X1, Y = Line2.Y1 });
                        ps.Points.Add(new Point { X = Line3.X1, Y = Line3.Y1 });
                        ps.Points.Add(new Point { X = Line4.X1, Y = Line4.Y1 });
                        ps.Points.Add(new Point { X = Line4.X2, Y = Line4.Y2 });
                        ps.Points.Add(new Point { X = Line8.X2, Y = Line8.Y2 });
                        ps.Points.Add(new Point { X = Line12.X1, Y = Line12.Y1 });
                        ps.Points.Add(new Point { X = Line1.X2, Y = Line1.Y2 });
                        ps.Points.Add(new Point { X = Line12.X1, Y = Line12.Y1 });
                        ps.Points.Add(new Point { X = Line9.X1, Y = Line9.Y1 });
                        ps.Points.Add(new Point { X = Line2.X2, Y = Line2.Y2 });
                        break;
                    case 42:
                        pathFigure.StartPoint = new Point { X = Line9.X1, Y = Line9.Y1 };
                        ps.Points.Add(new Point { X = Line10.X1, Y = Line10.Y1 });
                        ps.Points.Add(new Point { X = Line11.X1, Y = Line11.Y1 });
                        ps.Points.Add(new Point { X = Line12.X1, Y = Line12.Y1 });
                        ps.Points.Add(new Point { X = Line9.X1, Y = Line9.Y1 });
                        ps.Points.Add(new Point { X = Line1.X1, Y = Line1.Y1 });
                        ps.Points.Add(new Point { X = Line1.X2, Y = Line1.Y2 });
                        ps.Points.Add(new Point { X = Line6.X2, Y = Line6.Y2 });

                        ps.Points.Add(new Point { X = Line6.X1, Y = Line6.Y1 });
                        ps.Points.Add(new Point { X = Line3.X1, Y = Line3.Y1 });
                        ps.Points.Add(new Point { X = Line8.X2, Y = Line8.Y2 });
                        break;
                    default:
                        break;
                }
                // The figure is not marked closed, so only the listed points are joined.
                pathFigure.Segments.Add(ps);
                pathGeometry.Figures.Add(pathFigure);
                Drawing.Data = pathGeometry;

                // The dashed figure is the same for every mode, 21 LineSegments at indices 0–20.
                // From intP14 the pen runs Line1, Line2, Line3, Line4 (0–3), two zero-length steps
                // (4, 5), up Line6 (6), round the shifted face Line9, Line10, Line11, Line12
                // (7–11, with 10 zero-length), back along Line12 (12), Line8 (13), zero steps (14,
                // 15), Line3 again (16), Line7 (17), a near-zero step (18), Line10 (19) and Line5
                // (20).
                pathFigureDotted.StartPoint = new Point { X = Line4.X1, Y = Line4.Y1 };


                //conner
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line2.X2, Y = Line2.Y2 }, true) { IsSmoothJoin = true, IsStroked=false });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line2.X1, Y = Line2.Y1 }, true) { IsSmoothJoin = true });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line3.X1, Y = Line3.Y1 }, true) { IsSmoothJoin = true });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line4.X1, Y = Line4.Y1 }, true) { IsSmoothJoin = true });


                // Line6.X1 is the corner Line4 has just reached, so indices 4 and 5 draw nothing;
                // they still hold places that the index-based switch below counts on.
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line6.X1, Y = Line6.Y1 }, true) { IsSmoothJoin = true});
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line6.X1, Y = Line6.Y1 }, true) { IsSmoothJoin = true });
                
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line6.X2, Y = Line6.Y2 }, true) { IsSmoothJoin = true });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line9.X1, Y = Line9.Y1 }, true) { IsSmoothJoin = true });

                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line10.X1, Y = Line10.Y1 }, true) { IsSmoothJoin = true });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line11.X1, Y = Line11.Y1 }, true) { IsSmoothJoin = true });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line12.X2, Y = Line12.Y2 },true) { IsSmoothJoin = true });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line12.X1, Y = Line12.Y1 }, true) { IsSmoothJoin = true });

                // Indices 0, 12, 15 and 18 are created unstroked; an unstroked segment still moves
                // the pen, acting as a jump. Cases 12 and 22 switch 0 back on, and case 22 also
                // 18.
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line12.X2, Y = Line12.Y2 }, true) { IsSmoothJoin = true,IsStroked=false });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line8.X1, Y = Line8.Y1 }, true) { IsSmoothJoin = true });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line3.X1, Y = Line3.Y1 }, true) { IsSmoothJoin = true });




                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line3.X1, Y = Line3.Y1 }, true) { IsSmoothJoin = true,IsStroked=false });

                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line7.X1, Y = Line7.Y1 }, true) { IsSmoothJoin = true });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line7.X2, Y = Line7.Y2 }, true) { IsSmoothJoin = true });
                
                
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line10.X1, Y = Line10.Y1 }, true) { IsSmoothJoin = true,IsStroked=false });
                
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line5.X2, Y = Line5.Y2 }, true) { IsSmoothJoin = true });
                pathFigureDotted.Segments.Add(new LineSegment(new Point { X = Line5.X1, Y = Line5.Y1 }, true) { IsSmoothJoin = true });

                // Per final code the dashed edges left are: 11 Line6, Line9, Line12 (the three
                // meeting at intP14's twin); 12 Line1, Line4, Line6 plus Line12; 21 Line5, Line9,
                // Line10; 22 Line1, Line2, Line5 plus Line9, Line10; 31 Line3, Line4, Line8 plus
                // Line11, Line12; 32 Line3, Line4, Line8; 41 Line2, Line3, Line7 plus Line10,
                // Line11; 42 Line2, Line3, Line7. A code outside its mode's inner cases keeps the
                // initial set.
                switch (directionMode)
                {
                    case 1:
                        switch (directionModeFinal)
                        {
                            // Leaves indices 6, 7 and 11 stroked.
                            case 11:
                                ((LineSegment)pathFigureDotted.Segments[0]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[1]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[2]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[3]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[4]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[5]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[8]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[9]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[10]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[12]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[13]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[14]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[15]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[16]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[17]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[18]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[19]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[20]).IsStroked = false;
                                break;
                            // Index 0 is switched on and 3, 6 and 11 are left alone, so those four
                            // stay stroked.
                            case 12:
                                ((LineSegment)pathFigureDotted.Segments[0]).IsStroked = true;
                                ((LineSegment)pathFigureDotted.Segments[1]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[2]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[4]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[5]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[7]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[8]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[9]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[10]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[12]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[13]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[14]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[15]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[16]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[17]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[18]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[19]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[20]).IsStroked = false;
                                break;
                        }
                        break;
                    case 2:
                        switch (directionModeFinal)
                        {
                            // Leaves indices 7, 19 and 20 stroked.
                            case 21:
                                ((LineSegment)pathFigureDotted.Segments[0]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[1]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[2]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[3]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[4]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[5]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[6]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[8]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[9]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[10]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[11]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[12]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[13]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[14]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[15]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[16]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[17]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[18]).IsStroked = false;
                                break;
                            // Switches 0, 1 and 18 on; with 7, 19 and 20 left alone, six indices
                            // stay stroked, though 18 has about zero length.
                            case 22:
                                ((LineSegment)pathFigureDotted.Segments[0]).IsStroked = true;
                                ((LineSegment)pathFigureDotted.Segments[1]).IsStroked = true;
                                ((LineSegment)pathFigureDotted.Segments[2]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[3]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[4]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[5]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[6]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[8]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[9]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[10]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[11]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[12]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[13]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[14]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[15]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[16]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[17]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[18]).IsStroked = true;
                                break;
                        }
                        break;
                    case 3:
                        switch (directionModeFinal)
                        {
                            // Leaves indices 3, 9, 11, 13 and 16 stroked.
                            case 31:
                                ((LineSegment)pathFigureDotted.Segments[0]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[1]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[2]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[4]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[5]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[6]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[7]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[8]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[10]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[12]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[14]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[15]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[17]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[18]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[19]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[20]).IsStroked = false;
                                break;
                            // Leaves indices 3, 13 and 16 stroked.
                            case 32:
                                ((LineSegment)pathFigureDotted.Segments[0]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[1]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[2]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[4]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[5]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[6]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[7]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[8]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[9]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[10]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[11]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[12]).IsStroked = false;


                                ((LineSegment)pathFigureDotted.Segments[14]).IsStroked = false;


                                ((LineSegment)pathFigureDotted.Segments[15]).IsStroked = false;


                                ((LineSegment)pathFigureDotted.Segments[17]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[18]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[19]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[20]).IsStroked = false;
                                break;
                        }
                        break;
                    case 4:
                        switch (directionModeFinal)
                        {
                            // Leaves indices 1, 9, 16, 17 and 19 stroked.
                            case 41:
                                ((LineSegment)pathFigureDotted.Segments[0]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[2]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[3]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[4]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[5]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[6]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[7]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[8]).IsStroked = false;


                                ((LineSegment)pathFigureDotted.Segments[10]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[11]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[12]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[13]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[14]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[15]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[18]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[20]).IsStroked = false;
                                break;
                            // Leaves indices 1, 16 and 17 stroked.
                            case 42:
                                ((LineSegment)pathFigureDotted.Segments[0]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[2]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[3]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[4]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[5]).IsStroked = false;

                                ((LineSegment)pathFigureDotted.Segments[6]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[7]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[8]).IsStroked = false;


                                ((LineSegment)pathFigureDotted.Segments[9]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[10]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[11]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[12]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[13]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[14]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[15]).IsStroked = false;


                                ((LineSegment)pathFigureDotted.Segments[18]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[19]).IsStroked = false;
                                ((LineSegment)pathFigureDotted.Segments[20]).IsStroked = false;
                                break;
                        }
                        break;
                }

                // A separate PathGeometry for the dashed figure; the solid one stays on Drawing.
                pathGeometry = new PathGeometry();
                pathGeometry.Figures.Add(pathFigureDotted);

                DottedPath.Data = pathGeometry;
                // Both paths stretch to fill the same grid cell, so each geometry's bounds are
                // scaled to the control's size.
                Drawing.Stretch = Stretch.Fill;

                DottedPath.Stretch = Stretch.Fill;

                // The six size elements, detached from the page above, join the canvas, which sits
                // over both outlines.
                canvas.Children.Add(pathSize1);
                canvas.Children.Add(txt1);
                canvas.Children.Add(pathSize3);
                canvas.Children.Add(txt3);
                canvas.Children.Add(pathSize2);
                canvas.Children.Add(txt2);
                // Grid children stack in order: dashed outline at the back, solid outline over it,
                // size canvas on top.
                grid.Children.Add(DottedPath);
                grid.Children.Add(Drawing);
                grid.Children.Add(canvas);

                // OwnedShape now refers to the final solid Path and OwnedControl to the container.
                OwnedShape = Drawing;
                contentControl.Content = grid;
                // The container takes the shape's Id as its Uid and links back to this object
                // through Tag.
                contentControl.Uid = this.Id;
                contentControl.Tag = this;
                OwnedControl = contentControl;
                // 10 units of padding on the box in each dimension: a box from x 100 to 400 and y
                // 50 to 250 gives a 310 × 210 control.
                contentControl.Width = right - left + 10;
                contentControl.Height = top - bottom + 10;

                // Placing the control at (left, bottom), the box's smallest X and Y, puts the
                // reflected outline back over the area where the preview was drawn.
                Canvas.SetLeft(contentControl, left);
                Canvas.SetTop(contentControl, bottom);
                Drawer.Page.Children.Add(contentControl);

                #endregion
                // Reset to false; ShowOrHideSize hides the six size elements when called with it
                // false.
                this.IsShowSize = false;
            }
            catch (Exception)
            {

            }
        }

        #region Pathguess function 

        /// <summary>
        /// Show or hide draw size.
        /// </summary>
        public override void ShowOrHideSize()
        {
            // Applies IsShowSize to all six size elements at once through a chained assignment;
            // Hidden keeps them in the visual tree.
            if (IsShowSize)
            {
                txt2.Visibility = txt1.Visibility = pathSize2.Visibility = pathSize1.Visibility = txt3.Visibility = pathSize3.Visibility = Visibility.Visible;
            }
            else
            {
                txt2.Visibility = txt1.Visibility = pathSize2.Visibility = pathSize1.Visibility = txt3.Visibility = pathSize3.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Update draw graphics.
        /// </summary>
        /// <param name="Height">
        /// The height.
        /// </param>
        /// <param name="Width">
        /// The width.
        /// </param>
        public override void UpdateByAdorner(double Height, double Width)
        {
            // Ratios are captured once, on the first call that finds pathSize3HeightScale at zero,
            // and every later call reuses them, so the marks scale from the layout Finish
            // produced. If pathSize3's height was zero the ratio stays zero and capture repeats on
            // each call; a zero Height or Width at capture makes the ratios infinite or NaN.
            if (pathSize3HeightScale == 0)
            {
                // Example: pathSize1.Width of 300 at an element Width of 400 gives 0.75; a later
                // Width of 200 makes the mark 150 wide and the label show ConvertLength of 150.
                pathSize1WidthScale = pathSize1.Width / Width;
                pathSize1TopScale = Canvas.GetTop(pathSize1) / Height;
                pathSize1LeftScale = Canvas.GetLeft(pathSize1) / Width;

                txt1TopScale = Canvas.GetTop(txt1) / Height; 
                txt1LeftScale = Canvas.GetLeft(txt1) / Width; 


                // This ratio is the depth mark's height over the element height.
                pathSize2HeightScale = pathSize2.Height / Height;
                // Top and Left ratios turn positions into fractions of the element, so each mark
                // keeps its relative place when the element grows or shrinks.
                pathSize2TopScale = Canvas.GetTop(pathSize2) / Height;
                pathSize2LeftScale = Canvas.GetLeft(pathSize2) / Width;

                txt2TopScale = Canvas.GetTop(txt2) / Height;
                txt2LeftScale = Canvas.GetLeft(txt2) / Width;

                // Example: a height mark 50 tall at Height 200 gives 0.25; at Height 300 it
                // becomes 75 and txt3 shows ConvertLength of 75.
                pathSize3HeightScale = pathSize3.Height / Height;
                pathSize3TopScale = Canvas.GetTop(pathSize3) / Height;
                pathSize3LeftScale = Canvas.GetLeft(pathSize3) / Width;

                txt3TopScale = Canvas.GetTop(txt3) / Height;
                txt3LeftScale = Canvas.GetLeft(txt3) / Width;
            }


            // Label text is recomputed from the scaled length, so it reports the resized edge
            // rather than the drawn one.
            txt3.Text = MathHelper.ConvertLength(Height * pathSize3HeightScale, "0.0").ToString();
            Canvas.SetTop(txt3, Height * txt3TopScale);
            Canvas.SetLeft(txt3, Width * txt3LeftScale);
            Canvas.SetTop(pathSize3, Height * pathSize3TopScale);
            Canvas.SetLeft(pathSize3, Width * pathSize3LeftScale);
            pathSize3.Height = Height * pathSize3HeightScale;

            // The width label scales with Width only, the height label with Height only.
            txt1.Text = MathHelper.ConvertLength(Width * pathSize1WidthScale, "0.0").ToString();
            Canvas.SetTop(txt1, Height * txt1TopScale);
            Canvas.SetLeft(txt1, Width * txt1LeftScale);
            Canvas.SetTop(pathSize1, Height * pathSize1TopScale);
            Canvas.SetLeft(pathSize1, Width * pathSize1LeftScale);
            pathSize1.Width = Width * pathSize1WidthScale;

            // The depth label's text is computed from Height times a ratio taken against Height,
            // and the mark itself is resized from Height.
            txt2.Text = MathHelper.ConvertLength(Height * pathSize2HeightScale, "0.0").ToString();
            // The −5 is applied to a fixed ratio on every call, so it does not pile up; at the
            // capture Height the label sits 5 above its position from Finish.
            Canvas.SetTop(txt2, Height * txt2TopScale - 5);
            Canvas.SetLeft(txt2, Width * txt2LeftScale);
            Canvas.SetTop(pathSize2, Height * pathSize2TopScale);
            Canvas.SetLeft(pathSize2, Width * pathSize2LeftScale);
            pathSize2.Height = Height * pathSize2HeightScale;
        }
        #endregion
        #endregion
        #endregion

        #region private method 
        /// <summary>
        /// Finds the point at the given angle and distance from a point.
        /// </summary>
        /// <param name="point1">point1</param>
        /// <returns>point2</returns>
        private Point FindTwoPointsBySlope(Point point1, double slope, int length)
        {
            // slope is used as an angle in radians: the result lies length units from point1 in
            // that direction, with Y growing downward. Example: point1 (100, 100) and length 1920
            // give (2020, 100) at angle 0 and about (1987, 453) at 0.185.
            double x = point1.X + length * Math.Cos(slope);
            double y = point1.Y + length * Math.Sin(slope);

            return new Point
            {
                X = x,
                Y = y
            };
        }
        /// <summary>
        /// Crossing point of the infinite lines through each Line's endpoints, from the form A·x +
        /// B·y = C solved by Cramer's rule. Example: a from (0, 0) to (10, 10) and b from (0, 10)
        /// to (10, 0) give A1 = 10, B1 = −10, C1 = 0, A2 = −10, B2 = −10, C2 = −100, a denominator
        /// of −200 and the point (5, 5).
        /// </summary>
        private Point Intersect(Line a, Line b)
        {
            // A and B come from the direction vector, so A·x + B·y equals C at both endpoints of
            // a; C is evaluated at the first one.
            var A1 = a.Y2 - a.Y1;
            var B1 = a.X1 - a.X2;
            var C1 = A1 * a.X1 + B1 * a.Y1;

            var A2 = b.Y2 - b.Y1;
            var B2 = b.X1 - b.X2;
            var C2 = A2 * b.X1 + B2 * b.Y1;

            // The denominator is the cross product of the two directions; it is zero for parallel
            // lines or a zero-length line.
            var denominator = A1 * B2 - A2 * B1;
            // With no single crossing the method returns (0, 0).
            if (denominator == 0)
            {
                return new Point(0d, 0d);
            }
            var x = (B2 * C1 - B1 * C2) / denominator;
            var y = (A1 * C2 - A2 * C1) / denominator;

            // Convert.ToInt32 rounds to the nearest integer, halves going to the even neighbour
            // (2.5 to 2, 3.5 to 4), so every corner holds whole units; a NaN or a value outside
            // the int range throws OverflowException.
            return new Point(Convert.ToInt32(x), Convert.ToInt32(y));
        }

        #endregion
    }
}
