/*
 * Makes the lower colon dot a circle whose diameter is the stroke thickness, so a thickness of 4
 * gives a 4 by 4 dot, placed by left and top margin at DownColonX and DownColonY.
 */
using System.Windows.Shapes;
using SELMELIO.LedDigital.Data;

namespace SELMELIO.LedDigital.Segments
{
    public class DownColonSegment : Segment
    {
        /// <summary>
        /// customize down clon segment
        /// </summary>
        /// <param name="dp"></param>
        public DownColonSegment(DigitalParam dp)
            : base(dp)
        {
            
        }

        public override void GetPoints(DigitalParam dp)
        {
            var dot = this.shape as Ellipse;
            dot.Width = dp.Strokethickness;
            dot.Height = dp.Strokethickness;
            dot.Margin = new System.Windows.Thickness(dp.DownColonX, dp.DownColonY, 0, 0);
        }
    }
}
