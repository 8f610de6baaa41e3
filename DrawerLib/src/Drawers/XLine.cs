/*
 * XLine draws a straight line on the drawer's page canvas with a dimension mark beside it: a
 * bracket path set off to one side and a text block that shows the converted length. Create places
 * the visible line, two transparent wide hit lines, a hidden path, the label and the bracket path
 * on Drawer.Page, all starting at the press point. Update, DrawMinor and UpdateByAdorner then move
 * or re-read the end point and rebuild the bracket through the same steps, passing the geometry
 * through shared fields (angle, tangent1/2, vPerp and the mid/bottom/top points). A vertical line
 * therefore reuses the vPerp left by the last sloped pass. Finish stretches a very short line to a
 * default length, runs the base finish and cancels a line whose ends coincide.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DrawerLib.Helpers;
using System.Windows.Ink;
using System.ComponentModel;

namespace DrawerLib.Drawers
{
    public class XLine : XShape, IShape
    {
        /// <summary>
        /// The visible line. Its Tag refers back to this object and its Uid is the shape's Id, so
        /// that handlers reached through the element can find the shape.
        /// </summary>
        public Line Drawing;
        public Line Drawing1;
        public Line Drawing2;
        public TextBlock txtSize;
        /// <summary>
        /// Parsed from the style's ParallelLineData and added hidden; no method of this class
        /// changes it after Create.
        /// </summary>
        System.Windows.Shapes.Path pathSize1;

        /// <summary>
        /// Degrees from Math.Atan of the slope, so always in (-90, 90) for sloped lines; vertical
        /// lines get 90 when the end is above the start (smaller Y) and -90 otherwise.
        /// </summary>
        double angle;
        /// <summary>
        /// The line's ends shifted 20 units along the perpendicular; the bracket points are
        /// measured from these.
        /// </summary>
        Point tangent1;
        Point tangent2;


        /// <summary>
        /// Rebuilt with a new PathGeometry on every update and never edited in place.
        /// </summary>
        public System.Windows.Shapes.Path SizePath;
        PathFigure SizepathFigure;
        LineSegment SizeLine;
        PathGeometry SizeGeometry;


        /// <summary>
        /// Unit normal to the line. It persists between calls, and the vertical branches read
        /// whatever value it last held; on a fresh object that is the zero vector, which collapses
        /// every bracket point onto the tangents.
        /// </summary>
        Vector vPerp;
        /// <summary>
        /// Along vPerp the tick for each end runs from top (25) to bottom (50), and the dimension
        /// line joins the mid points (40).
        /// </summary>
        Point midA;
        Point midB;
        Point bottomA;
        Point bottomB;
        Point topA;
        Point topB;

        private int make = 10;

        /// <summary>
        /// Stores the drawer whose Page canvas receives every element this shape creates.
        /// </summary>
        public XLine(Helpers.Drawer drawer):base(drawer)
        {
            this.Drawer = drawer;
        }

        /// <summary>
        /// Starts a line at e with all ends collapsed onto e (±3 for the hit lines), so it has zero
        /// length until Update moves the end. Children are added in order, so the hit lines sit
        /// above the visible line on the canvas and catch the clicks first.
        /// </summary>
        public void Create(Point e)
        {
            IsDrawing = true;
            this.StartPoint = e;

            Drawing = new Line();
            Drawing.X1 = e.X;
            Drawing.Y1 = e.Y;
            Drawing.X2 = e.X;
            Drawing.Y2 = e.Y;
            Drawing.Stroke = StyleHelper.CurrentStyle.Border;
            Drawing.StrokeThickness = StyleHelper.CurrentStyle.BorderSize;
            Drawing.Opacity = 1;
            Drawing.Tag = this;
            Drawing.Uid = this.Id;
            Drawing.Cursor = Cursors.Hand;

            this.OwnedShape = Drawing;
            

            // Builds the shape's own DrawerStyle from the current style.
            Style = new DrawerStyle(DrawerLib.Helpers.StyleHelper.CurrentStyle);

            // Clicking selects the shape; a stylus touch on the visible line goes to OnErase.
            this.Drawing.MouseLeftButtonDown += new MouseButtonEventHandler(OnSelect);
            this.Drawing.StylusDown += new StylusDownEventHandler(OnErase);
            Drawer.Page.Children.Add(Drawing);

            // Tells the drawer a shape is being created; the matching reset is not done in this
            // class.
            Drawer.IsObjectCreating = true;

            Drawing1 = new Line();
            Drawing1.X1 = e.X+3;
            Drawing1.Y1 = e.Y+3;
            Drawing1.X2 = e.X+3;
            Drawing1.Y2 = e.Y+3;
            Drawing1.StrokeThickness = 15;
            Drawing1.Opacity = 0;
            Drawing1.Tag = this;
            Drawing1.Uid = this.Id;
            Drawing1.Cursor = Cursors.Hand;
            Drawer.Page.Children.Add(Drawing1);

            this.Drawing1.MouseLeftButtonDown += new MouseButtonEventHandler(OnSelect);
            HelpLine1 = Drawing1;

            Drawing2 = new Line();
            Drawing2.X1 = e.X-3;
            Drawing2.Y1 = e.Y-3;
            Drawing2.X2 = e.X-3;
            Drawing2.Y2 = e.Y-3;
            Drawing2.StrokeThickness = 15;
            Drawing2.Opacity = 0;
            Drawing2.Tag = this;
            Drawing2.Uid = this.Id;
            Drawing2.Cursor = Cursors.Hand;
            Drawer.Page.Children.Add(Drawing2);

            this.Drawing2.MouseLeftButtonDown += new MouseButtonEventHandler(OnSelect);
            HelpLine2 = Drawing2;

            // The geometry converter turns the style's path-markup string into a Geometry for
            // pathSize1.
            TypeConverter _geometryConverter = TypeDescriptor.GetConverter(typeof(Geometry));
            this.pathSize1 = new System.Windows.Shapes.Path();
            this.pathSize1.Visibility = Visibility.Hidden;
            this.pathSize1.Stroke = StyleHelper.CurrentStyle.Foreground;
            this.pathSize1.Stretch = Stretch.Fill;
            this.pathSize1.Data = (Geometry)_geometryConverter.ConvertFrom(StyleHelper.CurrentStyle.ParallelLineData);
            Drawer.Page.Children.Add(this.pathSize1);

            this.txtSize = new TextBlock();
            this.txtSize.Uid = Id;
            this.txtSize.FontSize = StyleHelper.CurrentStyle.FontSize;
            this.txtSize.Foreground = StyleHelper.CurrentStyle.Foreground;
            Drawer.Page.Children.Add(this.txtSize);

            this.SizePath = new System.Windows.Shapes.Path();
            this.SizePath.Stroke = StyleHelper.CurrentStyle.Foreground;
            this.SizePath.StrokeThickness = 1;
            Drawer.Page.Children.Add(this.SizePath);

        }

        /// <summary>
        /// Moves the end of the line to e while drawing and redraws the bracket; calls outside a
        /// drag (IsDrawing false) are ignored.
        /// </summary>
        public void Update(Point e)
        {
            if (!IsDrawing)
                return;
           
            int size=0;
            Point _start=new Point(){X=Drawing.X1,Y=Drawing.Y1};

            // Measured before X2/Y2 move to e, so the label shows the length from the previous
            // call; the first call after Create gives 0.
            size = MathHelper.GetDistance(_start, new Point(){X=Drawing.X2,Y=Drawing.Y2});

            Drawing.X2 = e.X;
            Drawing.Y2 = e.Y;

            this.Drawing1.X2 = e.X+3;
            this.Drawing1.Y2 = e.Y+3;

            this.Drawing2.X2 = e.X-3;
            this.Drawing2.Y2 = e.Y-3;

            double? wsp=null;
            if (this.StartPoint.X == e.X)
            {
                angle = (this.StartPoint.Y > e.Y) ? 90 : -90;
            }
            else { 
            // Slope of the line. Example: start (0,0), e (10,10) gives wsp 1 and angle 45.
            wsp = (e.Y - this.StartPoint.Y) / (e.X - this.StartPoint.X);
            angle=Math.Atan((double)wsp) / (Math.PI) * 180;}

            // With a horizontal line, -1/wsp would be infinite and the tangent Y would become NaN
            // (0 × infinity), so small positive values stand in for the slope and angle.
            if(wsp==0){ wsp=0.0049;angle=0.2822;}
            Point _tang;
            // Perpendicular slope; null for a vertical line, which takes the else branch instead.
            double? mf1 = (wsp != null) ? -1 / wsp : null;
            int offset = 20;
            if (mf1 != null)
            {
                // The x step along the perpendicular with length offset: dx =
                // sqrt(offset²/(1+m²)), so dx² + (m·dx)² = 400. Example: wsp 1 gives m -1, dx
                // 14.14, signed + because angle 45 > 0.
                double _coefX = Math.Sqrt((offset * offset) / (1 + ((double)mf1 * (double)mf1))) * (angle>0 ? 1:-1);


                this.tangent1.X = _coefX + this.StartPoint.X;
                this.tangent1.Y = this.StartPoint.Y + _coefX * (double)mf1;

                this.tangent2.X = _coefX + e.X;
                this.tangent2.Y = e.Y + _coefX * (double)mf1;

                // tangent1 - tangent2 is parallel to the line; rotating it by 90° gives the unit
                // normal.
                Vector v = this.tangent1 - this.tangent2;
                v.Normalize();

               this.vPerp = new Vector(-v.Y, v.X);

                midA = this.tangent1 + this.vPerp * (-40);
                midB = this.tangent2 + this.vPerp * (-40);

                bottomA = this.tangent1 + this.vPerp * (-50);
                bottomB = this.tangent2 + this.vPerp * (-50);

                topA = this.tangent1 + this.vPerp * (-25);
                topB = this.tangent2 + this.vPerp * (-25);


                // Both mid points use the same offset, so midB.X < midA.X exactly when e lies left
                // of the start. The bracket then switches to the opposite side of vPerp, and the
                // label moves further left.
                if (this.midB.X < this.midA.X)
                {
                    midA = this.tangent1 + this.vPerp * 40;
                    midB = this.tangent2 + this.vPerp * 40;

                    bottomA = this.tangent1 + this.vPerp * 50;
                    bottomB = this.tangent2 + this.vPerp * 50;

                    topA = this.tangent1 + this.vPerp * 25;
                    topB = this.tangent2 + this.vPerp * 25;

              

                    var tempPointa = bottomA;
                    var tempPointb = bottomB;

                    // size / 2 is integer division (e.g. 101 gives 50). The helper's point anchors
                    // the label near the bottom line.
                    _tang = TriangleHelper.FindTwoPoints(bottomA, bottomB, size / 2);

                    Canvas.SetLeft(this.txtSize, _tang.X - 35);
                    Canvas.SetTop(this.txtSize, _tang.Y);


                }
                else
                {
                    var tempPointa = bottomA;
                    var tempPointb = bottomB;
                    _tang = TriangleHelper.FindTwoPoints(bottomA, bottomB, size / 2);
                    Canvas.SetLeft(this.txtSize, _tang.X - 10);
                    Canvas.SetTop(this.txtSize, _tang.Y);
                }
                    

                
            }
            else
            {
                // A vertical line shifts its tangents 20 units in X: to the right when angle is
                // 90, to the left otherwise. This branch does not reposition the label.
                this.tangent1.X = this.StartPoint.X + ((angle==90) ? offset : offset*(-1));
                this.tangent1.Y = this.StartPoint.Y;

                this.tangent2.X = e.X + ((angle == 90) ? offset : offset*(-1));
                this.tangent2.Y = e.Y;

                midA = this.tangent1 + this.vPerp * 40;
                midB = this.tangent2 + this.vPerp * 40;

                bottomA = this.tangent1 + this.vPerp * 50;
                bottomB = this.tangent2 + this.vPerp * 50;

                topA = this.tangent1 + this.vPerp * 25;
                topB = this.tangent2 + this.vPerp * 25;
            }

            
            // One figure: a tick from topA to bottomA, an unstroked jump to midA, the dimension
            // line to midB, then down to bottomB and back up to topB for the second tick.
            this.SizeGeometry = new PathGeometry();
            this.SizepathFigure = new PathFigure();
            this.SizepathFigure.StartPoint = topA;

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = bottomA;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.IsStroked = false;
            this.SizeLine.Point = midA;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = midB;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = bottomB;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = topB;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeGeometry.Figures.Add(SizepathFigure);
                    
            this.SizePath.Data = SizeGeometry; 

            // The length is formatted through ConvertLength with one decimal place.
            this.txtSize.Text = MathHelper.ConvertLength(size,"0.0").ToString();
            
            // The bracket and label show only for lengths over 20. ActualWidth is set by WPF
            // layout, so it reflects the last layout pass; a path narrower than 5 has its text
            // cleared.
            if(size>20)
            {
                this.txtSize.Visibility = Visibility.Visible;
                this.SizePath.Visibility = Visibility.Visible;
                if (this.SizePath.ActualWidth < 5)
                {
                    this.txtSize.Text = "";
                    return;
                }
            }
            else
            {
                this.txtSize.Visibility = Visibility.Hidden;
                this.SizePath.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Applies IsShowSize to both the label and the bracket; pathSize1 is not touched.
        /// </summary>
        public override void ShowOrHideSize()
        {
            if (IsShowSize)
            {
                this.txtSize.Visibility = Visibility.Visible;
                this.SizePath.Visibility = Visibility.Visible;
            }
            else
            {
                this.txtSize.Visibility = Visibility.Hidden;
                this.SizePath.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Recomputes the bracket from the line's current ends rather than from a pointer position.
        /// Here size is the distance between bottomA and bottomB, which equals the line length
        /// because both points have the same offset.
        /// </summary>
        public override void UpdateByAdorner(double Height,double Width)
        {
            double? wsp=null;
            Point _start = new Point() { X = Drawing.X1, Y = Drawing.Y1 };
            Point _end = new Point() { X = Drawing.X2, Y = Drawing.Y2 };
            if (_start.X == _end.X)
            {
                angle = (_start.Y > _end.Y) ? 90 : -90;
            }
            else
            {
                wsp = (_end.Y - _start.Y) / (_end.X - _start.X);
                angle = Math.Atan((double)wsp) / (Math.PI) * 180;
            }
            // The same horizontal-slope substitution as in Update, which keeps the perpendicular
            // slope finite.
            if(wsp==0){ wsp=0.0049;angle=0.2822;}
            int size=0;
            Point _tang = new Point();
            double? mf1 = (wsp != null) ? -1 / wsp : null;
            int offset = 20;
            if (mf1 != null)
            {
                double _coefX = Math.Sqrt((offset * offset) / (1 + ((double)mf1 * (double)mf1))) * (angle > 0 ? 1 : -1);


                this.tangent1.X = _coefX + _start.X;
                this.tangent1.Y = _start.Y + _coefX * (double)mf1;

                this.tangent2.X = _coefX + _end.X;
                this.tangent2.Y = _end.Y + _coefX * (double)mf1;

                Vector v = this.tangent1 - this.tangent2;
                v.Normalize();

                this.vPerp = new Vector(-v.Y, v.X);

                midA = this.tangent1 + this.vPerp * (-40);
                midB = this.tangent2 + this.vPerp * (-40);

                bottomA = this.tangent1 + this.vPerp * (-50);
                bottomB = this.tangent2 + this.vPerp * (-50);

                topA = this.tangent1 + this.vPerp * (-25);
                topB = this.tangent2 + this.vPerp * (-25);


                if (this.midB.X < this.midA.X)
                {
                    midA = this.tangent1 + this.vPerp * 40;
                    midB = this.tangent2 + this.vPerp * 40;

                    bottomA = this.tangent1 + this.vPerp * 50;
                    bottomB = this.tangent2 + this.vPerp * 50;

                    topA = this.tangent1 + this.vPerp * 25;
                    topB = this.tangent2 + this.vPerp * 25;


                    var tempPointa = bottomA;
                    var tempPointb = bottomB;
                    // Set before the label is placed, so the text and its position come from the
                    // same measurement.
                    size = MathHelper.GetDistance(bottomA, bottomB);
                    this.txtSize.Text = MathHelper.ConvertLength(size,"0.0").ToString();

                    
                    _tang = TriangleHelper.FindTwoPoints(bottomA, bottomB, size / 2);

                    Canvas.SetLeft(this.txtSize, _tang.X - 35);
                    Canvas.SetTop(this.txtSize, _tang.Y);


                }
                else
                {
                    var tempPointa = bottomA;
                    var tempPointb = bottomB;

                    size = MathHelper.GetDistance(bottomA, bottomB);
                    this.txtSize.Text = MathHelper.ConvertLength(size,"0.0").ToString();

                    _tang = TriangleHelper.FindTwoPoints(bottomA, bottomB, size / 2);

                    Canvas.SetLeft(this.txtSize, _tang.X - 10);
                    Canvas.SetTop(this.txtSize, _tang.Y);
                    
                }




            }
            else
            {
                // Vertical case as in Update; the label text and position keep their previous
                // values.
                this.tangent1.X = _start.X + ((angle==90) ? offset : offset*(-1));
                this.tangent1.Y = _start.Y;

                this.tangent2.X = _end.X + ((angle==90) ? offset : offset*(-1));
                this.tangent2.Y = _end.Y;

                midA = this.tangent1 + this.vPerp * 40;
                midB = this.tangent2 + this.vPerp * 40;

                bottomA = this.tangent1 + this.vPerp * 50;
                bottomB = this.tangent2 + this.vPerp * 50;

                topA = this.tangent1 + this.vPerp * 25;
                topB = this.tangent2 + this.vPerp * 25;
            }


            this.SizeGeometry = new PathGeometry();
            this.SizepathFigure = new PathFigure();
            this.SizepathFigure.StartPoint = topA;

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = bottomA;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.IsStroked = false;
            this.SizeLine.Point = midA;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = midB;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = bottomB;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = topB;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeGeometry.Figures.Add(SizepathFigure);

            this.SizePath.Data = SizeGeometry;
        }

        /// <summary>
        /// Sets the end to e and rebuilds the bracket like Update. It neither checks IsDrawing nor
        /// changes visibility, and it takes the length from the bottom points, so the label matches
        /// the new end.
        /// </summary>
        public void DrawMinor(Point e)
        {
            this.Drawing.X2 = e.X;
            this.Drawing.Y2 = e.Y;

            this.Drawing1.X2 = e.X + 3;
            this.Drawing1.Y2 = e.Y + 3;

            this.Drawing2.X2 = e.X - 3;
            this.Drawing2.Y2 = e.Y - 3;

            double? wsp = null;
            if (this.StartPoint.X == e.X)
            {
                angle = (this.StartPoint.Y > e.Y) ? 90 : -90;
            }
            else
            {
                // No horizontal-slope substitution is made in this copy, so callers give a point
                // off the start's row (see Finish).
                wsp = (e.Y - this.StartPoint.Y) / (e.X - this.StartPoint.X);
                angle = Math.Atan((double)wsp) / (Math.PI) * 180;
            }

            int size = 0;
            Point _tang = new Point();
            double? mf1 = (wsp != null) ? -1 / wsp : null;
            int offset = 20;
            if (mf1 != null)
            {
                double _coefX = Math.Sqrt((offset * offset) / (1 + ((double)mf1 * (double)mf1))) * (angle > 0 ? 1 : -1);


                this.tangent1.X = _coefX + this.StartPoint.X;
                this.tangent1.Y = this.StartPoint.Y + _coefX * (double)mf1;

                this.tangent2.X = _coefX + e.X;
                this.tangent2.Y = e.Y + _coefX * (double)mf1;

                Vector v = this.tangent1 - this.tangent2;
                v.Normalize();

                this.vPerp = new Vector(-v.Y, v.X);

                midA = this.tangent1 + this.vPerp * (-40);
                midB = this.tangent2 + this.vPerp * (-40);

                bottomA = this.tangent1 + this.vPerp * (-50);
                bottomB = this.tangent2 + this.vPerp * (-50);

                topA = this.tangent1 + this.vPerp * (-25);
                topB = this.tangent2 + this.vPerp * (-25);


                if (this.midB.X < this.midA.X)
                {
                    midA = this.tangent1 + this.vPerp * 40;
                    midB = this.tangent2 + this.vPerp * 40;

                    bottomA = this.tangent1 + this.vPerp * 50;
                    bottomB = this.tangent2 + this.vPerp * 50;

                    topA = this.tangent1 + this.vPerp * 25;
                    topB = this.tangent2 + this.vPerp * 25;



                    var tempPointa = bottomA;
                    var tempPointb = bottomB;
                    // Equals the distance from StartPoint to e, since the two bottom points are
                    // offset equally from the line's ends.
                    size = MathHelper.GetDistance(bottomA, bottomB);
                    this.txtSize.Text = MathHelper.ConvertLength(size, "0.0").ToString();


                    _tang = TriangleHelper.FindTwoPoints(bottomA, bottomB, size / 2);

                    Canvas.SetLeft(this.txtSize, _tang.X - 35);
                    Canvas.SetTop(this.txtSize, _tang.Y);


                }
                else
                {
                    var tempPointa = bottomA;
                    var tempPointb = bottomB;

                    size = MathHelper.GetDistance(bottomA, bottomB);
                    this.txtSize.Text = MathHelper.ConvertLength(size, "0.0").ToString();

                    _tang = TriangleHelper.FindTwoPoints(bottomA, bottomB, size / 2);

                    Canvas.SetLeft(this.txtSize, _tang.X - 10);
                    Canvas.SetTop(this.txtSize, _tang.Y);

                }




            }
            else
            {
                this.tangent1.X = this.StartPoint.X + ((angle == 90) ? offset : offset * (-1));
                this.tangent1.Y = this.StartPoint.Y;

                this.tangent2.X = e.X + ((angle == 90) ? offset : offset * (-1));
                this.tangent2.Y = e.Y;

                midA = this.tangent1 + this.vPerp * 40;
                midB = this.tangent2 + this.vPerp * 40;

                bottomA = this.tangent1 + this.vPerp * 50;
                bottomB = this.tangent2 + this.vPerp * 50;

                topA = this.tangent1 + this.vPerp * 25;
                topB = this.tangent2 + this.vPerp * 25;
            }


            this.SizeGeometry = new PathGeometry();
            this.SizepathFigure = new PathFigure();
            this.SizepathFigure.StartPoint = topA;

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = bottomA;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.IsStroked = false;
            this.SizeLine.Point = midA;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = midB;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = bottomB;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeLine = new LineSegment();
            this.SizeLine.Point = topB;
            this.SizepathFigure.Segments.Add(SizeLine);

            this.SizeGeometry.Figures.Add(SizepathFigure);

            this.SizePath.Data = SizeGeometry; 
        }
        
        /// <summary>
        /// Closes the drag. A line shorter than 5 is stretched to a default end, and a line whose
        /// ends still match after the base finish is cancelled.
        /// </summary>
        public void Finish()
        {
            var tempPoint1 = new Point(){X=this.Drawing.X1,Y=this.Drawing.Y1};
            var tempPoint2 = new Point(){X=this.Drawing.X2,Y=this.Drawing.Y2};

            if (MathHelper.GetDistance(tempPoint1, tempPoint2)<5)
            {
                // Default end: 150 right and 1 up from the start. The one-unit rise makes the
                // slope -1/150, so DrawMinor's perpendicular slope -1/wsp = 150 stays finite.
                var tempPoint3 = new Point()
                {
                    X = this.StartPoint.X + 150,
                    Y = this.StartPoint.Y - 1
                };
                this.DrawMinor(tempPoint3);
            }

            base.Finish();

            // Set after base.Finish; setting it hides the size marks through ShowOrHideSize.
            this.IsShowSize = false;
            // Both ends equal means a zero-length line, which is dropped through Cancel.
            if(this.Drawing.X1==this.Drawing.X2 && this.Drawing.Y1==this.Drawing.Y2)
                this.Cancel();
        }
    }
}
