using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.Controls.RadioButtons
{
    /// <summary>
    /// A tool-bar radio button: an icon-font glyph above its caption (Content).
    /// </summary>
    public class IconVerticalTextRadioButton : RadioButton
    {
        public static readonly DependencyProperty IconTextProperty = DependencyProperty.Register(
            nameof(IconText), typeof(string), typeof(IconVerticalTextRadioButton),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

        public string IconText
        {
            get { return (string)GetValue(IconTextProperty); }
            set { SetValue(IconTextProperty, value); }
        }
    }
}
