/*
 * Provides attached properties that let a WPF PasswordBox's password be data-bound. Setting Attach
 * to true hooks the box's PasswordChanged event, and the Password attached property is then kept
 * in step in both directions. Text typed into the box is copied to Password while IsUpdating is
 * set, so the property-changed callback does not write that same value back into the box.
 */
using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.utility.Common
{
    public abstract class PasswordBoxHelper
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password",
            typeof(string), typeof(PasswordBoxHelper), new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached("Attach", typeof(bool), typeof(PasswordBoxHelper), new PropertyMetadata(false, Attach));

        public static readonly DependencyProperty IsUpdatingProperty = DependencyProperty.RegisterAttached("IsUpdating", typeof(bool), typeof(PasswordBoxHelper));

        public static string GetPassword(DependencyObject obj)
        {
            return obj.GetValue(PasswordProperty).ToString();
        }
        public static void SetPassword(DependencyObject obj, string value)
        {
            obj.SetValue(PasswordProperty, value);
        }

        private static void OnPasswordPropertyChanged(object d, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = d as PasswordBox;
            if (passwordBox == null)
                return;
            // IsUpdating is true only while PasswordBox_PasswordChanged copies the box's own text,
            // so this skips reassigning the box from its own change.
            if (!GetIsUpdating(passwordBox))
            {
                passwordBox.Password = (string)e.NewValue;
            }
        }
        private static void PasswordBox_PasswordChanged(object sender, object e)
        {
            PasswordBox passwordBox = (PasswordBox)sender;
            // The flag brackets the write so that the property change it causes does not loop back
            // into the box.
            SetIsUpdating(passwordBox, true);
            SetPassword(passwordBox, passwordBox.Password);
            SetIsUpdating(passwordBox, false);
        }
        public static bool GetAttach(DependencyObject obj)
        {
            return (bool)obj.GetValue(AttachProperty);
        }
        public static void SetAttach(DependencyObject obj, bool value)
        {
            obj.SetValue(AttachProperty, value);
        }
        private static void Attach(object d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PasswordBox passwordBox)
            {
                // Removing the handler first means repeated Attach changes never subscribe it
                // twice, and setting Attach to false leaves it detached.
                passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
                bool attaching = (bool)e.NewValue;
                if (attaching)
                {
                    passwordBox.PasswordChanged += PasswordBox_PasswordChanged;
                    // Pushes any Password value that was set before attaching into the box.
                    passwordBox.Password = GetPassword(passwordBox);
                }
            }
        }
        public static bool GetIsUpdating(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsUpdatingProperty);
        }
        public static void SetIsUpdating(DependencyObject obj, bool value)
        {
            obj.SetValue(IsUpdatingProperty, value);
        }
    }
}
