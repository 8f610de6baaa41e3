/*
 * A WPF button that adds a corner radius, a text string and an image as dependency properties for
 * a control template to bind to, and makes WPF look up its default style under its own type.
 */
namespace lantevan.Brivenex.UserControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class TextImageButton : Button
    {
        public static readonly DependencyProperty RadiusProperty;
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty NormalImageProperty;

        public CornerRadius Radius
        {
            get { return (CornerRadius)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ImageSource NormalImage
        {
            get { return (ImageSource)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }

        static TextImageButton()
        {
            RadiusProperty = DependencyProperty.Register("Radius", typeof(CornerRadius), typeof(TextImageButton), new PropertyMetadata(default(CornerRadius)));
            // Text defaults to an empty string, so the getter returns "" rather than null until a
            // value is set.
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextImageButton), new PropertyMetadata(string.Empty));
            // AffectsRender makes WPF redraw the button whenever the image changes.
            NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource), typeof(TextImageButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

            // Without this override the inherited key would make the button take Button's default
            // style instead of one keyed to TextImageButton.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TextImageButton), new FrameworkPropertyMetadata(typeof(TextImageButton)));
        }
    }
}
