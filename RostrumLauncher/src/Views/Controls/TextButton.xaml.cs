/*
 * A Button subclass with a bindable string, TxtContent, registered as a dependency property whose
 * default is an empty string. The CLR property only forwards to GetValue and SetValue, so bindings
 * and styles go through the registration.
 */
using System;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;

namespace RostrumLauncher.Views.Controls
{
    public partial class TextButton : Button
    {
        public static readonly DependencyProperty TxtContentProperty = DependencyProperty.Register("TxtContent", typeof(String), typeof(TextButton), new PropertyMetadata(""));

        public TextButton()
        {
            InitializeComponent();
        }

        public String TxtContent
        {
            get => (string)GetValue(TxtContentProperty);
            set => SetValue(TxtContentProperty, value);
        }
    }
}
