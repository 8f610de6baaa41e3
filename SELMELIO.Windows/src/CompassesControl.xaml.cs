/*
 * Drives an on-screen compass made of two legs and a head inside MainCanvas. When LeftLeg first
 * has a real size, InitLegGeometry caches the canvas and leg transforms and moves the canvas pivot
 * onto LeftLeg's transform origin; every drag handler depends on those cached transforms. Dragging
 * the move thumb translates the whole compass. Dragging the rod spreads the legs and recomputes
 * the radius and leg angle. Dragging the rotate thumb turns the compass around the pivot, fills an
 * Arc and reports Started, Drawing and End through RaiseDrawing, using the radius left by the last
 * rod drag.
 */
using SELMELIO.Windows.XRuler.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// CompassesControl.xaml 的交互逻辑
    /// </summary>
    public partial class CompassesControl : RulerBorder
    {
        /// <summary>
        /// 显示2cm
        /// </summary>
        public const int PIXEL_TO_SHOW = 4;


        /// <summary>
        /// 绘制圆心
        /// </summary>
        private Point _centerPoint;


        /// <summary>
        /// 开始绘制的向量
        /// </summary>
        private Vector _startVector;


        /// <summary>
        /// 初始角度：开始绘制的角度
        /// </summary>
        private double _initialAngle;


        /// <summary>
        /// 圆规腿长度
        /// </summary>
        private double _legLength;


        /// <summary>
        /// 上一次的坐标
        /// </summary>
        private Point _lastPoint;


        /// <summary>
        /// 显示的腿长
        /// </summary>
        private double _legLengthShow
        {
            // Leg length divided by PIXEL_TO_SHOW and rounded to two decimals; a 200 px leg shows
            // as 50.
            get { return Math.Round(_legLength / PIXEL_TO_SHOW, 2); }
        }


        /// <summary>
        /// 半径
        /// </summary>
        private double _radiuns;


        private RotateTransform _leftLegRotateTransform;
        private RotateTransform _rightLegRotateTransform;
        private TranslateTransform _rightLegTranslateTransform;
        private TranslateTransform _headTranslateTransform;

        //圆规左腿和圆规右腿夹角
        private double _theta;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CompassesControl()
        {
            InitializeComponent();
            GeometryType = DrawGeometryType.Arc;
            LeftLeg.SizeChanged += LeftLeg_SizeChanged;
        }

        /// <summary>
        /// TranslatePoint and the leg size are only meaningful after layout, so setup waits for a
        /// positive size, then unsubscribes so it runs just once.
        /// </summary>
        private void LeftLeg_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width <= 0 || e.NewSize.Height <= 0)
            {
                return;
            }
            LeftLeg.SizeChanged -= LeftLeg_SizeChanged;
            InitLegGeometry();
        }

        private void InitLegGeometry()
        {
            // Expects MainCanvas's RenderTransform to be a TransformGroup holding scale, rotate
            // and translate, in that order; the casts and indexes rely on this.
            TransformGroup tfg = (TransformGroup)MainCanvas.RenderTransform;

            _scaleTransform = tfg.Children[0] as ScaleTransform;
            _rotateTransform = tfg.Children[1] as RotateTransform;
            _translateTransform = tfg.Children[2] as TranslateTransform;

            //计算圆规中心点
            _centerPoint = LeftLeg.TranslatePoint(new Point(LeftLeg.Width * LeftLeg.RenderTransformOrigin.X,
                                                         LeftLeg.Height * LeftLeg.RenderTransformOrigin.Y), MainCanvas);

            // Turns the pivot into a relative origin, so the canvas scales and rotates around it:
            // (100, 300) in a 400 × 400 canvas gives (0.25, 0.75). This needs explicit Width and
            // Height on MainCanvas.
            var pt = new Point(_centerPoint.X / MainCanvas.Width, _centerPoint.Y / MainCanvas.Height);
            MainCanvas.SetValue(RenderTransformOriginProperty, pt);

            //计算圆规高度
            _legLength = LeftLeg.Height;

            //圆规左腿旋转
            _leftLegRotateTransform = LeftLeg.RenderTransform as RotateTransform;

            //计算右圆规旋转
            _rightLegRotateTransform = ((TransformGroup)RightLeg.RenderTransform).Children[0] as RotateTransform;
            _rightLegTranslateTransform = ((TransformGroup)RightLeg.RenderTransform).Children[1] as TranslateTransform;

            //拿笔偏移
            _headTranslateTransform = HeadGrid.RenderTransform as TranslateTransform;
        }

        //移动事件
        private void MoveThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Point p = new Point(e.HorizontalChange, e.VerticalChange);
            // Rotates the drag delta by the canvas's current angle, so the compass follows the
            // pointer at any orientation.
            p = _rotateTransform.Transform(p);

            _translateTransform.X += p.X;
            _translateTransform.Y += p.Y;
        }

        private void Rotate_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            var startPoint = RightEllipse.TranslatePoint(new Point(RightEllipse.Width, RightEllipse.Height), MainCanvas);

            _startVector = Point.Subtract(startPoint, _centerPoint);
            _initialAngle = _rotateTransform.Angle;

            // When BeginDraw refuses, no Arc is created and Started is not raised, although the
            // start vector and angle have already been captured.
            if (!BeginDraw())
                return;

            Arc = new DrawArc();

            Arc.StartPoint = startPoint.ToScreen(MainCanvas);
            // _radiuns stays 0 until the rod has been dragged at least once.
            Arc.Radius = _radiuns;
            Arc.Center = _centerPoint.ToScreen(MainCanvas);
            Arc.CenterAngle = 0;

            RaiseDrawing(DrawRulerState.Started);
        }

        private void RotateThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // When Drawing refuses the point, the compass is not turned either.
            if (!Drawing(Mouse.GetPosition(MainCanvas).ToScreen(MainCanvas)))
                return;

            // The pointer is read in MainCanvas's own, already rotated frame. After each update,
            // the signed angle from the unchanged start vector is therefore only the turn still
            // missing, which is why it is added as an increment.
            var endVector = Point.Subtract(Mouse.GetPosition(MainCanvas), _centerPoint);
            //取得两个向量的角度
            double angleBetween = Vector.AngleBetween(_startVector, endVector);

            // The running angle goes through ClampAngle, while Arc.CenterAngle below keeps the
            // unclamped total sweep.
            _initialAngle = (_initialAngle + angleBetween).ClampAngle();

            _rotateTransform.Angle = _initialAngle;

            Arc.CenterAngle += angleBetween;

            RaiseDrawing(DrawRulerState.Drawing);
        }

        protected override bool EndDraw(Point sreenPoint)
        {
            if (!base.EndDraw(sreenPoint)) return false;

            RaiseDrawing(DrawRulerState.End);

            return true;
        }

        /// <summary>
        /// 移动杆事件：边距会影响到gemetry的值
        /// <see cref="InitLegGeometry()"/>
        /// </summary>
        private void RodThumb_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            _lastPoint = Mouse.GetPosition(MainCanvas);
        }

        private void RodThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            Point p = new Point(e.HorizontalChange, e.VerticalChange);
            p = _rotateTransform.Transform(p);

            var x = p.X;
            // Stops widening above 48 degrees and narrowing below 1. The check uses the angle from
            // the previous step, so one large delta can overshoot slightly.
            if (_theta > 48 && x > 0)
            {
                return;
            }

            if (_theta < 1 && x < 0)
            {
                return;
            }

            //笔移动
            _headTranslateTransform.X += p.X;
            // Only the horizontal part of the rotated delta moves the head and right leg; their
            // vertical offset is recomputed below.
            _rightLegTranslateTransform.X += p.X;

            //计算半径
            Point p1 = LeftEllipse.TranslatePoint(new Point(LeftEllipse.Width, LeftEllipse.Height), MainCanvas);
            p1.Offset(LeftEllipse.Margin.Right, LeftEllipse.Margin.Top);
            Point p2 = RightEllipse.TranslatePoint(new Point(RightEllipse.Width, RightEllipse.Height), MainCanvas);
            p2.Offset(-RightEllipse.Margin.Left, RightEllipse.Margin.Top);
            // The radius is the distance between the two ellipse anchor points, each shifted by
            // its ellipse's margins.
            _radiuns = p1.Distance(p2);

            //夹角
            double rb = Math.Asin(_radiuns * 0.5 / _legLength);
            // Half the radius over the leg length is the sine of each leg's tilt. A 200 px leg and
            // a 100 px radius give asin(0.25) ≈ 14.5°, so the legs turn by +14.5° and −14.5°. A
            // radius over twice the leg length would make Math.Asin return NaN.
            _theta = rb.ToDegree();
            _leftLegRotateTransform.Angle = _theta;
            _rightLegRotateTransform.Angle = -_theta;

            //底部偏移
            var ty = _legLength - Math.Cos(rb) * _legLength;
            // L − L·cos θ is the height a leg of length L loses when tilted by θ. For 200 px and
            // 14.5° this is about 6.4 px, applied to both the right leg and the head.
            _rightLegTranslateTransform.Y = ty;
            //笔偏移Y
            _headTranslateTransform.Y = ty;
        }
    }
}
