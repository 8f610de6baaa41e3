// Stand-in for Blend's Microsoft.Expression.Drawing (not served by any registry here): a small working
// arc shape, the ring sector between StartAngle and EndAngle (degrees clockwise from 12 o'clock)
// that is ArcThickness thick, inside the shape's box.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Expression.Media;

namespace Microsoft.Expression.Shapes
{
    public sealed class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(nameof(StartAngle), typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register(nameof(EndAngle), typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(90d, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ArcThicknessProperty = DependencyProperty.Register(nameof(ArcThickness), typeof(double), typeof(Arc),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty ArcThicknessUnitProperty = DependencyProperty.Register(nameof(ArcThicknessUnit), typeof(UnitType), typeof(Arc),
            new FrameworkPropertyMetadata(UnitType.Pixel, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double ArcThickness
        {
            get { return (double)GetValue(ArcThicknessProperty); }
            set { SetValue(ArcThicknessProperty, value); }
        }

        public UnitType ArcThicknessUnit
        {
            get { return (UnitType)GetValue(ArcThicknessUnitProperty); }
            set { SetValue(ArcThicknessUnitProperty, value); }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width, double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double w = double.IsNaN(Width) ? ActualWidth : Width;
                double h = double.IsNaN(Height) ? ActualHeight : Height;
                if (w <= 0 || h <= 0)
                {
                    return Geometry.Empty;
                }
                var center = new Point(w / 2, h / 2);
                double outer = Math.Min(w, h) / 2;
                double thickness = ArcThicknessUnit == UnitType.Percent ? ArcThickness * outer : ArcThickness;
                double inner = Math.Max(0, outer - thickness);
                double sweep = Math.Min(360, Math.Abs(EndAngle - StartAngle));
                double start = Math.Min(StartAngle, EndAngle);
                if (sweep >= 360)
                {
                    var ring = new CombinedGeometry(GeometryCombineMode.Exclude,
                        new EllipseGeometry(center, outer, outer), new EllipseGeometry(center, inner, inner));
                    ring.Freeze();
                    return ring;
                }
                bool large = sweep > 180;
                var figure = new PathFigure { StartPoint = PointAt(center, outer, start), IsClosed = true };
                figure.Segments.Add(new ArcSegment(PointAt(center, outer, start + sweep), new Size(outer, outer), 0, large, SweepDirection.Clockwise, true));
                figure.Segments.Add(new LineSegment(PointAt(center, inner, start + sweep), true));
                figure.Segments.Add(new ArcSegment(PointAt(center, inner, start), new Size(inner, inner), 0, large, SweepDirection.Counterclockwise, true));
                var geometry = new PathGeometry(new[] { figure });
                geometry.Freeze();
                return geometry;
            }
        }

        private static Point PointAt(Point center, double radius, double angle)
        {
            double rad = angle * Math.PI / 180;
            return new Point(center.X + radius * Math.Sin(rad), center.Y - radius * Math.Cos(rad));
        }
    }
}
