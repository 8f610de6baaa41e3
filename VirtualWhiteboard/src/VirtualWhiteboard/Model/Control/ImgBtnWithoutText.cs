/*
 * A Button subclass that adds dependency properties for its default style to read: image paths for
 * the normal, hover, pressed and disabled looks, image width, height and stretch, a text, and a
 * border visibility. The static constructor sets DefaultStyleKey to this type, so WPF looks up a
 * style keyed by ImgBtnWithoutText in the theme resources, and the button's look comes from that
 * style. Each CLR property only wraps GetValue and SetValue, so bindings, styles and triggers all
 * go through the dependency property system. Every property is registered with AffectsRender, so a
 * change marks the button for re-render.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VirtualWhiteboard.Model.Control
{
    public class ImgBtnWithoutText : Button
    {
        /// <summary>
        /// Defaults to an empty string, as do the four image paths.
        /// </summary>
        public static readonly DependencyProperty ContentTextProperty = DependencyProperty.Register("ContentText", typeof(string), typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Width and height default to 0.0, so an image needs explicit sizes unless the style
        /// ignores them.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty NormalImagePathProperty = DependencyProperty.Register("NormalImagePath", typeof(string), typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HoverImagePathProperty = DependencyProperty.Register("HoverImagePath", typeof(string), typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty PressImagePathProperty = DependencyProperty.Register("PressImagePath", typeof(string), typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DisableImagePathProperty = DependencyProperty.Register("DisableImagePath", typeof(string), typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Hidden by default, so the border takes up layout space but is not drawn.
        /// </summary>
        public static readonly DependencyProperty BorderVisibilityProperty = DependencyProperty.Register("BorderVisibility", typeof(Visibility), typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata(Visibility.Hidden, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Uniform by default, which scales the image to fit without distorting its aspect ratio.
        /// </summary>
        public static readonly DependencyProperty ImgStretchProperty = DependencyProperty.Register("ImgStretch", typeof(Stretch), typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata(Stretch.Uniform, FrameworkPropertyMetadataOptions.AffectsRender));

        static ImgBtnWithoutText()
        {
            // Without this override the button would keep Button's default style key and ignore a
            // style written for this type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImgBtnWithoutText), new FrameworkPropertyMetadata(typeof(ImgBtnWithoutText)));
        }

        /// <summary>
        /// The wrappers must stay plain, because XAML and bindings call SetValue directly and skip
        /// the CLR setter.
        /// </summary>
        public string ContentText
        {
            get { return (string)GetValue(ContentTextProperty); }
            set { this.SetValue(ContentTextProperty, value); }
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { this.SetValue(ImageWidthProperty, value); }
        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { this.SetValue(ImageHeightProperty, value); }
        }

        public string NormalImagePath
        {
            get { return (string)GetValue(NormalImagePathProperty); }
            set { this.SetValue(NormalImagePathProperty, value); }
        }

        public string HoverImagePath
        {
            get { return (string)GetValue(HoverImagePathProperty); }
            set { this.SetValue(HoverImagePathProperty, value); }
        }

        public string PressImagePath
        {
            get { return (string)GetValue(PressImagePathProperty); }
            set { this.SetValue(PressImagePathProperty, value); }
        }

        public string DisableImagePath
        {
            get { return (string)GetValue(DisableImagePathProperty); }
            set { this.SetValue(DisableImagePathProperty, value); }
        }

        public Visibility BorderVisibility
        {
            get { return (Visibility)GetValue(BorderVisibilityProperty); }
            set { this.SetValue(BorderVisibilityProperty, value); }
        }

        public Stretch ImgStretch
        {
            get { return (Stretch)GetValue(ImgStretchProperty); }
            set { this.SetValue(ImgStretchProperty, value); }
        }
    }
}
