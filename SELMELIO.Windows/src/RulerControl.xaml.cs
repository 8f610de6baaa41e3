/*
 * Code-behind for the straight ruler. The constructor draws the graduated visual into visualHost,
 * caps the border width at the ruler length, and caches the scale, rotate and translate transforms
 * from MainBorder. Thumb handlers resize, rotate, toggle the scale and move the ruler. A
 * measurement starts in DrawLineThumb_OnDragStarted, which fixes the direction, zero point and
 * start point. Drawing and EndDraw then project each pointer position onto the ruler edge, append
 * screen points to Lines, raise drawing events and show the length in millimeters.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using SELMELIO.Windows.XRuler.Extensions;


namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// RulerControl.xaml 的交互逻辑
    /// </summary>
    public partial class RulerControl
    {
        /// <summary>
        /// Rotation drag state: Rotate_OnDragStarted sets these fields and Rotate_OnDragDelta reads
        /// them.
        /// </summary>
        private Vector _startVector;
        private Point _centerPoint;
        private double _initialAngle;

        private GraduationRulerVisual _visual;

        public RulerControl()
        {
            InitializeComponent();

            GeometryType = DrawGeometryType.Polyline;
            // Registers an empty point list under the current _drawGeometryType key; the drawing
            // handlers clear and refill this list.
            Lines.Add(_drawGeometryType, []);

            _visual = new GraduationRulerVisual();
            _visual.Draw();
            visualHost.RulerVisual = _visual;
            visualHost.Init();
            visualHost.UpDataDrawing();
            // Caps the border width at the drawn ruler length.
            MainBorder.MaxWidth = _visual.RulerWidth;

            // Depends on the XAML TransformGroup holding scale, rotate and translate in that
            // order; the as-casts yield null if the order differs.
            _scaleTransform = ((TransformGroup)MainBorder.RenderTransform).Children[0] as ScaleTransform;
            _rotateTransform = ((TransformGroup)MainBorder.RenderTransform).Children[1] as RotateTransform;
            _translateTransform = ((TransformGroup)MainBorder.RenderTransform).Children[2] as TranslateTransform;
        }

        private void SizeThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Drag is damped to 60%, so a 10 px drag widens the ruler by 6 px; only the horizontal
            // component changes the width.
            var p = new Point(e.HorizontalChange * 0.6, e.VerticalChange * 0.6);
            var x = MainBorder.Width + p.X;
            if (x < MainBorder.MinWidth)
            {
                x = MainBorder.MinWidth;
            }
            MainBorder.Width = x;
        }
        private void Rotate_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Signed angle in degrees from the drag-start vector to the current pointer vector,
            // rounded to a whole degree and added to _initialAngle.
            var nowP = Mouse.GetPosition(MainBorder) - _centerPoint;
            var newAngle = Convert.ToInt32(Vector.AngleBetween(_startVector, nowP));
            _initialAngle += Math.Round((double)newAngle, 0);
            _rotateTransform.Angle = _initialAngle;
            // The readout shows the negated rotation angle.
            DisplayTb.Text = (-_initialAngle).ToString()+"°";
        }

        private void Rotate_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            // The pivot is the RenderTransformOrigin expressed in MainBorder's own coordinates.
            _centerPoint = MainBorder.TranslatePoint(new Point(MainBorder.Width * MainBorder.RenderTransformOrigin.X,
                MainBorder.Height * MainBorder.RenderTransformOrigin.Y), MainBorder);
            var p = Mouse.GetPosition(MainBorder);
            _startVector = p - _centerPoint;
            _initialAngle = _rotateTransform.Angle;
            DisplayTb.Text = (-_initialAngle).ToString() + "°";
        }

        private void ScaleThumb_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var bb = sender as ButtonBase;
            var x = _scaleTransform.ScaleX;
            // Toggles between 1 and 2; any other current scale resets to 1.
            x = x == 1 ? 2 : 1;
            _scaleTransform.ScaleX = _scaleTransform.ScaleY = x;
            SetScaleIcon(x == 1, bb);
        }
        private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Point startP = new Point(e.HorizontalChange, e.VerticalChange);
            // Rotates the drag delta by the ruler's rotation before adding it to the translation.
            startP = _rotateTransform.Transform(startP);
            _translateTransform.X += startP.X;
            _translateTransform.Y += startP.Y;
        }

        private void DrawLineThumb_OnDragStarted(object sender, MouseButtonEventArgs e)
        {
            // Direction is the ruler's rotated x axis; at 90° it is (0,1).
            var m = Matrix.Identity;
            m.Rotate(_rotateTransform.Angle);
            Direction = m.Transform(new Vector(1, 0));
            // ZeroPoint is standerBorder's top-left corner in visualHost coordinates, and every
            // projection uses it.
            ZeroPoint = standerBorder.TranslatePoint(new Point(0, 0), visualHost);
            var startP = Mouse.GetPosition(visualHost);
            StarPoint = startP.ProjToVector(ZeroPoint);
            // The list is reset and seeded with the start point before BeginDraw; if BeginDraw
            // fails, no Started event is raised.
            Lines[_drawGeometryType].Clear();
            Lines[_drawGeometryType].Add(StarPoint.ToScreen(visualHost));

            if (!BeginDraw())
                return;
            RaiseDrawing(DrawRulerState.Started);
        }

        protected override bool Drawing(Point sreenPoint)
        {
            if (!base.Drawing(sreenPoint))
                return false;
            var nowP = Mouse.GetPosition(visualHost);
            nowP = nowP.ProjToVector(ZeroPoint);

            Lines[_drawGeometryType].Add(nowP.ToScreen(visualHost));
            RaiseDrawing(DrawRulerState.Drawing);

            // Length in pixels from the start point, so 40 px reads as 10 mm.
            var ln = Point.Subtract(nowP, StarPoint).Length;
            DisplayTb.Text = PixelExtensions.ToMillimeters(ln).ToString() + "mm";
            return true;
        }

        protected override bool EndDraw(Point sreenPoint)
        {
            if (!base.EndDraw(sreenPoint))
                return false;
            var point = Mouse.GetPosition(visualHost);
            // The final projected point is stored as EndPoint and appended before the End event is
            // raised.
            EndPoint = point.ProjToVector(ZeroPoint);
            Lines[_drawGeometryType].Add(EndPoint.ToScreen(visualHost));
            RaiseDrawing(DrawRulerState.End);
            return true;
        }
    }
}
