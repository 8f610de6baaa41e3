/*
 * Holds the brushes, sizes and opacity that drawers use, plus two fixed path strings for dimension
 * marks. The copy constructor lets one style be cloned from another.
 */
using System.Windows.Media;

namespace DrawerLib
{
   public class DrawerStyle
    {
     public Brush Background { get; set; }
     public Brush Border { get; set; }
     public Brush Foreground { get; set; }
     public double BorderSize { get; set; }
     public double FontSize { get; set; }
     public double SizePathSize { get; set; }
     /// <summary>
     /// WPF path markup in a 0–100 span: end ticks at y 0 and 100, and a stem at x 5 broken between
     /// 35 and 65 to leave a middle gap. ParallelLineData is the same shape laid horizontally.
     /// </summary>
     public string  VerticalLineData => " M 5,0 5,35  M 0,0 10,0  M 0,100 10,100  M 5,65 5,100";
     public string  ParallelLineData => " M0,0 0,10 M 0,5 35,5 M 100,5 65,5  M 100,0 100,10";

     public double Opacity { get; set; }

        /// <summary>
        /// Copies each settable property. Brushes are assigned by reference, so both styles share
        /// the same Brush objects.
        /// </summary>
        public DrawerStyle(DrawerStyle style)
        {
            Background = style.Background;
            Border = style.Border;
            BorderSize = style.BorderSize;
            FontSize = style.FontSize;
            Opacity = style.Opacity;
            Foreground = style.Foreground;
            FontSize = style.FontSize;
            SizePathSize = style.SizePathSize;
        }

        public DrawerStyle()
        {
           

        }
    }
}
