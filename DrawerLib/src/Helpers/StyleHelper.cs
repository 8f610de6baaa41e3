using System.Windows.Media;

namespace DrawerLib.Helpers
{
    /// <summary>
    /// The style new shapes are drawn with; each shape keeps a copy.
    /// </summary>
    public static class StyleHelper
    {
        public static DrawerStyle CurrentStyle { get; set; } = new DrawerStyle
        {
            Background = Brushes.Transparent,
            Border = Brushes.Black,
            Foreground = Brushes.Black,
            BorderSize = 3,
            FontSize = 16,
            SizePathSize = 1,
            Opacity = 1
        };
    }
}
