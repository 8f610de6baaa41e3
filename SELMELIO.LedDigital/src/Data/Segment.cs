using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using SELMELIO.LedDigital.Segments;

namespace SELMELIO.LedDigital.Data
{
    /// <summary>
    /// One segment of an LED digit. The dot and the colon dots are ellipses; every other segment is
    /// a closed four-sided bar whose points GetPoints sets from the digit's DigitalParam.
    /// </summary>
    public abstract class Segment
    {
        protected Shape shape;

        protected Segment(DigitalParam dp)
        {
            if (this is DotSegment || this is DownColonSegment || this is UpColonSegment)
            {
                shape = new Ellipse();
            }
            else
            {
                var figure = new PathFigure { IsClosed = true, IsFilled = true };
                for (int i = 0; i < 4; i++)
                {
                    figure.Segments.Add(new LineSegment());
                }
                var geometry = new PathGeometry();
                geometry.Figures.Add(figure);
                shape = new Path { Data = geometry };
            }
            shape.HorizontalAlignment = HorizontalAlignment.Left;
            shape.VerticalAlignment = VerticalAlignment.Top;
            Update(dp);
        }

        public Shape Shape => shape;

        /// <summary>
        /// Lit segments are drawn fully, unlit ones faintly, both in the digit's brush.
        /// </summary>
        public void SetLit(bool isLit, Brush brush)
        {
            shape.Fill = brush;
            shape.Opacity = isLit ? 1 : 0.12;
        }

        /// <summary>
        /// Recomputes the points; a bar's figure starts at its last point so it closes on itself.
        /// </summary>
        public void Update(DigitalParam dp)
        {
            GetPoints(dp);
            if (shape is Path path)
            {
                var figure = ((PathGeometry)path.Data).Figures[0];
                figure.StartPoint = ((LineSegment)figure.Segments[figure.Segments.Count - 1]).Point;
            }
        }

        public abstract void GetPoints(DigitalParam dp);
    }
}
