using System.Windows.Shapes;
using SELMELIO.LedDigital.Data;

namespace SELMELIO.LedDigital.Segments
{
    /// <summary>
    /// Draws the upper dot of a colon as a circle whose diameter equals the stroke thickness.
    /// </summary>
    public class UpColonSegment : Segment
    {
        public UpColonSegment(DigitalParam dp)
            : base(dp)
        {
        }

        public override void GetPoints(DigitalParam dp)
        {
            var dot = this.shape as Ellipse;
            dot.Width = dp.Strokethickness;
            dot.Height = dp.Strokethickness;
            dot.Margin = new System.Windows.Thickness(dp.UpColonX, dp.UpColonY, 0, 0);
        }
    }
}
