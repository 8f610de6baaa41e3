using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// The control's eight arguments in order: both end points, then colour, width, style and
    /// opacity. Handler changes are discarded; nothing goes back to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnDrawLineAnnotEvent
    {
        public float startX;
        public float startY;
        public float endX;
        public float endY;
        public int lineColor;
        public float lineWidth;
        public int lineStyle;
        public float opacity;

        public _DFoxitPDFSDKEvents_OnDrawLineAnnotEvent(float startX, float startY, float endX, float endY, int lineColor, float lineWidth, int lineStyle, float opacity)
        {
            this.startX = startX;
            this.startY = startY;
            this.endX = endX;
            this.endY = endY;
            this.lineColor = lineColor;
            this.lineWidth = lineWidth;
            this.lineStyle = lineStyle;
            this.opacity = opacity;
        }
    }
}
