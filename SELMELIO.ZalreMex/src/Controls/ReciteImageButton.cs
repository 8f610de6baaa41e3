/*
 * Button subclass that carries two image properties, NormalImage and PressImage, both null by
 * default, and takes its look from its own default style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SELMELIO.ZalreMex.Controls
{
    public class ReciteImageButton : Button
    {
        /// <summary>
        /// Registered as attached, so the static Get/Set pair can place the image on any
        /// DependencyObject, not only on this button.
        /// </summary>
        public static readonly DependencyProperty NormalImageProperty =
            DependencyProperty.RegisterAttached("NormalImage", typeof(ImageSource), typeof(ReciteImageButton),
            new PropertyMetadata(null));

        public static ImageSource GetNormalImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(NormalImageProperty);
        }

        public static void SetNormalImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(NormalImageProperty, value);
        }


        public static readonly DependencyProperty PressImageProperty =
     DependencyProperty.RegisterAttached("PressImage", typeof(ImageSource), typeof(ReciteImageButton),
     new PropertyMetadata(null));

        public static ImageSource GetPressImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(PressImageProperty);
        }

        public static void SetPressImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(PressImageProperty, value);
        }

        /// <summary>
        /// Sets the default style key to this type, so WPF looks up a style keyed by
        /// ReciteImageButton in the theme resources instead of using the plain Button style.
        /// </summary>
        static ReciteImageButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ReciteImageButton), new FrameworkPropertyMetadata(typeof(ReciteImageButton)));
        }

    }
}
