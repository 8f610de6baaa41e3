/*
 * ComboBox subclass that adds a CornerRadius and a Watermark text as dependency properties for its
 * control template to bind to. Because no metadata is given, they default to a zero CornerRadius
 * and null.
 */
using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.reader.Lesson.UserControls.WaterMarkCombbox
{
    public class WaterMarkCombbox : ComboBox
    {
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(CornerRadius),
            typeof(WaterMarkCombbox));

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark",
            typeof(string),
            typeof(WaterMarkCombbox));

        static WaterMarkCombbox()
        {
            // Makes WPF look up the theme style keyed by this type rather than the plain ComboBox
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(WaterMarkCombbox),
                new FrameworkPropertyMetadata(typeof(WaterMarkCombbox)));
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius) GetValue(CornerRadiusProperty);

            set => SetValue(CornerRadiusProperty, value);
        }

        public string Watermark
        {
            get => (string) GetValue(WatermarkProperty);

            set => SetValue(WatermarkProperty, value);
        }
    }
}
