/*
 * Sizes the dot ellipse from DigitalParam's DotWidth and DotHeight and places it at DotX and DotY,
 * applied as left and top margin with zero right and bottom margin.
 */
using System.Windows.Shapes;
using SELMELIO.LedDigital.Data;

namespace SELMELIO.LedDigital.Segments
{
    public class DotSegment : Segment
    {
        /// <summary>
        /// cunstom dot segment
        /// </summary>
        /// <param name="dp"></param>
        public DotSegment(DigitalParam dp)
            : base(dp)
        {

        }

        public override void GetPoints(DigitalParam dp)
        {
            var dot = this.shape as Ellipse;
            dot.Width = dp.DotWidth;
            dot.Height = dp.DotHeight;
            dot.Margin = new System.Windows.Thickness(dp.DotX, dp.DotY, 0, 0);
        }
    }
}
