using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using SELMELIO.LedDigital.Data;

namespace SELMELIO.LedDigital.Segments
{
    /// <summary>
    /// Draws the middle bar of a digit, centred on half its height between the side bars.
    /// </summary>
    public class MiddleSegment : Segment
    {
        public MiddleSegment(DigitalParam dp)
            : base(dp)
        {
        }

        public override void GetPoints(DigitalParam dp)
        {
            var path = this.shape as Path;
            var w = dp.Width;
            var t = dp.Strokethickness;
            var d = dp.Space / 2;
            var mid = dp.Height / 2;

            // With Width 60, thickness 10 and Space 4, the bar spans x 12 to 48 and y mid - 5 to
            // mid + 5, half the gap clear of each side bar.
            var figure = (path.Data as PathGeometry).Figures.First();
            (figure.Segments[0] as LineSegment).Point = new Point(t + d, mid - t / 2);
            (figure.Segments[1] as LineSegment).Point = new Point(w - t - d, mid - t / 2);
            (figure.Segments[2] as LineSegment).Point = new Point(w - t - d, mid + t / 2);
            (figure.Segments[3] as LineSegment).Point = new Point(t + d, mid + t / 2);
        }
    }
}
