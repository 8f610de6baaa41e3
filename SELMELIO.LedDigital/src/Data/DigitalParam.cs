using System.Windows;

namespace SELMELIO.LedDigital.Data
{
    /// <summary>
    /// The sizes of one LED digit, from which each segment works out its points: a digit Width by
    /// Height with bars Strokethickness thick and Space between neighbouring bars.
    /// </summary>
    public class DigitalParam
    {
        public double Width { get; set; } = 40;
        public double Height { get; set; } = 70;
        public double Strokethickness { get; set; } = 8;
        public double Space { get; set; } = 2;

        /// <summary>
        /// Width of the cell that holds a colon or a dot.
        /// </summary>
        public double ColonWidth => Strokethickness * 2;

        /// <summary>
        /// Moves the bottom bar down from the top of the digit to its foot.
        /// </summary>
        public double BottomSegmentOffsetEffect => Height - Strokethickness * 3 / 2;

        public double UpColonX => (ColonWidth - Strokethickness) / 2;
        public double UpColonY => Height / 3 - Strokethickness / 2;
        public double DownColonX => (ColonWidth - Strokethickness) / 2;
        public double DownColonY => Height * 2 / 3 - Strokethickness / 2;

        public double DotWidth => Strokethickness;
        public double DotHeight => Strokethickness;
        public double DotX => (ColonWidth - Strokethickness) / 2;
        public double DotY => Height - Strokethickness;

        /// <summary>
        /// The band a horizontal bar is drawn from: the digit's width by half a bar's thickness.
        /// </summary>
        public Size GetSegmentRect()
        {
            return new Size(Width, Strokethickness / 2);
        }
    }
}
