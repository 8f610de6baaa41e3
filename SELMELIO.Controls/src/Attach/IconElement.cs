/*
 * Attached properties that let any element carry an icon shape and an optional icon width and
 * height, read and written through the static Get/Set pairs. Nothing here draws the icon; the
 * values only sit on the element for whatever reads them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SELMELIO.Controls.Attach;

public class IconElement
{
    public static readonly DependencyProperty GeometryProperty =
        DependencyProperty.RegisterAttached("Geometry", typeof(Geometry), typeof(IconElement),
            new PropertyMetadata(default));
    public static void SetGeometry(DependencyObject element, Geometry value) => element.SetValue(GeometryProperty, value);
    public static Geometry GetGeometry(DependencyObject element) => (Geometry)element.GetValue(GeometryProperty);

    /// <summary>
    /// Width and Height default to NaN rather than 0, so an unset size stays distinct from a zero
    /// size; bound to a FrameworkElement's Width or Height, NaN means auto-size.
    /// </summary>
    public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached("Width",
        typeof(double), typeof(IconElement),
        new PropertyMetadata(double.NaN));
    public static void SetWidth(DependencyObject element, double value) => element.SetValue(WidthProperty, value);
    public static double GetWidth(DependencyObject element) => (double)element.GetValue(WidthProperty);

    public static readonly DependencyProperty HeightProperty = DependencyProperty.RegisterAttached("Height",
        typeof(double), typeof(IconElement),
        new PropertyMetadata(double.NaN));
    public static void SetHeight(DependencyObject element, double value) => element.SetValue(HeightProperty, value);
    public static double GetHeight(DependencyObject element) => (double)element.GetValue(HeightProperty);

}
