// Stand-in for Microsoft.Expression.Drawing (Blend's shapes, not served by any registry here):
// the arc shape, with the members this code base uses.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    /// <summary>
    /// A ring segment from StartAngle to EndAngle (degrees, clockwise from 12 o'clock), ArcThickness
    /// wide, inside the shape's bounds.
    /// </summary>
    public class Arc : Shape
    {
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register(
            "StartAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register(
            "EndAngle", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(90d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ArcThicknessProperty = DependencyProperty.Register(
            "ArcThickness", typeof(double), typeof(Arc), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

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

        protected override Size MeasureOverride(Size constraint)
        {
            return new Size(double.IsInfinity(constraint.Width) ? 0 : constraint.Width, double.IsInfinity(constraint.Height) ? 0 : constraint.Height);
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var rx = ActualWidth / 2;
                var ry = ActualHeight / 2;
                if (rx <= 0 || ry <= 0)
                {
                    return Geometry.Empty;
                }
                var center = new Point(rx, ry);
                var inner = Math.Max(0, Math.Min(rx, ry) - ArcThickness);
                var sweep = EndAngle - StartAngle;
                var large = Math.Abs(sweep) > 180;
                var geometry = new StreamGeometry();
                using (var ctx = geometry.Open())
                {
                    ctx.BeginFigure(At(center, rx, ry, StartAngle), true, true);
                    ctx.ArcTo(At(center, rx, ry, EndAngle), new Size(rx, ry), 0, large, SweepDirection.Clockwise, true, false);
                    if (ArcThickness > 0 && inner > 0)
                    {
                        ctx.LineTo(At(center, inner, inner, EndAngle), true, false);
                        ctx.ArcTo(At(center, inner, inner, StartAngle), new Size(inner, inner), 0, large, SweepDirection.Counterclockwise, true, false);
                    }
                    else
                    {
                        ctx.LineTo(center, true, false);
                    }
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private static Point At(Point center, double rx, double ry, double degrees)
        {
            var radians = degrees * Math.PI / 180;
            return new Point(center.X + rx * Math.Sin(radians), center.Y - ry * Math.Cos(radians));
        }
    }
}
