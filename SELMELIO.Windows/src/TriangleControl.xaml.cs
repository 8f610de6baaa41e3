/*
 * Code-behind for the triangle ruler, which has two measurable edges, each drawn by its own
 * BaseTriangleVisual and host and each with its own point list in Lines. Pressing an edge's thumb
 * reads the edge from the sender's Tag; SetMeasureInfo then chooses the direction, host, reference
 * border and list key, and Drawing and EndDraw use these. Move, scale and rotate work as on the
 * straight ruler. The border height is kept at width × TanApexAngle at construction and on every
 * resize.
 */
using SELMELIO.Windows.XRuler.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// TriangleControl.xaml 的交互逻辑
    /// </summary>
    public partial class TriangleControl
    {
        private Vector _startVector;
        private Point _centerPoint;
        private double _initialAngle;

        private BaseTriangleVisual _horizonVisual;
        private BaseTriangleVisual _verticalVisual;

        /// <summary>
        /// Set by SetMeasureInfo and read by Drawing and EndDraw, so they stay null until an edge
        /// thumb is pressed.
        /// </summary>
        private UIElement _measureVisual;
        private UIElement _standerBorder;
        public TriangleControl()
        {
            InitializeComponent();

            GeometryType = DrawGeometryType.Polyline;
            // Only the Horizen and Vertical keys get point lists.
            Lines.Add(DrawTriangleRulerLine.Horizen, []);
            Lines.Add(DrawTriangleRulerLine.Vertical, []);

            // The horizontal edge uses an apex angle of 30; the vertical visual keeps its default.
            _horizonVisual = new BaseTriangleVisual {DrawTriangleRuler = DrawTriangleRulerLine.Horizen, ApexAngle=30};
            _horizonVisual.Init();
            _horizonVisual.Draw();
            _horizonVisualHost.RulerVisual = _horizonVisual;
            _horizonVisualHost.Init();
            _horizonVisualHost.UpDataDrawing();

            _verticalVisual = new BaseTriangleVisual { DrawTriangleRuler = DrawTriangleRulerLine.Vertical };
            _verticalVisual.Init();
            _verticalVisual.Draw();
            _verticalVisualHost.RulerVisual = _verticalVisual;
            _verticalVisualHost.Init();
            _verticalVisualHost.UpDataDrawing();

            // Caps both dimensions at the horizontal visual's drawn size.
            MainBorder.MaxWidth = _horizonVisual.RulerWidth;
            MainBorder.MaxHeight = _horizonVisual.RulerHeght;

            _scaleTransform = ((TransformGroup)MainBorder.RenderTransform).Children[0] as ScaleTransform;
            _rotateTransform = ((TransformGroup)MainBorder.RenderTransform).Children[1] as RotateTransform;
            _translateTransform = ((TransformGroup)MainBorder.RenderTransform).Children[2] as TranslateTransform;

            // If TanApexAngle is 0.5, a width of 200 gives a height of 100.
            MainBorder.Height = MainBorder.Width * _horizonVisual.TanApexAngle;
        }

        private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Point startP = new Point(e.HorizontalChange, e.VerticalChange);
            startP = _rotateTransform.Transform(startP);
            _translateTransform.X += startP.X;
            _translateTransform.Y += startP.Y;
        }


        private void ScaleThumb_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            var bb = sender as ButtonBase;
            var x = _scaleTransform.ScaleX;
            // Toggles between 1 and 1.4; any other current scale resets to 1.
            x = x == 1 ? 1.4 : 1;
            _scaleTransform.ScaleX = _scaleTransform.ScaleY = x;
            SetScaleIcon(x == 1, bb);
        }

        private void SizeThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Width is clamped against MinWidth and then MinHeight, so it is at least the larger
            // of the two; with MinWidth 100, MinHeight 150 and a new width of 120, the width
            // becomes 150. Height is then recomputed from the apex tangent.
            var p = new Point(e.HorizontalChange * 0.6, e.VerticalChange * 0.6);
            var x = MainBorder.Width + p.X;
            if (x < MainBorder.MinWidth)
            {
                x = MainBorder.MinWidth;
            }
            if (x < MainBorder.MinHeight)
            {
                x = MainBorder.MinHeight;
            }
            MainBorder.Width = x;

            MainBorder.Height = _horizonVisual.TanApexAngle * x;
        }

        private void Rotate_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            var nowP = Mouse.GetPosition(MainBorder) - _centerPoint;
            var newAngle = Convert.ToInt32(Vector.AngleBetween(_startVector, nowP));
            _initialAngle += Math.Round((double)newAngle, 0);
            _rotateTransform.Angle = _initialAngle;
        }

        private void Rotate_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            _centerPoint = MainBorder.TranslatePoint(new Point(MainBorder.Width * MainBorder.RenderTransformOrigin.X,
                MainBorder.Height * MainBorder.RenderTransformOrigin.Y), MainBorder);
            var p = Mouse.GetPosition(MainBorder);
            _startVector = p - _centerPoint;
            _initialAngle = _rotateTransform.Angle;
        }

        private void DrawHorizonLineThumb_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Unboxing fails unless the thumb's Tag holds a DrawTriangleRulerLine.
            var drawType = (DrawTriangleRulerLine)((FrameworkElement)sender).Tag;
            var m = Matrix.Identity;
            m.Rotate(_rotateTransform.Angle);
            SetMeasureInfo(m, drawType);

            // ZeroPoint and the start point are in the coordinates of the host chosen for that
            // edge.
            ZeroPoint = _standerBorder.TranslatePoint(new Point(0, 0), _measureVisual);
            var startP = Mouse.GetPosition(_measureVisual);
            StarPoint = startP.ProjToVector(ZeroPoint);
            Lines[_drawGeometryType].Clear();
            Lines[_drawGeometryType].Add(StarPoint.ToScreen(_measureVisual));

            if (!BeginDraw())
                return;
            RaiseDrawing(DrawRulerState.Started);
        }

        private void SetMeasureInfo(Matrix m, DrawTriangleRulerLine drawType)
        {
            switch (drawType)
            {
                case DrawTriangleRulerLine.Horizen:
                    // The horizontal edge measures along the rotated x axis and the vertical edge
                    // along the rotated y axis; at 90° these are (0,1) and (-1,0).
                    Direction = m.Transform(new Vector(1, 0));
                    _measureVisual = _horizonVisualHost;
                    _standerBorder = standerHorizonBorder;
                    _drawGeometryType = drawType;
                    break;
                case DrawTriangleRulerLine.Vertical:
                    Direction = m.Transform(new Vector(0, 1));
                    _measureVisual = _verticalVisualHost;
                    _standerBorder = standerVerticalBorder;
                    _drawGeometryType = drawType;
                    break;
                case DrawTriangleRulerLine.Hypotenuse:
                case DrawTriangleRulerLine.None:
                    // Hypotenuse and None change only the key, so Direction, _measureVisual and
                    // _standerBorder keep their previous values.
                    _drawGeometryType = drawType;
                    break;
                default:
                    // Reached only for values outside the declared enum members.
                    throw new ArgumentOutOfRangeException(nameof(drawType), drawType, null);
            }
        }

        protected override bool Drawing(Point sreenPoint)
        {
            if (!base.Drawing(sreenPoint))
                return false;
            var nowP = Mouse.GetPosition(_measureVisual);
            nowP = nowP.ProjToVector(ZeroPoint);

            Lines[_drawGeometryType].Add(nowP.ToScreen(_measureVisual));
            RaiseDrawing(DrawRulerState.Drawing);

            // Length in pixels along the chosen edge, converted at 4 px per mm.
            var ln = Point.Subtract(nowP, StarPoint).Length;
            DisplayTb.Text = PixelExtensions.ToMillimeters(ln).ToString() + "mm";
            return true;
        }

        protected override bool EndDraw(Point sreenPoint)
        {
            if (!base.EndDraw(sreenPoint))
                return false;
            var point = Mouse.GetPosition(_measureVisual);
            // Projects onto the edge chosen when the drag started and appends it as the last point
            // of that edge's list.
            EndPoint = point.ProjToVector(ZeroPoint);
            Lines[_drawGeometryType].Add(EndPoint.ToScreen(_measureVisual));
            RaiseDrawing(DrawRulerState.End);
            return true;
        }

    }
}
