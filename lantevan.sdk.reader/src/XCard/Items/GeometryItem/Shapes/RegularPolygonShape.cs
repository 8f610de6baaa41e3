using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace lantevan.sdk.reader.XCard.Items.GeometryItem.Shapes
{
    /// <summary>
    /// A regular polygon with Sides corners (the first at the top) that fills its box.
    /// </summary>
    public class RegularPolygonShape : Shape, IShapeDrawingSerializer
    {
        public static readonly DependencyProperty SidesProperty =
            DependencyProperty.Register("Sides", typeof(int), typeof(RegularPolygonShape),
                new FrameworkPropertyMetadata(5, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public RegularPolygonShape()
        {
            // The corners are computed in a fixed 200×200 box, and Fill stretches that box to the
            // shape's size.
            Stretch = Stretch.Fill;
        }

        public int Sides
        {
            get { return (int)GetValue(SidesProperty); }
            // Values below 3 become 3, but only through this property. A direct SetValue or a
            // binding skips the clamp.
            set { SetValue(SidesProperty, Math.Max(3, value)); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new StreamGeometry();
                using (var context = geometry.Open())
                {
                    for (int i = 0; i < Sides; i++)
                    {
                        // Starting at -π/2 puts the first corner at the top. E.g. 4 sides give
                        // (100,0), (200,100), (100,200), (0,100).
                        var angle = 2 * Math.PI * i / Sides - Math.PI / 2;
                        var point = new Point(100 + 100 * Math.Cos(angle), 100 + 100 * Math.Sin(angle));
                        // The figure is filled and closed, so the last corner joins the first
                        // without a LineTo.
                        if (i == 0) context.BeginFigure(point, true, true);
                        else context.LineTo(point, true, false);
                    }
                }
                // Once frozen, the geometry cannot change and can be shared across threads.
                geometry.Freeze();
                return geometry;
            }
        }

        public ShapeData Save()
        {
            return new ShapeData
            {
                Sides = Sides,
                Fill = Fill?.ToString(),
                Stroke = Stroke?.ToString(),
                StrokeThickness = StrokeThickness
            };
        }

        public void Load(ShapeData data)
        {
            Sides = data.Sides;
            Fill = ToBrush(data.Fill);
            Stroke = ToBrush(data.Stroke);
            StrokeThickness = data.StrokeThickness;
        }

        private static Brush ToBrush(string color)
        {
            // A null or empty colour gives no brush. A string ColorConverter cannot read throws.
            return string.IsNullOrEmpty(color) ? null : new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
        }
    }
}
