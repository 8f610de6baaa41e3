using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using SELMELIO.LedDigital.Data;

namespace SELMELIO.LedDigital.Segments
{
    /// <summary>
    /// Draws the top bar of a digit, the mirror of the bottom bar: narrow along the top edge, full width below.
    /// </summary>
    public class TopSegment : Segment
    {
        public TopSegment(DigitalParam dp)
            : base(dp)
        {
        }

        public override void GetPoints(DigitalParam dp)
        {
            var path = this.shape as Path;
            var w = dp.Width;
            var t = dp.Strokethickness;
            var d = dp.Space / 2;

            var figure = (path.Data as PathGeometry).Figures.First();
            (figure.Segments[0] as LineSegment).Point = new Point(t + d, 0);
            (figure.Segments[1] as LineSegment).Point = new Point(w - t - d, 0);
            (figure.Segments[2] as LineSegment).Point = new Point(w - d, t);
            (figure.Segments[3] as LineSegment).Point = new Point(d, t);
        }
    }
}
