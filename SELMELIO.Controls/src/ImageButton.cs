using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace SELMELIO.Controls
{
    /// <summary>
    /// 图片按钮: a button drawn by its style's images or content (the close buttons of the H5
    /// players, the list buttons of the point-read client); the code only hooks its Click. Given
    /// ImageSourceUrl or ButtonTextContent (the teacher client's menu), it shows that picture
    /// (ImageWidth wide) and that text (TextFontSize), Spacing apart.
    /// </summary>
    public class ImageButton : Button
    {
        public static readonly DependencyProperty ImageSourceUrlProperty = Register("ImageSourceUrl", typeof(string), null);
        public static readonly DependencyProperty ButtonTextContentProperty = Register("ButtonTextContent", typeof(string), null);
        public static readonly DependencyProperty ImageWidthProperty = Register("ImageWidth", typeof(double), 24d);
        public static readonly DependencyProperty TextFontSizeProperty = Register("TextFontSize", typeof(double), 14d);
        public static readonly DependencyProperty SpacingProperty = Register("Spacing", typeof(double), 0d);

        public string ImageSourceUrl
        {
            get { return (string)GetValue(ImageSourceUrlProperty); }
            set { SetValue(ImageSourceUrlProperty, value); }
        }

        public string ButtonTextContent
        {
            get { return (string)GetValue(ButtonTextContentProperty); }
            set { SetValue(ButtonTextContentProperty, value); }
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public double TextFontSize
        {
            get { return (double)GetValue(TextFontSizeProperty); }
            set { SetValue(TextFontSizeProperty, value); }
        }

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        private static DependencyProperty Register(string name, Type type, object defaultValue)
        {
            return DependencyProperty.Register(name, type, typeof(ImageButton), new PropertyMetadata(defaultValue, (d, e) => ((ImageButton)d).BuildContent()));
        }

        private void BuildContent()
        {
            if (ImageSourceUrl == null && ButtonTextContent == null)
            {
                return;
            }
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            if (!string.IsNullOrEmpty(ImageSourceUrl))
            {
                panel.Children.Add(new Image { Source = new BitmapImage(new Uri(ImageSourceUrl, UriKind.RelativeOrAbsolute)), Width = ImageWidth, Margin = new Thickness(0, 0, Spacing, 0) });
            }
            panel.Children.Add(new TextBlock { Text = ButtonTextContent, FontSize = TextFontSize, VerticalAlignment = VerticalAlignment.Center });
            Content = panel;
        }
    }
}
