/*
 * Hosts a protractor that can be moved, rotated, toggled between two scales, and opened with two
 * rods hinged at a pivot circle. Each rod drag measures the cursor's angle around the pivot,
 * starting from the bottom-left corner, and turns that rod's border. DisplayTb then shows the gap
 * between the two rods. The geometry type is None, so the base RaiseDrawing sends nothing for it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// 量角器
    /// </summary>
    public partial class ProtractorControl : RulerBorder
    {
        Vector _startVector;
        Point _centerPoint;
        double _initialAngle;
        ProtractorVisual _visual;

        public ProtractorControl()
        {
            InitializeComponent();

            GeometryType = DrawGeometryType.None;

            #region 初始化绘图引擎

            _visual = new ProtractorVisual();
            _visual.Draw();
            visualHost.RulerVisual = _visual;
            visualHost.Init();
            visualHost.UpDataDrawing();
            #endregion 初始化绘图引擎

            // Width is fixed at the visual's width plus 200 by making the minimum equal to the
            // maximum.
            MainBorder.MinWidth = MainBorder.MaxWidth = _visual.RulerWidth + 200;

            _scaleTransform = (RenderTransform as TransformGroup).Children[0] as ScaleTransform;
            _rotateTransform = (RenderTransform as TransformGroup).Children[1] as RotateTransform;
            _translateTransform = (RenderTransform as TransformGroup).Children[2] as TranslateTransform;

            PovitCircle.TranslatePoint(new Point(0, 0), MainBorder);
        }

        private void Rotate_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Vector endVector = System.Windows.Point.Subtract(Mouse.GetPosition(MainBorder), _centerPoint);
            // The position is in MainBorder's rotating frame, so each delta adds only the angle by
            // which the rotation still lags behind the cursor.
            double angle = Convert.ToInt32(Vector.AngleBetween(_startVector, endVector));
            _initialAngle += Math.Round(angle, 0);
            _rotateTransform.Angle = _initialAngle;
        }

        private void Rotate_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            _centerPoint = MainBorder.TranslatePoint(new Point(MainBorder.Width * MainBorder.RenderTransformOrigin.X, MainBorder.Height * MainBorder.RenderTransformOrigin.Y), MainBorder);
            Point startPoint = Mouse.GetPosition(MainBorder);
            _startVector = System.Windows.Point.Subtract(startPoint, _centerPoint);
            _initialAngle = _rotateTransform.Angle;
        }

        private void ScaleThumb_OnClick(object sender, RoutedEventArgs e)
        {
            ButtonBase bb = sender as ButtonBase;
            double scale = _scaleTransform.ScaleX;
            // Toggles between 1 and 1.5.
            scale = scale == 1 ? 1.5 : 1;
            _scaleTransform.ScaleX = _scaleTransform.ScaleY = scale;
            SetScaleIcon(scale == 1, bb);
        }

        private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Point newTempTranslate = new Point(e.HorizontalChange, e.VerticalChange);
            // Turns the drag delta from the rotated frame into the parent frame before moving.
            newTempTranslate = _rotateTransform.Transform(newTempTranslate);
            _translateTransform.X += newTempTranslate.X;
            _translateTransform.Y += newTempTranslate.Y;
        }

        /// <summary>
        /// Pivot centre and bottom-left corner in MainBorder coordinates, captured when a rod drag
        /// starts.
        /// </summary>
        Point _leftButtom;
        Point _povitCenter;

        private void Rod_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = (Thumb)sender;
            // Each thumb's border is found by name, e.g. LeftRodThumb maps to LeftRodThumbBorder,
            // and that border's RenderTransform must be a RotateTransform.
            RotateTransform rt = (RotateTransform)((FrameworkElement)MainBorder.FindName(thumb.Name + "Border")).RenderTransform;

            Vector endVector = System.Windows.Point.Subtract(Mouse.GetPosition(MainBorder), _povitCenter);
            var temp2 = System.Windows.Point.Subtract(_leftButtom, _povitCenter);
            endVector.Normalize();
            temp2.Normalize();
            // Measures from the pivot-to-bottom-left direction to the pivot-to-cursor direction,
            // rounded up to a whole degree.
            double angle = Vector.AngleBetween(temp2, endVector);
            angle = (int)Math.Ceiling(angle);
            // Just past the straight line the sign flips, so anything below -178 counts as 180;
            // e.g. -179.3 rounds up to -179 and becomes 180. Other negative angles leave the rod
            // where it is.
            if (angle < -178)
            {
                angle = 180;
            }

            if (angle < 0)
            {
                return;
            }
            // Subtracting 90 makes a 90° reading the rod's unturned position.
            rt.Angle = angle - 90;

            double rAngle = ((System.Windows.Media.RotateTransform)RightRodThumbBorder.RenderTransform).Angle;
            double lAngle = ((System.Windows.Media.RotateTransform)LeftRodThumbBorder.RenderTransform).Angle;
            // The reading is the gap between the rods; e.g. rod angles of -60 and 30 show 90°.
            double newAngle = Math.Abs(rAngle - lAngle);
            DisplayTb.Text = newAngle.ToString() + "°";
        }

        private void Rod_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            _povitCenter = PovitCircle.TranslatePoint(new Point(PovitCircle.Width * .5, PovitCircle.Height * .5), MainBorder);
            _leftButtom = new Point(0, MainBorder.Height);
        }
    }
}
