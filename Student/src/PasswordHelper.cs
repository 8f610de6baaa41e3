using System.Windows;
using System.Windows.Controls;

namespace Student
{
    /// <summary>
    /// Binds a PasswordBox's password (PasswordHelper.Password), which the box itself does not
    /// offer for binding, both ways (the box follows the bound value from its first change from
    /// null, so the source starts non-null).
    /// </summary>
    public static class PasswordHelper
    {
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordHelper),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

        public static string GetPassword(DependencyObject element)
        {
            return (string)element.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject element, string value)
        {
            element.SetValue(PasswordProperty, value);
        }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as PasswordBox;
            if (box == null)
                return;
            box.PasswordChanged -= Box_PasswordChanged;
            string value = (string)e.NewValue ?? "";
            if (box.Password != value)
                box.Password = value;
            box.PasswordChanged += Box_PasswordChanged;
        }

        private static void Box_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            SetPassword(box, box.Password);
        }
    }
}
