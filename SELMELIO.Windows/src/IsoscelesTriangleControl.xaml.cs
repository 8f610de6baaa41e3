/*
 * Hosts a right-isosceles triangle ruler that can be moved, rotated, scaled, resized and used to
 * draw a line along either leg. Pressing a leg thumb calls SetMeasureInfo, which picks that leg's
 * host and reference border. The press then seeds the stroke and calls BeginDraw. After that, the
 * base class routes mouse moves and the release to Drawing and EndDraw, which add points passed
 * through ProjToVector to that leg's list in Lines and raise DrawingEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using SELMELIO.Windows.XRuler.Extensions;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// 等腰直角三角板
    /// </summary>
    public partial class IsoscelesTriangleControl : RulerBorder
    {
        /// <summary>
        /// Rotation drag state, written by Rotate_OnDragStarted and read by each
        /// Rotate_OnDragDelta.
        /// </summary>
        Vector _startVector;
        Point _centerPoint;
        double _initialAngle;
        BaseTriangleVisual _horizonVisual;
        BaseTriangleVisual _verticalVisual;
        /// <summary>
        /// Set by SetMeasureInfo on a leg press and null before the first one; Drawing and EndDraw
        /// read positions through them.
        /// </summary>
        UIElement _measureVisual;
        private UIElement _standerBorder;

        public IsoscelesTriangleControl()
        {
            InitializeComponent();

            GeometryType = DrawGeometryType.Polyline;
            // Only the two legs get point lists, so strokes are keyed by one of these values.
            Lines.Add(DrawTriangleRulerLine.Horizen,new System.Collections.Generic.List<Point>());
            Lines.Add(DrawTriangleRulerLine.Vertical, new System.Collections.Generic.List<Point>());

            #region 初始化绘图引擎

            _horizonVisual = new BaseTriangleVisual { DrawTriangleRuler = DrawTriangleRulerLine.Horizen };
            _horizonVisual.Draw();
            _horizonVisualHost.RulerVisual = _horizonVisual;
            _horizonVisualHost.Init();
            _horizonVisualHost.UpDataDrawing();

            _verticalVisual = new BaseTriangleVisual { DrawTriangleRuler = DrawTriangleRulerLine.Vertical };
            _verticalVisual.Draw();
            _verticalVisualHost.RulerVisual = _verticalVisual;
            _verticalVisualHost.Init();
            _verticalVisualHost.UpDataDrawing();
            #endregion 初始化绘图引擎

            MainBorder.MaxWidth =  _horizonVisual.RulerWidth;
            MainBorder.MaxHeight = _horizonVisual.RulerHeght;

            // Relies on the XAML RenderTransform being a TransformGroup of scale, rotate and
            // translate, in that order.
            _scaleTransform = (RenderTransform as TransformGroup).Children[0] as ScaleTransform;
            _rotateTransform = (RenderTransform as TransformGroup).Children[1] as RotateTransform;
            _translateTransform = (RenderTransform as TransformGroup).Children[2] as TranslateTransform;
        }

        private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Point newTempTranslate = new Point(e.HorizontalChange, e.VerticalChange);
            // Drag deltas arrive in the rotated frame, and rotating them gives the shift in the
            // parent frame. For example, at 90° with the centre at the origin, a drag of (10,0)
            // moves the control by (0,10).
            newTempTranslate = _rotateTransform.Transform(newTempTranslate);
            _translateTransform.X += newTempTranslate.X;
            _translateTransform.Y += newTempTranslate.Y;
        }

        private void ScaleThumb_OnClick(object sender, RoutedEventArgs e)
        {
            ButtonBase bb = sender as ButtonBase;
            double scale = _scaleTransform.ScaleX;
            // Toggles between 1 and 1.4; any scale that is not exactly 1 goes back to 1.
            scale = scale == 1 ? 1.4 : 1;
            _scaleTransform.ScaleX = _scaleTransform.ScaleY = scale;
            SetScaleIcon(scale == 1, bb);
        }

        private void SizeThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Only the horizontal drag, damped to 60%, sets the side. The side is clamped to both
            // minimums and copied to the height so the triangle stays square; e.g. width 300 and a
            // 50 px drag give 330.
            Point newTempTranslate = new Point(e.HorizontalChange * 0.6, e.VerticalChange * 0.6);

            double newWidth = MainBorder.Width + newTempTranslate.X;
            if (newWidth < MainBorder.MinWidth)
            {
                newWidth = MainBorder.MinWidth;
            }

            if (newWidth < MainBorder.MinHeight)
            {
                newWidth = MainBorder.MinHeight;
            }
            MainBorder.Width = newWidth;
            MainBorder.Height = newWidth;
        }

        private void Rotate_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // MainBorder turns with the control, so this angle shrinks as the rotation catches up,
            // and adding it on each delta makes the ruler follow the cursor. For example, start
            // (100,0) and cursor (100,10) give about 5.7°, rounded to 6.
            Vector endVector = System.Windows.Point.Subtract(Mouse.GetPosition(MainBorder), _centerPoint);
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

        private void DrawHorizonLineThumb_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DrawTriangleRulerLine drawType = (DrawTriangleRulerLine)((System.Windows.FrameworkElement)sender).Tag;
            Matrix matrix = Matrix.Identity;
            matrix.Rotate(_rotateTransform.Angle);

            SetMeasureInfo(matrix, drawType);

            // The reference border's top-left, in the leg host's coordinates, is the origin for
            // projecting each mouse position of this stroke.
            ZeroPoint = _standerBorder.TranslatePoint(new Point(0, 0), _measureVisual);
            var screenPoint = Mouse.GetPosition(_measureVisual);
            StarPoint = screenPoint.ProjToVector(ZeroPoint);
            // Seeding the list before BeginDraw gives RaiseDrawing a first and last point. If
            // BeginDraw fails, the seeded point stays and no event is raised.
            Lines[_drawGeometryType].Clear();
            Lines[_drawGeometryType].Add(StarPoint.ToScreen(_measureVisual));

            if (!BeginDraw())
            {
                return;
            }
            RaiseDrawing(DrawRulerState.Started);
        }

        /// <summary>
        /// Direction is the leg's unit axis turned by the current rotation; e.g. at 90° the
        /// horizontal leg gives (0,1). None and Hypotenuse leave Direction and the host unchanged
        /// but still become _drawGeometryType.
        /// </summary>
        private void SetMeasureInfo(Matrix m, DrawTriangleRulerLine drawType)
        {
            switch (drawType)
            {
                case DrawTriangleRulerLine.None:
                    break;
                case DrawTriangleRulerLine.Horizen:
                    Direction = m.Transform(new Vector(1,0));
                    _measureVisual = _horizonVisualHost;
                    _standerBorder = standerHorizonBorder;
                    break;
                case DrawTriangleRulerLine.Vertical:
                    Direction = m.Transform(new Vector(0, 1));
                    _measureVisual = _verticalVisualHost;
                    _standerBorder = standerVerticalBorder;
                    break;
                case DrawTriangleRulerLine.Hypotenuse:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(drawType), drawType, null);
            }

            _drawGeometryType = drawType;
        }

        protected override bool Drawing(Point sreenPoint)
        {
            if (!base.Drawing(sreenPoint))
            {
                return false;
            }

           // The position is reread from the leg host so that it shares StarPoint's frame.
           var screenPoint = Mouse.GetPosition(_measureVisual);
            screenPoint = screenPoint.ProjToVector(ZeroPoint);
            Lines[_drawGeometryType].Add(screenPoint.ToScreen(_measureVisual));

            RaiseDrawing(DrawRulerState.Drawing);

            // Length runs from StarPoint to the current point after ProjToVector. The list keeps
            // growing, though RaiseDrawing reports only its first and last points.
            var length = Point.Subtract(screenPoint, StarPoint).Length;
            DisplayTb.Text = $"{length.ToMillimeters()}mm";
            return true;
        }

        protected override bool EndDraw(Point sreenPoint)
        {
            if (!base.EndDraw(sreenPoint))
            {
                return false;
            }
            var screenPoint = Mouse.GetPosition(_measureVisual);
            EndPoint = screenPoint.ProjToVector(ZeroPoint);
            Lines[_drawGeometryType].Add(EndPoint.ToScreen(_measureVisual));
            RaiseDrawing(DrawRulerState.End);
            return true;
        }
    }
}
