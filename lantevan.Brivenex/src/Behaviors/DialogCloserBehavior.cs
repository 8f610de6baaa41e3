/*
 * Lets bound data close a window: when the attached DialogResult value changes on a Window, that
 * value is copied to the window's own DialogResult, which in WPF closes a window opened with
 * ShowDialog.
 */
using System.Windows;

namespace lantevan.Brivenex.Behaviors
{
    public static class DialogCloserBehavior
    {
        public static readonly DependencyProperty DialogResultProperty = 
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), 
            typeof(DialogCloserBehavior),new PropertyMetadata( DialogResultChanged));

        private static void DialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var win = d as Window;
            if (win != null)
                win.DialogResult = e.NewValue as bool?;
        }

        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }
    }
}
