/*
 * Builds a cylinder figure on the drawer's page canvas in stages driven by pointer input. Create
 * places a translucent ellipse, marker dots and hidden dimension markers at the press point.
 * Update sizes that ellipse from the horizontal distance to the pointer. CreateLine turns the
 * ellipse radii into vertical guide lines and a second cap ellipse, and UpdateLine stretches those
 * guides up or down to the pointer's height. Finish removes every guide and wraps a solid cylinder
 * outline, a dashed figure for the hidden cap half and the width and height labels into one
 * ContentControl, which UpdateByAdorner later rescales and relabels; DrawMinor sizes a fixed cap
 * and lets a timer tick run Finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using System.Windows.Threading;

using System.Runtime.InteropServices;
using System.Windows.Controls.Primitives;
using System.Diagnostics;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using DrawerLib.Helpers;

namespace DrawerLib.Drawers
{
    /// <summary>
    /// Cylinder shape whose creation steps share state through these fields. Finish reads back the
    /// cap radii, the guide lines' endpoints and visibility, and Drawing's page position, so Update
    /// and UpdateLine must have set them before Finish runs.
    /// </summary>
    public class ColumnShape : XShape, IShape, ICubeShape
    {
        /// <summary>
        /// Visible outline. It carries ellipseGeometry while the cap is being sized and is switched
        /// to pathGeometry in Finish, after which it sits at (0,0) inside grid rather than directly
        /// on the page.
        /// </summary>
        public Path Drawing;

        /// <summary>
        /// 起始点
        /// </summary>
        public Ellipse StartPointEllipse;
        /// <summary>
        /// 结束点
        /// </summary>
        public Ellipse EndPointEllipse;

        /// <summary>
        /// 底端椭圆
        /// </summary>
        public Ellipse BottomEllipse;

        /// <summary>
        /// Cap ellipse of the cylinder. Update sets its RadiusX and RadiusY, and CreateLine,
        /// UpdateLine and Finish reuse them as the cap size; UpdateByAdorner reads RadiusY once to
        /// derive ellipseScale.
        /// </summary>
        public EllipseGeometry ellipseGeometry;

        public GeometryGroup geometryGroup;

        /// <summary>
        /// Solid outline that Finish builds from pathFigures and assigns to Drawing.Data.
        /// </summary>
        public PathGeometry pathGeometry;

        public PathFigure pathFigures;

        /// <summary>
        /// 定位直线
        /// </summary>
        public Line CenterLine, RightPointUpLine, LeftPointUpLine, LeftPointDownLine, RightPointDownLine;

        /// <summary>
        /// Pointer position from the previous Update call; null until the first call, which seeds
        /// it with the current point.
        /// </summary>
        internal Point? LastPoint;

        /// <summary>
        /// Container created in Finish that holds grid and becomes OwnedControl; UpdateByAdorner
        /// applies each new size to it.
        /// </summary>
        public ContentControl contentControl;

        /// <summary>
        /// 长度标注线1
        /// </summary>
        public Path pathSize1;

        /// <summary>
        /// 长度标注线2
        /// </summary>
        public Path pathSize2;

        /// <summary>
        /// txt1 shows the cap width above the shape and txt2 the body height to its left; Update
        /// rotates txt2 by 270 degrees so it reads along the vertical marker.
        /// </summary>
        private TextBlock txt1, txt2;

        /// <summary>
        /// 是否绘制完成
        /// </summary>
        public bool IsFinishRoound;
        /// <summary>
        /// Canvas inside contentControl that stacks DottedPath, Drawing and the label canvas in
        /// that order, so the dashed edge is drawn underneath the solid outline.
        /// </summary>
        private Canvas grid;
        /// <summary>
        /// Dashed outline for the hidden half of one cap; its geometry spans the same bounds as the
        /// solid outline, so both stretch onto the same box.
        /// </summary>
        private Path DottedPath;

        private bool IsCreatedLine = false;   //判断辅助线是否已创建

        /// <summary>
        /// Timer that DrawMinor starts so that timeCycle runs about 100 ms later; timeCycle stops
        /// it on its first tick.
        /// </summary>
        DispatcherTimer readDataTimer = new DispatcherTimer();

        public Stopwatch stopWatch;     //时间计数器
        /// <summary>
        /// Width and height last applied to the finished shape; Finish copies them from Drawing,
        /// and UpdateByAdorner overwrites them on each resize.
        /// </summary>
        double nowWidth;
        double nowHeight;

        /// <summary>
        /// Ratio of the cap's vertical radius to the whole control height, captured on the first
        /// UpdateByAdorner call and reused so that the caps keep their share of the height through
        /// later resizes.
        /// </summary>
        double ellipseScale;
        /// <summary>
        /// Only stores the drawer; no visual element exists until Create is called.
        /// </summary>
        public ColumnShape(DrawerLib.Helpers.Drawer drawer)
            : base(drawer)
        {
            this.Drawer = drawer;
        }
        public Viewbox DottedPathViewbox { get; set; }

        /// <summary>
        /// Win32 call that moves the system cursor to screen coordinates X and Y; DrawMinor and
        /// SetPosition use it.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SetCursorPos")]
        private static extern bool SetCursorPos(int X, int Y);

        /// <summary>
        /// Starts a new column at point e, which becomes the centre of the top cap. It makes two 10
        /// by 10 marker dots, the translucent Drawing, two hidden dimension markers and two text
        /// labels, and adds all but the end marker to the page. It sets Drawer.IsObjectCreating,
        /// which timeCycle clears again.
        /// </summary>
        public void Create(Point e)
        {
            this.IsDrawing = true;
            this.StartPoint = e;

            this.StartPointEllipse = new Ellipse();
            this.StartPointEllipse.Fill = new SolidColorBrush(Colors.Black);
            this.StartPointEllipse.Width = 10;
            this.StartPointEllipse.Height = 10;
            this.StartPointEllipse.Stroke = new SolidColorBrush(Colors.Black);
            this.StartPointEllipse.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;

            this.EndPointEllipse = new Ellipse();
            this.EndPointEllipse.Fill = new SolidColorBrush(Colors.Black);
            this.EndPointEllipse.Width = 10;
            this.EndPointEllipse.Height = 10;
            this.EndPointEllipse.Stroke = new SolidColorBrush(Colors.Black);
            this.EndPointEllipse.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;

            this.Drawing = new Path();
            this.ellipseGeometry = new EllipseGeometry();
            this.Drawing.Data = ellipseGeometry;
            this.Drawing.Fill = StyleHelper.CurrentStyle.Background;
            this.Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            this.Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            // Opacity 0.2 leaves the page visible through the cap while it is being sized.
            this.Drawing.Opacity = 0.2;
            // Stretch.Fill scales the geometry to whatever box the element is given, which is what
            // lets Finish and UpdateByAdorner resize the shape by setting Width and Height alone.
            this.Drawing.Stretch = Stretch.Fill;
            // Tag links the element back to this shape object, and Uid gets a fresh GUID string.
            this.Drawing.Tag = this;
            this.Drawing.Uid = Guid.NewGuid().ToString();
            OwnedShape = Drawing;

            this.Style = new DrawerStyle(StyleHelper.CurrentStyle);
            Drawing.PreviewMouseLeftButtonDown += OnSelect;
            Drawing.StylusDown += OnErase;
            // Drawing and both markers start at e; the markers are shifted by half their 10-pixel
            // size so that their centres sit on e.
            Canvas.SetLeft(Drawing, e.X);
            Canvas.SetTop(Drawing, e.Y);
            Canvas.SetLeft(StartPointEllipse, e.X - 5);
            Canvas.SetTop(StartPointEllipse, e.Y - 5);
            Canvas.SetLeft(EndPointEllipse, e.X - 5);
            Canvas.SetTop(EndPointEllipse, e.Y - 5);

            // Only Drawing and the start marker go on the page now; CreateLine adds
            // EndPointEllipse.
            this.Drawer.Page.Children.Add(Drawing);
            this.Drawer.Page.Children.Add(StartPointEllipse);
            this.Drawer.IsObjectCreating = true;

            // Converts the style's path-markup strings into Geometry objects: ParallelLineData for
            // the horizontal width marker pathSize1 and VerticalLineData for the vertical height
            // marker pathSize2.
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(Geometry));

            this.pathSize1 = new Path();
            // Both markers start hidden; Update shows pathSize1 and UpdateLine shows pathSize2
            // once each has a size to display.
            this.pathSize1.Visibility = Visibility.Hidden;
            this.pathSize1.Stroke = StyleHelper.CurrentStyle.Foreground;
            this.pathSize1.Stretch = Stretch.Fill;
            this.pathSize1.Data = (Geometry)converter.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
            this.Drawer.Page.Children.Add(this.pathSize1);
            this.pathSize2 = new Path();
            this.pathSize2.Visibility = Visibility.Hidden;
            this.pathSize2.Stroke = StyleHelper.CurrentStyle.Foreground;
            this.pathSize2.Stretch = Stretch.Fill;
            this.pathSize2.Data = (Geometry)converter.ConvertFrom(StyleHelper.CurrentStyle.VerticalLineData);
            this.Drawer.Page.Children.Add(this.pathSize2);
            this.txt1 = new TextBlock();
            this.txt1.FontSize = StyleHelper.CurrentStyle.FontSize;
            this.txt1.Foreground = StyleHelper.CurrentStyle.Foreground;
            this.Drawer.Page.Children.Add(this.txt1);
            this.txt2 = new TextBlock();
            this.txt2.FontSize = StyleHelper.CurrentStyle.FontSize;
            this.txt2.Foreground = StyleHelper.CurrentStyle.Foreground;
            this.Drawer.Page.Children.Add(this.txt2);

            stopWatch = new Stopwatch();
            stopWatch.Start();
        }

        /// <summary>
        /// Builds the vertical guides and the second cap from the cap radius in effect at the time
        /// of the call, so it must run after Update has sized ellipseGeometry; later radius changes
        /// do not move these guides. IsCreatedLine makes any repeat call return at once, and
        /// UpdateLine does nothing until CenterLine exists.
        /// </summary>
        public  void CreateLine()
        {
            try
            {
                //判断辅助线是否已创建
                if (IsCreatedLine || this.ellipseGeometry == null)
                {
                    return;
                }
                //创建一条直线
                this.CenterLine = new Line();
                this.CenterLine.Fill = new SolidColorBrush(Colors.Black);
                this.CenterLine.Stroke = new SolidColorBrush(Colors.Black);
                this.CenterLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                // Guides are placed only through Canvas.Left and Canvas.Top here; UpdateLine later
                // sets their endpoints relative to these origins, so the centre guide starts at
                // the cap centre.
                Canvas.SetLeft(this.CenterLine, StartPoint.X);
                Canvas.SetTop(this.CenterLine, StartPoint.Y);

                this.Drawer.Page.Children.Add(this.CenterLine);

                //创建一条直线
                this.RightPointUpLine = new Line();
                this.RightPointUpLine.Fill = new SolidColorBrush(Colors.Black);
                this.RightPointUpLine.Stroke = new SolidColorBrush(Colors.Black);
                this.RightPointUpLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                // The right up-guide's origin is on the cap's right edge, centre X plus RadiusX,
                // shifted by half the border thickness. Example: centre X 200, RadiusX 90 and
                // border 2 give a left of 291.
                Canvas.SetLeft(this.RightPointUpLine, StartPoint.X + ellipseGeometry.RadiusX + StyleHelper.CurrentStyle.BorderSize / 2);
                Canvas.SetTop(this.RightPointUpLine, (StartPoint.Y + (StyleHelper.CurrentStyle.BorderSize / 2)));
                this.Drawer.Page.Children.Add(this.RightPointUpLine);

                this.LeftPointDownLine = new Line();
                this.LeftPointDownLine.Fill = new SolidColorBrush(Colors.Black);
                this.LeftPointDownLine.Stroke = new SolidColorBrush(Colors.Black);
                this.LeftPointDownLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                // Both down-guides share an origin at the cap centre; UpdateLine moves them out to
                // -RadiusX and +RadiusX through X1 and X2, whereas the up-guides get their edge
                // offset here and keep X at 0.
                Canvas.SetLeft(this.LeftPointDownLine, StartPoint.X + StyleHelper.CurrentStyle.BorderSize / 2);
                Canvas.SetTop(this.LeftPointDownLine, (StartPoint.Y + (StyleHelper.CurrentStyle.BorderSize / 2)));

                this.Drawer.Page.Children.Add(this.LeftPointDownLine);

                this.RightPointDownLine = new Line();
                this.RightPointDownLine.Fill = new SolidColorBrush(Colors.Black);
                this.RightPointDownLine.Stroke = new SolidColorBrush(Colors.Black);
                this.RightPointDownLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Canvas.SetLeft(this.RightPointDownLine, StartPoint.X + (StyleHelper.CurrentStyle.BorderSize / 2));
                Canvas.SetTop(this.RightPointDownLine, (StartPoint.Y + (StyleHelper.CurrentStyle.BorderSize / 2)));
                this.Drawer.Page.Children.Add(this.RightPointDownLine);

                this.LeftPointUpLine = new Line();
                this.LeftPointUpLine.Fill = new SolidColorBrush(Colors.Black);
                this.LeftPointUpLine.Stroke = new SolidColorBrush(Colors.Black);
                this.LeftPointUpLine.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                // The left up-guide's origin is on the cap's left edge, centre X minus RadiusX
                // plus half the border.
                Canvas.SetLeft(this.LeftPointUpLine, StartPoint.X - ellipseGeometry.RadiusX + (StyleHelper.CurrentStyle.BorderSize / 2));
                Canvas.SetTop(this.LeftPointUpLine, (StartPoint.Y + (StyleHelper.CurrentStyle.BorderSize / 2)));
                this.Drawer.Page.Children.Add(this.LeftPointUpLine);

                // Second cap outline, 2 pixels larger than the cap in each direction and
                // left-aligned with it; its top is not set here, UpdateLine moves it to the
                // pointer's height.
                this.BottomEllipse = new Ellipse();
                BottomEllipse.Width = ellipseGeometry.RadiusX * 2 + 2;
                BottomEllipse.Height = ellipseGeometry.RadiusY * 2 + 2;
                BottomEllipse.Stroke = new SolidColorBrush(Colors.Black);
                BottomEllipse.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
                Canvas.SetLeft(BottomEllipse, this.StartPoint.X - ellipseGeometry.RadiusX);
                this.Drawer.Page.Children.Add(BottomEllipse);
                // The end marker is added to the page only here, so it appears once the body
                // starts to stretch.
                this.Drawer.Page.Children.Add(EndPointEllipse);
                IsCreatedLine = true;
            }
            catch (Exception ee)
            {

            }
        }


        /// <summary>
        /// Stretches the body to the pointer's vertical position. Dragging down uses the two
        /// down-guides and hides the up-guides, and dragging up does the reverse; either way the
        /// body is at least 20 pixels tall. The height marker and txt2 are then moved and
        /// relabelled from the resulting guide length. Returns at once until CreateLine has made
        /// the guides.
        /// </summary>
        public void UpdateLine(Point e)
        {
            try
            {
                if (this.CenterLine == null)
                {
                    return;
                }
                // Vertical distance from the cap centre: the sign of the offset picks the branch,
                // and the magnitude gives the body height.
                double height = Math.Abs(e.Y - this.StartPoint.Y);
                if (e.Y >= this.StartPoint.Y)
                {
                    // Below 20 pixels the body is held at 20, and the end marker and the second
                    // cap are placed from the start marker rather than the pointer. Example:
                    // StartPoint.Y 100 gives a start marker top of 95, so the end marker top is
                    // 115 and, with RadiusY 20, the second cap top is 95 - 20 + 20 + 3 = 98.
                    if (height < 20)
                    {
                        height = 20;
                        this.CenterLine.Y2 = height;
                        this.CenterLine.Y1 = 0;
                        // Down-guides run from 0 to height and are moved sideways to the cap's
                        // left and right edges, tracing the body's sides; the up-guides are
                        // flattened to zero length and collapsed.
                        this.LeftPointDownLine.Y2 = height;
                        this.LeftPointDownLine.Y1 = 0;
                        this.LeftPointDownLine.X1 = -ellipseGeometry.RadiusX ;
                        this.LeftPointDownLine.X2 = -ellipseGeometry.RadiusX ;
                        this.RightPointDownLine.Y2 = height;
                        this.RightPointDownLine.Y1 = 0;
                        this.RightPointDownLine.X1 = ellipseGeometry.RadiusX ;
                        this.RightPointDownLine.X2 = ellipseGeometry.RadiusX ;
                        this.RightPointUpLine.Y1 = 0;
                        this.RightPointUpLine.Y2 = 0;
                        this.LeftPointUpLine.Y1 = 0;
                        this.LeftPointUpLine.Y2 = 0;


                        Canvas.SetTop(this.BottomEllipse, Canvas.GetTop(this.StartPointEllipse) - ellipseGeometry.RadiusY + height + 3);
                        Canvas.SetTop(this.EndPointEllipse, Canvas.GetTop(this.StartPointEllipse) + height);
                        this.LeftPointDownLine.Visibility = Visibility.Visible;
                        this.RightPointDownLine.Visibility = Visibility.Visible;
                        this.RightPointUpLine.Visibility = Visibility.Collapsed;
                        this.LeftPointUpLine.Visibility = Visibility.Collapsed;
                        // h is the guide length, which is the body height; the text shows it
                        // formatted by MathHelper.ConvertLength with the pattern 0.0.
                        double h = this.LeftPointDownLine.Y2 - this.LeftPointDownLine.Y1;
                        this.pathSize2.Height = h;
                        this.pathSize2.Visibility = Visibility.Visible;
                        Canvas.SetLeft(this.pathSize2,
                                        Canvas.GetLeft(this.Drawing) - 15);
                        // The height marker starts on the cap's centre line, Drawing top plus
                        // RadiusY, 15 pixels left of the shape, and txt2 is centred on it 30
                        // pixels left. Example: Drawing top 70, RadiusY 30 and h 50 give a marker
                        // top of 100 and a txt2 top of 70 + 25 + 30 - 15 = 110.
                        Canvas.SetTop(this.pathSize2,
                                       Canvas.GetTop(this.Drawing) + this.ellipseGeometry.RadiusY);
                        this.txt2.Text = MathHelper.ConvertLength(h, "0.0").ToString();
                        Canvas.SetLeft(this.txt2,
                                        Canvas.GetLeft(this.Drawing) - 30);
                        Canvas.SetTop(this.txt2,
                                       Canvas.GetTop(this.Drawing) + ((h / 2)) + this.ellipseGeometry.RadiusY - 15);
                        // The width marker and its text stay above the cap, because the cap does
                        // not move when the body grows downward.
                        Canvas.SetTop(this.txt1, Canvas.GetTop(this.Drawing) - 20);
                        Canvas.SetTop(this.pathSize1, Canvas.GetTop(this.Drawing) - 10);
                    }
                    else
                    {
                        // Beyond 20 pixels the guides follow the pointer exactly, and the second
                        // cap is centred vertically on e.Y by subtracting RadiusY.
                        this.CenterLine.Y2 = height;
                        this.CenterLine.Y1 = 0;
                        this.LeftPointDownLine.Y2 = height;
                        this.LeftPointDownLine.Y1 = 0;
                        this.LeftPointDownLine.X1 = -ellipseGeometry.RadiusX;
                        this.LeftPointDownLine.X2 = -ellipseGeometry.RadiusX;
                        this.RightPointDownLine.Y2 = height;
                        this.RightPointDownLine.Y1 = 0;
                        this.RightPointDownLine.X1 = ellipseGeometry.RadiusX;
                        this.RightPointDownLine.X2 = ellipseGeometry.RadiusX;
                        this.RightPointUpLine.Y1 = 0;
                        this.RightPointUpLine.Y2 = 0;
                        this.LeftPointUpLine.Y1 = 0;
                        this.LeftPointUpLine.Y2 = 0;
                        Canvas.SetTop(this.BottomEllipse, e.Y - ellipseGeometry.RadiusY);
                        Canvas.SetTop(this.EndPointEllipse, e.Y);
                        this.LeftPointDownLine.Visibility = Visibility.Visible;
                        this.RightPointDownLine.Visibility = Visibility.Visible;
                        this.RightPointUpLine.Visibility = Visibility.Collapsed;
                        this.LeftPointUpLine.Visibility = Visibility.Collapsed;
                        double h = this.LeftPointDownLine.Y2 - this.LeftPointDownLine.Y1;
                        this.pathSize2.Height = h;
                        this.pathSize2.Visibility = Visibility.Visible;
                        Canvas.SetLeft(this.pathSize2,
                                        Canvas.GetLeft(this.Drawing) - 15);
                        Canvas.SetTop(this.pathSize2,
                                       Canvas.GetTop(this.Drawing) + this.ellipseGeometry.RadiusY);
                        this.txt2.Text = MathHelper.ConvertLength(h, "0.0").ToString();
                        Canvas.SetLeft(this.txt2,
                                        Canvas.GetLeft(this.Drawing) - 30);
                        Canvas.SetTop(this.txt2,
                                       Canvas.GetTop(this.Drawing) + ((h / 2)) + this.ellipseGeometry.RadiusY - 15);
                        Canvas.SetTop(this.txt1, Canvas.GetTop(this.Drawing) - 20);
                        Canvas.SetTop(this.pathSize1, Canvas.GetTop(this.Drawing) - 10);
                    }
                }
                else if (e.Y < this.StartPoint.Y)
                {
                    if (height < 20)
                    { 
                        // Dragging up: the body grows above the cap, so the up-guides, which
                        // already sit at the cap edges, take the negative height and the
                        // down-guides are zeroed and collapsed. Here the height is held at -20, so
                        // the upper cap and end marker go 20 pixels above the start marker plus 3,
                        // not to the pointer.
                        height = -20;

                        this.CenterLine.Y1 = height;
                        this.CenterLine.Y2 = 0;
                        this.RightPointUpLine.Y1 = height;
                        this.RightPointUpLine.Y2 = 0;
                        this.RightPointUpLine.X1 = 0;
                        this.RightPointUpLine.X2 = 0;
                        this.LeftPointUpLine.Y1 = 0;
                        this.LeftPointUpLine.Y2 = height;
                        this.LeftPointUpLine.X1 = 0;
                        this.LeftPointUpLine.X2 = 0;
                        this.LeftPointDownLine.Y2 = 0;
                        this.LeftPointDownLine.Y1 = 0;
                        this.RightPointDownLine.Y2 = 0;
                        this.RightPointDownLine.Y1 = 0;
                        Canvas.SetTop(this.BottomEllipse, Canvas.GetTop(this.StartPointEllipse) - 20 - ellipseGeometry.RadiusY + 3);
                        Canvas.SetTop(this.EndPointEllipse, Canvas.GetTop(this.StartPointEllipse) - 20 + 3);
                        this.LeftPointDownLine.Visibility = Visibility.Collapsed;
                        this.RightPointDownLine.Visibility = Visibility.Collapsed;
                        this.RightPointUpLine.Visibility = Visibility.Visible;
                        this.LeftPointUpLine.Visibility = Visibility.Visible;
                        // h is the positive body height, taken from the left up-guide, which runs
                        // from 0 up to the negative height.
                        double h = Math.Abs(this.LeftPointUpLine.Y1 - this.LeftPointUpLine.Y2);        //梯形高
                        this.pathSize2.Height = h;
                        this.pathSize2.Visibility = Visibility.Visible;
                        Canvas.SetLeft(this.pathSize2,
                                        Canvas.GetLeft(this.Drawing) - 15);
                        // The height marker now extends h pixels upward from the cap edge line,
                        // and txt2 is centred on that span.
                        Canvas.SetTop(this.pathSize2,
                                       Canvas.GetTop(this.LeftPointUpLine) - h);
                        this.txt2.Text = MathHelper.ConvertLength(h, "0.0").ToString();
                        Canvas.SetLeft(this.txt2,
                                      Canvas.GetLeft(this.Drawing) - 30);
                        Canvas.SetTop(this.txt2,
                                       Canvas.GetTop(this.Drawing) + (this.ellipseGeometry.RadiusY - (h / 2)) - 15);
                        // The width marker and its text are lifted by h so that they stay above
                        // the upper cap; the RadiusY terms cancel, giving Drawing top - h - 20 for
                        // the text. Example: Drawing top 70 and h 50 give 0 for txt1 and 10 for
                        // pathSize1.
                        Canvas.SetTop(this.txt1, Canvas.GetTop(this.Drawing) + this.ellipseGeometry.RadiusY - h - this.ellipseGeometry.RadiusY - 20);
                        Canvas.SetTop(this.pathSize1, Canvas.GetTop(this.Drawing) + this.ellipseGeometry.RadiusY - h - this.ellipseGeometry.RadiusY - 10);
                    }
                    else
                    { 
                        // Beyond 20 pixels the guides end at the pointer's offset e.Y -
                        // StartPoint.Y, which is negative, and the upper cap and end marker follow
                        // e.Y.
                        this.CenterLine.Y1 = (e.Y - this.StartPoint.Y);
                        this.CenterLine.Y2 = 0;
                        this.RightPointUpLine.Y1 = (e.Y - this.StartPoint.Y);
                        this.RightPointUpLine.Y2 = 0;
                        this.RightPointUpLine.X1 = 0;
                        this.RightPointUpLine.X2 = 0;
                        this.LeftPointUpLine.Y1 = 0;
                        this.LeftPointUpLine.Y2 = (e.Y - this.StartPoint.Y);
                        this.LeftPointUpLine.X1 = 0;
                        this.LeftPointUpLine.X2 = 0;
                        this.LeftPointDownLine.Y2 = 0;
                        this.LeftPointDownLine.Y1 = 0;
                        this.RightPointDownLine.Y2 = 0;
                        this.RightPointDownLine.Y1 = 0;
                        Canvas.SetTop(this.BottomEllipse, e.Y - ellipseGeometry.RadiusY);
                        Canvas.SetTop(this.EndPointEllipse, e.Y);
                        this.LeftPointDownLine.Visibility = Visibility.Collapsed;
                        this.RightPointDownLine.Visibility = Visibility.Collapsed;
                        this.RightPointUpLine.Visibility = Visibility.Visible;
                        this.LeftPointUpLine.Visibility = Visibility.Visible;
                        double h = Math.Abs(this.LeftPointUpLine.Y1 - this.LeftPointUpLine.Y2); //梯形高
                        this.pathSize2.Height = h;
                        this.pathSize2.Visibility = Visibility.Visible;
                        Canvas.SetLeft(this.pathSize2,
                                        Canvas.GetLeft(this.Drawing) - 15);
                        Canvas.SetTop(this.pathSize2,
                                       Canvas.GetTop(this.LeftPointUpLine) - h);
                        this.txt2.Text = MathHelper.ConvertLength(h, "0.0").ToString();
                        Canvas.SetLeft(this.txt2,
                                        Canvas.GetLeft(this.Drawing) - 30);
                        Canvas.SetTop(this.txt2,
                                       Canvas.GetTop(this.Drawing) + (this.ellipseGeometry.RadiusY - (h / 2)) - 15);
                        Canvas.SetTop(this.txt1, Canvas.GetTop(this.Drawing) + this.ellipseGeometry.RadiusY - h - this.ellipseGeometry.RadiusY - 20);
                        Canvas.SetTop(this.pathSize1, Canvas.GetTop(this.Drawing) + this.ellipseGeometry.RadiusY - h - this.ellipseGeometry.RadiusY - 10);
                    }
                }
            }
            catch (Exception ee)
            {

            }
        }

        /// <summary>
        /// Completes the shape. All guides, markers and labels leave the page first. If the guides
        /// were never created, Drawing is removed as well and the shape is dropped. Otherwise it
        /// builds the solid and dashed outlines from the cap radii and guide lengths, picks the
        /// upward or downward layout from which guides are collapsed, and moves Drawing, the dashed
        /// path and the relocated labels into a new ContentControl placed where Drawing was.
        /// </summary>
        public void Finish()
        {
            this.Drawer.Page.Children.Remove(StartPointEllipse);
            this.Drawer.Page.Children.Remove(CenterLine);
            this.Drawer.Page.Children.Remove(RightPointUpLine);
            this.Drawer.Page.Children.Remove(LeftPointUpLine);
            this.Drawer.Page.Children.Remove(LeftPointDownLine);
            this.Drawer.Page.Children.Remove(RightPointDownLine);
            this.Drawer.Page.Children.Remove(EndPointEllipse);
            this.Drawer.Page.Children.Remove(BottomEllipse);
            this.Drawer.Page.Children.Remove(this.txt1);
            this.Drawer.Page.Children.Remove(this.txt2);
            this.Drawer.Page.Children.Remove(this.pathSize1);
            this.Drawer.Page.Children.Remove(this.pathSize2);
            // The guides exist only if CreateLine ran; without them there is no body height, so
            // nothing is kept.
            if (this.CenterLine == null || this.RightPointUpLine == null || this.LeftPointUpLine == null || this.LeftPointDownLine == null || this.RightPointDownLine == null)
            {
                this.Drawer.Page.Children.Remove(Drawing);
                return;
            }
            this.contentControl = new ContentControl();

            this.pathGeometry = new PathGeometry();
            this.pathFigures = new PathFigure();
            
            this.DottedPath =new Path();
            PathGeometry dottedGeometry = new PathGeometry();
            // Collapsed down-guides mean the last drag went upward, so the body lies above the
            // start point and the first cap forms the column's bottom.
            if (this.LeftPointDownLine.Visibility == Visibility.Collapsed || this.RightPointDownLine.Visibility == Visibility.Collapsed)
            {
                // The upward layout uses x from -2 x RadiusX to 0 and y from the negative height
                // RightPointUpLine.Y1 to 0; absolute offsets do not matter, because Stretch.Fill
                // maps the bounds onto the control's box.
                this.pathFigures.StartPoint = new Point()
                {
                    X = - this.ellipseGeometry.RadiusX*2,
                    Y = 0
                };
      
                // Outline order: the lower cap's half below its centre line, the right side up,
                // the upper cap's half above its centre line, the left side down, then an
                // unstroked move to the upper left and an arc back across the upper cap that
                // closes it into a full ellipse.
                ArcSegment aS = new ArcSegment();
                aS.Point = new Point()
                {
                    X = 0,
                    Y = 0
                };
                aS.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                this.pathFigures.Segments.Add(aS);

                LineSegment l4 = new LineSegment();
                l4.Point = new Point()
                {
                    X = 0,
                    Y = this.RightPointUpLine.Y1
                };
                this.pathFigures.Segments.Add(l4);

                ArcSegment aS2 = new ArcSegment();
                aS2.Point = new Point()
                {
                     X=- this.ellipseGeometry.RadiusX * 2,
                     Y = this.RightPointUpLine.Y1
                };
                aS2.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                this.pathFigures.Segments.Add(aS2);

                LineSegment l3 = new LineSegment();
                l3.Point = new Point()
                {
                    X=- this.ellipseGeometry.RadiusX * 2,
                    Y=0,
                };
                this.pathFigures.Segments.Add(l3);

                LineSegment l5 = new LineSegment()
                {
                    Point = new Point()                     //线1的起点
                    {
                        X = -this.ellipseGeometry.RadiusX * 2,
                        Y = this.RightPointUpLine.Y1
                    },
                    IsStroked = false
                };
                this.pathFigures.Segments.Add(l5);
                ArcSegment aS4 = new ArcSegment();
                aS4.Point = new Point()
                {
                    X= 0,
                    Y = this.RightPointUpLine.Y1
                };
                aS4.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                // Counterclockwise travel from left to right takes the half below the centre line,
                // the opposite half from aS2, so together they draw the whole upper cap.
                aS4.SweepDirection = SweepDirection.Counterclockwise;
                this.pathFigures.Segments.Add(aS4);

                // Drawing moves up by CenterLine.Y1, the negative height, so that its top reaches
                // the upper cap; the control height is that height plus the cap's full vertical
                // diameter. Example: Y1 -50 and RadiusY 30 give 110.
                double t = Canvas.GetTop(this.Drawing);
                Canvas.SetTop(this.Drawing, t + this.CenterLine.Y1);
                this.contentControl.Height = -this.RightPointUpLine.Y1 + this.ellipseGeometry.RadiusY * 2;
                pathGeometry.Figures.Add(pathFigures);

                // The dashed figure repeats the outline with unstroked segments, so its bounds
                // match the solid one; only its final arc is drawn, from (0,0) back to (-2 x
                // RadiusX, 0) across the lower cap's half above its centre line.
                PathFigure pathFigure1 = new PathFigure();

                pathFigure1.StartPoint = new Point
                {
                    X = -ellipseGeometry.RadiusX * 2,
                    Y = 0
                };
                ArcSegment ars1 = new ArcSegment()
                {
                    IsStroked = false,
                    Point = new Point()
                    {
                        X = 0,
                        Y = 0
                    },
                    Size = new Size()
                    {
                        Width = this.ellipseGeometry.RadiusX,
                        Height = this.ellipseGeometry.RadiusY
                    }
                };
                pathFigure1.Segments.Add(ars1);

                LineSegment l1 = new LineSegment();
                l1.IsStroked = false;
                l1.Point = new Point()
                {
                    X = 0,
                    Y = this.RightPointUpLine.Y1
                };
                pathFigure1.Segments.Add(l1);

                ArcSegment ars2 = new ArcSegment()
                {
                    IsStroked = false,
                    Point = new Point()
                    {
                        X = -ellipseGeometry.RadiusX * 2,
                        Y = this.RightPointUpLine.Y1
                    },
                    Size = new Size()
                    {
                        Width = this.ellipseGeometry.RadiusX,
                        Height = this.ellipseGeometry.RadiusY
                    }
                };
                pathFigure1.Segments.Add(ars2);
                LineSegment l2 = new LineSegment()
                {
                    IsStroked = false,
                    Point = new Point()
                    {
                        X = -ellipseGeometry.RadiusX * 2,
                        Y = 0
                    }
                };
                pathFigure1.Segments.Add(l2);

                LineSegment l25 = new LineSegment()
                {
                    IsStroked = false,
                    Point = new Point()
                    {
                        X = -ellipseGeometry.RadiusX * 2,
                        Y = this.RightPointUpLine.Y1
                    }
                };
                pathFigure1.Segments.Add(l25);
                ArcSegment aS5 = new ArcSegment();
                aS5.IsStroked = false;
                aS5.Point = new Point()
                {
                    X = 0,
                    Y = this.RightPointUpLine.Y1
                };
                aS5.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                aS5.SweepDirection = SweepDirection.Counterclockwise;
                pathFigure1.Segments.Add(aS5);
                LineSegment l23456 = new LineSegment()
                {
                    IsStroked = false,
                    Point = new Point()
                    {
                        X = 0,
                        Y = 0
                    }
                };
                pathFigure1.Segments.Add(l23456);
                ArcSegment asg = new ArcSegment
                {
                    Point = new Point
                    {
                        X = -ellipseGeometry.RadiusX * 2,
                        Y = 0
                    },
                    Size = new Size
                    {
                        Width = this.ellipseGeometry.RadiusX,
                        Height = this.ellipseGeometry.RadiusY
                    }
                };
                pathFigure1.Segments.Add(asg);

                dottedGeometry.Figures.Add(pathFigure1);

                //虚线区域
                this.DottedPath.Data = dottedGeometry;
                this.DottedPath.Stroke = StyleHelper.CurrentStyle.Foreground;
                // Dash pattern of 5 on and 2 off, measured in multiples of the stroke thickness.
                this.DottedPath.StrokeDashArray = new DoubleCollection() { 5, 2 };
            }
            else
            {
                // The downward layout uses x from 0 to 2 x RadiusX and y from 0 to the positive
                // height LeftPointDownLine.Y2, beginning with two arcs between (2 x RadiusX, 0)
                // and (0, 0) that take both halves and so draw the top cap as a full ellipse.
                this.pathFigures.StartPoint = new Point()
                {
                    X = this.ellipseGeometry.RadiusX * 2,
                    Y = 0
                };

                ArcSegment aS = new ArcSegment();
                aS.Point = new Point()
                {
                    X = 0,
                    Y = 0
                };
                aS.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                this.pathFigures.Segments.Add(aS);

                ArcSegment aS2 = new ArcSegment();
                aS2.Point = new Point()
                {
                    X = this.ellipseGeometry.RadiusX * 2,
                    Y = 0
                };
                aS2.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                this.pathFigures.Segments.Add(aS2);

                // Unstroked move to (2 x RadiusX, 2); the right side is stroked from there down to
                // the body height.
                LineSegment l5 = new LineSegment()
                {
                    Point = new Point()
                    {
                        X = this.ellipseGeometry.RadiusX * 2,
                        Y = 2
                    },
                    IsStroked = false
                };
                this.pathFigures.Segments.Add(l5);

                LineSegment l4 = new LineSegment();
                l4.Point = new Point()
                {
                    X = this.ellipseGeometry.RadiusX * 2,
                    Y = this.LeftPointDownLine.Y2
                };
                this.pathFigures.Segments.Add(l4);

                ArcSegment aS4 = new ArcSegment();
                aS4.Point = new Point()
                {
                    X = 0,
                    Y = this.LeftPointDownLine.Y2
                };
                aS4.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                // Clockwise from the right point takes the lower cap's half below its centre line;
                // the other half is left to the dashed figure.
                aS4.SweepDirection = SweepDirection.Clockwise;
                this.pathFigures.Segments.Add(aS4);
                LineSegment l6 = new LineSegment();
                l6.Point = new Point()
                {
                    X = 0,
                    Y = 0
                };
                this.pathFigures.Segments.Add(l6);
                // The control height is the left down-guide's measured ActualHeight plus the cap's
                // vertical diameter.
                this.contentControl.Height = this.LeftPointDownLine.ActualHeight + this.ellipseGeometry.RadiusY * 2;
                pathGeometry.Figures.Add(pathFigures);

                // Dashed figure for the downward layout: the same path unstroked so that the
                // bounds match, then one stroked arc from the lower right to x = BorderSize at the
                // bottom, taking the lower cap's half above its centre line.
                PathFigure pathFigure = new PathFigure();
                pathFigure.StartPoint = new Point()
                {
                    X = this.ellipseGeometry.RadiusX * 2,
                    Y = 0
                };

                ArcSegment arc1 = new ArcSegment();
                arc1.IsStroked = false;
                arc1.Point = new Point()
                {
                    X = 0,
                    Y = 0
                };
                arc1.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                pathFigure.Segments.Add(arc1);

                ArcSegment arc2 = new ArcSegment();
                arc2.IsStroked = false;
                arc2.Point = new Point()
                {
                    X = this.ellipseGeometry.RadiusX * 2,
                    Y = 0
                };
                arc2.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                pathFigure.Segments.Add(arc2);

                LineSegment l7 = new LineSegment()
                {
                    Point = new Point()
                    {
                        X = this.ellipseGeometry.RadiusX * 2,
                        Y = 2
                    },
                    IsStroked = false
                };
                pathFigure.Segments.Add(l7);
                
                LineSegment l8 = new LineSegment();
                l8.IsStroked = false;
                l8.Point = new Point()
                {
                    X = this.ellipseGeometry.RadiusX * 2,
                    Y = this.LeftPointDownLine.Y2
                };
                pathFigure.Segments.Add(l8);

                ArcSegment arc3 = new ArcSegment();
                arc3.IsStroked = false;
                arc3.Point = new Point()
                {
                    X = 0,
                    Y = this.LeftPointDownLine.Y2
                };
                arc3.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                arc3.SweepDirection = SweepDirection.Clockwise;
                pathFigure.Segments.Add(arc3);

                LineSegment l9 = new LineSegment();
                l9.IsStroked = false;
                l9.Point = new Point()
                {
                    X = 0,
                    Y = 0
                };
                pathFigure.Segments.Add(l9);

                this.contentControl.Height = this.LeftPointDownLine.ActualHeight + this.ellipseGeometry.RadiusY * 2;
                dottedGeometry.Figures.Add(pathFigure);

                LineSegment l11 = new LineSegment()
                {
                    Point = new Point()
                    {
                        X = this.ellipseGeometry.RadiusX * 2,
                        Y = 2
                    },
                    IsStroked = false
                };
                pathFigure.Segments.Add(l11);
                
                LineSegment l12 = new LineSegment();
                l12.IsStroked = false;
                l12.Point = new Point()
                {
                    X = this.ellipseGeometry.RadiusX * 2,
                    Y = this.LeftPointDownLine.Y2
                };
                pathFigure.Segments.Add(l12);

                ArcSegment arc4 = new ArcSegment();
                arc4.Point = new Point()
                {
                    X = StyleHelper.CurrentStyle.BorderSize,
                    Y = this.LeftPointDownLine.Y2
                };
                arc4.Size = new Size()
                {
                    Width = this.ellipseGeometry.RadiusX,
                    Height = this.ellipseGeometry.RadiusY
                };
                pathFigure.Segments.Add(arc4);

                dottedGeometry.Figures.Add(pathFigure);

                //虚线区域
                this.DottedPath.Data = dottedGeometry;
                this.DottedPath.Stroke = StyleHelper.CurrentStyle.Foreground;
                this.DottedPath.StrokeDashArray = new DoubleCollection() { 5, 2 };
            }

            // The solid outline replaces the ellipse in Drawing only now; Drawing keeps its
            // Canvas.Left and Canvas.Top after leaving the page, and those values place the
            // control below.
            this.Drawing.Data = this.pathGeometry;
            this.grid =new Canvas();
            this.Drawer.Page.Children.Remove(Drawing);
            // The control width is Drawing's last laid-out width on the page.
            this.contentControl.Width = this.Drawing.ActualWidth;
            this.DottedPath.Stretch = Stretch.Fill;
            this.Drawing.Stretch = Stretch.Fill;
            this.pathSize1.Stretch = Stretch.Fill;

            // grid1 holds the dimension labels in coordinates relative to the control: the width
            // marker 10 pixels above the top edge with its text over the cap's middle, and the
            // height marker 15 pixels to the left, starting just below the cap centre line, with
            // txt2 centred on it.
            Canvas grid1 = new Canvas();
            Canvas.SetLeft(this.pathSize1, 3);
            Canvas.SetTop(this.pathSize1, -10);
            Canvas.SetLeft(this.txt1,this.ellipseGeometry.RadiusX-10);
            Canvas.SetTop(this.txt1,
                            -15 - 8);
            Canvas.SetLeft(this.pathSize2, -15);
            Canvas.SetTop(this.pathSize2, 3 + this.ellipseGeometry.RadiusY);
            Canvas.SetLeft(this.txt2,
                                  -30);
            Canvas.SetTop(this.txt2,
                           3 + this.ellipseGeometry.RadiusY + this.pathSize2.Height/2 - 15);
            grid1.Children.Add(this.txt1);
            grid1.Children.Add(this.txt2);
            grid1.Children.Add(this.pathSize1);
            grid1.Children.Add(this.pathSize2);
            // Insertion order sets drawing order: the dashed edge first, then the solid outline,
            // then the labels on top.
            this.grid.Children.Add(this.DottedPath);
            this.grid.Children.Add(this.Drawing);
            this.grid.Children.Add(grid1);
            this.contentControl.Content = this.grid;
            // Tag and Uid link the control to this shape and its Id, and OwnedControl is set to
            // the control in the same way OwnedShape was set to Drawing in Create.
            this.contentControl.Tag = this;
            this.contentControl.Uid = this.Id;
            OwnedControl = this.contentControl;
            // The control takes Drawing's page position, then Drawing is reset to the control's
            // origin so that it fills the control from (0,0).
            Canvas.SetLeft(this.contentControl, Canvas.GetLeft(this.Drawing));
            Canvas.SetTop(this.contentControl, Canvas.GetTop(this.Drawing));
            Canvas.SetLeft(this.Drawing, 0);
            Canvas.SetTop(this.Drawing, 0);
            this.Drawer.Page.Children.Add(this.contentControl);

            // Turns the size-display flag off; ShowOrHideSize reads this flag to show or hide the
            // four dimension elements.
            this.IsShowSize = false;

            // Create and Finish do not set Drawing.Width or Height, so these take the properties'
            // current values, which default to NaN in WPF; UpdateByAdorner tests Drawing.Width for
            // NaN.
            this.nowWidth = this.Drawing.Width;
            this.nowHeight =  this.Drawing.Height;
        }
        /// <summary>
        /// Tick handler for readDataTimer: marks the shape finished, runs Finish, returns the
        /// drawer to the selection tool with no column in progress, and stops the timer so that it
        /// acts once per start.
        /// </summary>
        public void timeCycle(object sender, EventArgs e)
        {
            IsFinishRoound = true;

            this.IsDrawing = false;
            this.Finish();
            this.Drawer.Selector.IsDrawing = false;
            this.Drawer.IsObjectCreating = false;
            this.Drawer.columnShape = null;
            this.Drawer.DrawTool = Tool.Selection;

            readDataTimer.Stop();  
        }
        /// <summary>
        /// Makes a default-size column without dragging. It moves the system cursor to 100 pixels
        /// right of and above the start point, sizes the cap as if the pointer were there, and lets
        /// timeCycle finish the shape 100 ms later. Update returns unless IsDrawing is set, so
        /// Create must come first. Example: the 100-pixel offset gives RadiusX 100 and RadiusY
        /// 100/3, about 33.3.
        /// </summary>
        public void DrawMinor()
        {
            SetCursorPos(
                (int)StartPoint.X + 100,
                (int)StartPoint.Y-100);
            this.Update(new Point(StartPoint.X + 100,StartPoint.Y-100));    //自动输入（100,-100）

            // DispatcherTimer raises Tick on the dispatcher's thread, so timeCycle and Finish can
            // touch the page elements directly.
            readDataTimer.Tick += new EventHandler(timeCycle);
            readDataTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            readDataTimer.Start();
        }

        /// <summary>
        /// Moves the system cursor to screen point (x, y) through SetCursorPos and ignores its
        /// result.
        /// </summary>
        private void SetPosition(int x, int y)
        {
            SetCursorPos(x, y);
        }

        /// <summary>
        /// Shows or hides both text labels and both markers together according to IsShowSize, using
        /// Hidden rather than Collapsed when hiding.
        /// </summary>
        public override void ShowOrHideSize()
        {
            if (IsShowSize)
            {
                this.txt1.Visibility = this.txt2.Visibility = this.pathSize1.Visibility = this.pathSize2.Visibility = Visibility.Visible;
            }
            else
            {
                this.txt1.Visibility = this.txt2.Visibility = this.pathSize1.Visibility = this.pathSize2.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Resizes the finished shape to the given width and height and relabels it. The body
        /// height is the new height minus the two cap halves. Example: RadiusY 30 and a control
        /// height of 110 give a scale of 30/110; resizing to 220 gives caps totalling 120 and a
        /// body of 100, with the height marker starting at 60 and txt2 at 60 + 50 - 15 = 95.
        /// </summary>
        public override void UpdateByAdorner(double Height, double Width)
        {
            // Drawing.Width is NaN only until the first resize sets it, so the scale is taken once
            // from the sizes Finish left, and it must be read before contentControl.Height is
            // overwritten just below.
            if (double.IsNaN(Drawing.Width))
            {
                ellipseScale = ellipseGeometry.RadiusY / contentControl.Height;
            }
            // The same width and height go to the inner canvas, both paths and the control, so the
            // stretched solid and dashed figures stay aligned.
            grid.Width =  this.nowWidth = this.DottedPath.Width = this.Drawing.Width = this.contentControl.Width = Width;
            grid.Height =  this.nowHeight = this.DottedPath.Height = this.Drawing.Height = this.contentControl.Height = Height;
            double tempHeight = Height * ellipseScale * 2;           //椭圆高度
            // tempHeight is the full vertical size of one cap, so h is the visible body between
            // the caps.
            double h = Math.Abs(Height - tempHeight);        //梯形高
            this.pathSize2.Height = h;
            Canvas.SetLeft(this.pathSize2,
                            Canvas.GetLeft(this.Drawing) - 15);
            Canvas.SetTop(this.pathSize2,
                           Height * ellipseScale);
            this.txt2.Text = MathHelper.ConvertLength(h, "0.0").ToString();
            Canvas.SetTop(this.txt2,
                           Height * ellipseScale + (h / 2) - 15);
            // The width marker spans the full new width, and its text is placed at the middle less
            // 10 pixels.
            this.pathSize1.Width = Width;
            this.txt1.Text = MathHelper.ConvertLength(Width, "0.0").ToString();
            Canvas.SetLeft(this.txt1, Width/2- 10);

        }
        /// <summary>
        /// First drawing step: sizes the cap from the horizontal distance between the pointer and
        /// StartPoint, which stays the cap centre. RadiusX is that distance and RadiusY one third
        /// of it, with a floor of 60 by 20 when the distance is under 60. The width marker and its
        /// text move above the cap and show its full width. Returns at once unless IsDrawing is
        /// set.
        /// </summary>
        public void Update(Point e)
        {
            if (!this.IsDrawing)
            {
                return;
            }
            // Only the horizontal offset is used, and its sign is dropped below, so dragging left
            // or right gives the same cap.
            double width = e.X - this.StartPoint.X;

            //文字排版
            this.txt2.LayoutTransform = new RotateTransform()
            {
                Angle = 270,
                CenterX = 0,
                CenterY = 0
            };

            // On the first call LastPoint is seeded with e, so that call takes the second branch
            // below.
            if (!this.LastPoint.HasValue)
            {
                this.LastPoint = e;
            }
            //椭圆右箭头
            if (this.LastPoint.HasValue && this.LastPoint.Value.X < e.X)
            {
                // Below 60 pixels the cap is held at RadiusX 60 and RadiusY 20, and Drawing is
                // placed 60 left of and 20 above the centre so that the ellipse stays centred on
                // StartPoint.
                if (Math.Abs(width) < 60)
                {
                    this.ellipseGeometry.RadiusX = 60;//椭圆长直径
                    this.ellipseGeometry.RadiusY = 20;//椭圆短直径

                    Canvas.SetLeft(this.Drawing, this.StartPoint.X - 60);
                    Canvas.SetTop(this.Drawing, this.StartPoint.Y - 20);
                    this.pathSize1.Width = this.ellipseGeometry.RadiusX * 2;
                    this.pathSize1.Visibility = Visibility.Visible;
                    Canvas.SetLeft(this.pathSize1,
                                    this.StartPoint.X - 60);
                    Canvas.SetTop(this.pathSize1,
                                  this.StartPoint.Y - 20 - 10);
                    this.txt1.Text = MathHelper.ConvertLength(this.ellipseGeometry.RadiusX * 2, "0.0").ToString();
                    Canvas.SetLeft(this.txt1,
                                    this.StartPoint.X - 60 + this.ellipseGeometry.RadiusX - 10);
                    Canvas.SetTop(this.txt1,
                                    this.StartPoint.Y - 20 - 10 - 8);
                }
                else
                {
                    // Otherwise the radii follow the drag in a 3:1 ratio. Example: StartPoint
                    // (200,100) and pointer x 290 give RadiusX 90, RadiusY 30 and Drawing at
                    // (110,70); pathSize1 sits at (110,60), and txt1 shows the converted 180 at
                    // (190,52).
                    this.ellipseGeometry.RadiusX = Math.Abs(width);              //长直径
                    this.ellipseGeometry.RadiusY = Math.Abs(width / 3);              //短直径
                    Canvas.SetLeft(this.Drawing, this.StartPoint.X - Math.Abs(width));//椭圆左上角
                    Canvas.SetTop(this.Drawing, this.StartPoint.Y - Math.Abs(width / 3));//椭圆左上角
                    this.pathSize1.Width = this.ellipseGeometry.RadiusX * 2;
                    this.pathSize1.Visibility = Visibility.Visible;
                    Canvas.SetLeft(this.pathSize1,
                                    this.StartPoint.X - Math.Abs(width));
                    Canvas.SetTop(this.pathSize1,
                                  this.StartPoint.Y - Math.Abs(width / 3) - 10);
                    this.txt1.Text = MathHelper.ConvertLength(this.ellipseGeometry.RadiusX * 2, "0.0").ToString();
                    Canvas.SetLeft(this.txt1,
                                    this.StartPoint.X - Math.Abs(width) + this.ellipseGeometry.RadiusX - 10);
                    Canvas.SetTop(this.txt1,
                                    this.StartPoint.Y - Math.Abs(width / 3) - 8 - 10);
                }
            }
            else if (this.LastPoint.HasValue && this.LastPoint.Value.X >= e.X)
            {
                // A leftward or unchanged move gets the same sizing and placement as the rightward
                // branch.
                if (Math.Abs(width) < 60)
                {
                    this.ellipseGeometry.RadiusX = 60;
                    this.ellipseGeometry.RadiusY = 20;

                    Canvas.SetLeft(this.Drawing, this.StartPoint.X - 60);
                    Canvas.SetTop(this.Drawing, this.StartPoint.Y - 20);
                    this.pathSize1.Width = this.ellipseGeometry.RadiusX * 2;
                    this.pathSize1.Visibility = Visibility.Visible;
                    Canvas.SetLeft(this.pathSize1,
                                    this.StartPoint.X - 60);
                    Canvas.SetTop(this.pathSize1,
                                  this.StartPoint.Y - 20 - 10);
                    this.txt1.Text = MathHelper.ConvertLength(this.ellipseGeometry.RadiusX * 2, "0.0").ToString();
                    Canvas.SetLeft(this.txt1,
                                    this.StartPoint.X - 60 + this.ellipseGeometry.RadiusX - 10);
                    Canvas.SetTop(this.txt1,
                                    this.StartPoint.Y - 20 - 10 - 8);
                }
                else
                {
                    this.ellipseGeometry.RadiusX = Math.Abs(width);              //长直径
                    this.ellipseGeometry.RadiusY = Math.Abs(width / 3);              //短直径
                    Canvas.SetLeft(this.Drawing, this.StartPoint.X - Math.Abs(width));//椭圆左上角
                    Canvas.SetTop(this.Drawing, this.StartPoint.Y - Math.Abs(width / 3));//椭圆左上角
                    this.pathSize1.Width = this.ellipseGeometry.RadiusX * 2;
                    this.pathSize1.Visibility = Visibility.Visible;
                    Canvas.SetLeft(this.pathSize1,
                                    this.StartPoint.X - Math.Abs(width));
                    Canvas.SetTop(this.pathSize1,
                                  this.StartPoint.Y - Math.Abs(width / 3) - 10);
                    this.txt1.Text = MathHelper.ConvertLength(this.ellipseGeometry.RadiusX * 2, "0.0").ToString();
                    Canvas.SetLeft(this.txt1,
                                    this.StartPoint.X - Math.Abs(width) + this.ellipseGeometry.RadiusX - 10);
                    Canvas.SetTop(this.txt1,
                                    this.StartPoint.Y - Math.Abs(width / 3) - 8 - 10);
                }
            }
            // Stored after sizing, so the next call compares against this pointer position.
            this.LastPoint = e;
        }

    }
}
