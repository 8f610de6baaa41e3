/*
 * Holds a group of WPF Style and BitmapImage values as settable properties with no logic of its
 * own, so a caller can fill it once and pass the whole set of visuals around as one object.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace lantevan.sdk.reader.View.UserControls
{
    public class PencilInfo
    {
        /// <summary>
        /// Each property stays null until a caller assigns it, and nothing here checks that all of
        /// them have been set.
        /// </summary>
        public Style PencilMenuEllipse3Style { get; set; }
        public Style PencilMenuEllipse6Style { get; set; }
        public Style PencilMenuEllipse10Style { get; set; }
        public Style PencilMenuArc1Style { get; set; }
        public Style PencilMenuArc2Style { get; set; }
        public Style PencilMenuArc3Style { get; set; }
        public Style PencilMenuArc4Style { get; set; }
        public BitmapImage CurveImageSource { get; set; }
        public BitmapImage LineImageSource { get; set; }
        public Style HighlightMenuArc1Style { get; set; }
        public Style HighlightMenuArc2Style { get; set; }
        public Style HighlightMenuArc3Style { get; set; }
        public Style HighlightMenuArc4Style { get; set; }

    }
}
