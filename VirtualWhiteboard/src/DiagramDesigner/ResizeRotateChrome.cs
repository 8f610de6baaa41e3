/*
 * A control with no drawing logic of its own: its look comes from the style keyed to its own type.
 * It carries one bool dependency property, IsViewBox.
 */
using System.Windows;
using System.Windows.Controls;

namespace DiagramDesigner
{
    /// <summary>
    /// Control object within the ResizeRotateAdorner
    /// </summary>
    public class ResizeRotateChrome:Control
    {
        /// <summary>
        /// Defaults to false. The change callback is empty and the coerce callback returns the
        /// value unchanged, so setting it only stores the value.
        /// </summary>
        public static readonly DependencyProperty IsViewBoxProperty = DependencyProperty.Register("IsViewBox"
           , typeof(bool), typeof(ResizeRotateChrome)
           , new PropertyMetadata(false, PropertyChanged, CoerceValue));
        public bool IsViewBox
        {
            get { return (bool)GetValue(IsViewBoxProperty); }
            set { SetValue(IsViewBoxProperty, value); }
        }
        private static void PropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {

        }
        private static object CoerceValue(DependencyObject dobj, object newValue)
        {
            return newValue;
        }
        static ResizeRotateChrome()
        {
            // Makes WPF look up the default style keyed to ResizeRotateChrome rather than the one
            // for Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeRotateChrome), new FrameworkPropertyMetadata(typeof(ResizeRotateChrome)));
        }
    }
}
