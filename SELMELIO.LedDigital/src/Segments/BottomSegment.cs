/*
 * Reshapes one bar of a segmented digit. GetPoints takes the first figure of this segment's Path
 * and moves its four line segments to the corners of a trapezoid sized from DigitalParam, wide
 * along the top edge and narrowing below it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using SELMELIO.LedDigital.Data;

namespace SELMELIO.LedDigital.Segments
{
    public class BottomSegment : Segment
    {
        /// <summary>
        /// customize bottom segment
        /// </summary>
        /// <param name="dp"></param>
        public BottomSegment(DigitalParam dp)
            : base(dp)
        {

        }

        /// <summary>
        /// caluate points
        /// </summary>
        /// <param name="dp"></param>
        public override void GetPoints(DigitalParam dp)
        {
            var path = this.shape as Path;
            var size = dp.GetSegmentRect();
            var d = dp.Space / 2;
            var h = size.Height;
            var w = size.Width;
            var h1 = dp.Strokethickness / 2;
            var b = dp.BottomSegmentOffsetEffect;

            // Expects Data to be a PathGeometry whose first figure already holds four
            // LineSegments. With width 40, height 4, Space 2, thickness 4 and offset 0, the
            // corners are (1,4), (39,4), (33,10) and (7,10).
            var figure = (path.Data as PathGeometry).Figures.First();
            //first point
            (figure.Segments[0] as LineSegment).Point = new Point(d, h + b);
            //two point
            (figure.Segments[1] as LineSegment).Point = new Point(w - d, h + b);
            //three point
            (figure.Segments[2] as LineSegment).Point = new Point(w - h - h1 - d, h + h + h1 + b);
            //fource point
            (figure.Segments[3] as LineSegment).Point = new Point(h + h1 + d, h + h + h1 + b);
        }
    }
}
