using System.Windows;

namespace Rostrum.Controls
{
    /// <summary>
    /// How a Toast looks: where, for how long (Time, in milliseconds), its text size, alignment and
    /// width.
    /// </summary>
    public class ToastOptions
    {
        public ToastLocation Location { get; set; } = ToastLocation.Center;

        public int Time { get; set; } = 2000;

        public double FontSize { get; set; } = 16;

        public HorizontalAlignment HorizontalContentAlignment { get; set; } = HorizontalAlignment.Center;

        public double Width { get; set; } = 300;
    }
}
