/*
 * Subclasses Button only to own a set of attached dependency properties: one CornerRadius and
 * seven SolidColorBrush slots named for the enabled, disabled, pressed and hover states. Each is
 * registered with RegisterAttached, so its static Get/Set pair works on any DependencyObject, not
 * only on MyButton instances. The class stores these values and nothing more; they affect
 * appearance only where a style, template or binding reads them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Student
{
    public class MyButton : Button
    {
        public MyButton()
        {
        }

        /// <summary>
        /// The single-argument constructor sets all four corners to 2, so TopLeft, TopRight,
        /// BottomRight and BottomLeft each read 2; CornerRadius is a struct, so each element gets
        /// its own copy of this value.
        /// </summary>
        private static readonly CornerRadius DefaultCornerRadius = new CornerRadius(2);
        /// <summary>
        /// Because the metadata carries a default, an element that never had the property set still
        /// returns the uniform radius of 2 from GetCornerRadius.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(MyButton),
            new PropertyMetadata(DefaultCornerRadius));

        /// <summary>
        /// The unboxing cast cannot meet null here, since the property always resolves at least to
        /// its registered default.
        /// </summary>
        public static CornerRadius GetCornerRadius(DependencyObject element)
        {
            return (CornerRadius)element.GetValue(CornerRadiusProperty);
        }

        public static void SetCornerRadius(DependencyObject element, CornerRadius value)
        {
            element.SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// No PropertyMetadata is given for any of the seven brush properties, so each one defaults
        /// to null until a value is set on the element.
        /// </summary>
        public static DependencyProperty BtnEnableBushProperty = DependencyProperty.RegisterAttached("BtnEnableBush", typeof(SolidColorBrush), typeof(MyButton));
        public static DependencyProperty BtnNotEnableBorderBushProperty = DependencyProperty.RegisterAttached("BtnNotEnableBorderBush", typeof(SolidColorBrush), typeof(MyButton));
        public static DependencyProperty BtnPressBushProperty = DependencyProperty.RegisterAttached("BtnPressBush", typeof(SolidColorBrush), typeof(MyButton));
        public static DependencyProperty BtnHoverBushProperty = DependencyProperty.RegisterAttached("BtnHoverBush", typeof(SolidColorBrush), typeof(MyButton));
        public static DependencyProperty BtnHoverBroadBushProperty = DependencyProperty.RegisterAttached("BtnHoverBroadBush", typeof(SolidColorBrush), typeof(MyButton));
        public static DependencyProperty BtnNotEnableForegroundProperty = DependencyProperty.RegisterAttached("BtnNotEnableForeground", typeof(SolidColorBrush), typeof(MyButton));
        public static DependencyProperty BtnPressForegroundProperty = DependencyProperty.RegisterAttached("BtnPressForeground", typeof(SolidColorBrush), typeof(MyButton));

        public static void SetBtnEnableBush(DependencyObject element, SolidColorBrush value)
        {
            element.SetValue(BtnEnableBushProperty, value);
        }
        /// <summary>
        /// An unset brush comes back as null, and casting null to SolidColorBrush returns null
        /// rather than throwing, so callers must handle that case; the other brush getters below
        /// behave the same way.
        /// </summary>
        public static SolidColorBrush GetBtnEnableBush(DependencyObject element)
        {
            return (SolidColorBrush)element.GetValue(BtnEnableBushProperty);
        }

        public static void SetBtnNotEnableBorderBush(DependencyObject element, SolidColorBrush value)
        {
            element.SetValue(BtnNotEnableBorderBushProperty, value);
        }
        public static SolidColorBrush GetBtnNotEnableBorderBush(DependencyObject element)
        {
            return (SolidColorBrush)element.GetValue(BtnNotEnableBorderBushProperty);
        }

        public static void SetBtnPressBush(DependencyObject element, SolidColorBrush value)
        {
            element.SetValue(BtnPressBushProperty, value);
        }
        public static SolidColorBrush GetBtnPressBush(DependencyObject element)
        {
            return (SolidColorBrush)element.GetValue(BtnPressBushProperty);
        }

        public static void SetBtnHoverBush(DependencyObject element, SolidColorBrush value)
        {
            element.SetValue(BtnHoverBushProperty, value);
        }
        public static SolidColorBrush GetBtnHoverBush(DependencyObject element)
        {
            return (SolidColorBrush)element.GetValue(BtnHoverBushProperty);
        }

        public static void SetBtnHoverBroadBush(DependencyObject element, SolidColorBrush value)
        {
            element.SetValue(BtnHoverBroadBushProperty, value);
        }
        public static SolidColorBrush GetBtnHoverBroadBush(DependencyObject element)
        {
            return (SolidColorBrush)element.GetValue(BtnHoverBroadBushProperty);
        }

        public static void SetBtnNotEnableForeground(DependencyObject element, SolidColorBrush value)
        {
            element.SetValue(BtnNotEnableForegroundProperty, value);
        }
        public static SolidColorBrush GetBtnNotEnableForeground(DependencyObject element)
        {
            return (SolidColorBrush)element.GetValue(BtnNotEnableForegroundProperty);
        }

        public static void SetBtnPressForeground(DependencyObject element, SolidColorBrush value)
        {
            element.SetValue(BtnPressForegroundProperty, value);
        }
        public static SolidColorBrush GetBtnPressForeground(DependencyObject element)
        {
            return (SolidColorBrush)element.GetValue(BtnPressForegroundProperty);
        }
    }

}
