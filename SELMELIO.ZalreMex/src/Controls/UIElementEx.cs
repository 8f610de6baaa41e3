using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Runtime.CompilerServices;

namespace SELMELIO.ZalreMex.Controls
{
    /// <summary>
    /// Static layout helpers shared by controls.
    /// </summary>
    public class UIElementEx
    {
        // Helper to return a value that is rounded with respect to the DPI scale.
        // This is used for UI alignment to limit blurriness.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RoundLayoutValue(double value, double dpiScale)
        {
            double newValue;

            // If DPI == 1, don't use DPI-aware rounding.
            if (!DoubleUtil.AreClose(dpiScale, 1.0))
            {
                // Snaps to whole device pixels, e.g. 10.3 at scale 1.25 is 12.875, rounded to 13,
                // giving 10.4.
                newValue = Math.Round(value * dpiScale) / dpiScale;
                // If rounding produces a value unacceptable to layout (NaN, Infinity or MaxValue), use the original value.
                if (DoubleUtil.IsNaN(newValue) ||
                    Double.IsInfinity(newValue) ||
                    DoubleUtil.AreClose(newValue, Double.MaxValue))
                {
                    newValue = value;
                }
            }
            else
            {
                // At scale 1 a device pixel equals one unit, so plain rounding suffices.
                newValue = Math.Round(value);
            }

            return newValue;
        }


        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetAdorner<T>(DependencyObject d) where T : class
        {
            FrameworkElement fe = d as FrameworkElement;

            if (fe != null)
            {
                // Null when no adorner layer exists above the element.
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(fe);

                if (adornerLayer != null)
                {
                    var adorners = adornerLayer.GetAdorners(fe);

                    if (adorners != null && adorners.Count() > 0)
                    {
                        // Only the first adorner is checked; if it is not a T, null is returned
                        // even when a later one is.
                        return adorners.FirstOrDefault() as T;
                    }
                }
            }

            return null;
        }
    }
}
