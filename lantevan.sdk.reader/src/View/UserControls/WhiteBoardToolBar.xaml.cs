/*
 * Turns a click on one of the toolbar's background radio buttons into a brush and hands it to
 * whoever set OnClickSelectBG. The click handler reads the button's Tag as an integer index and
 * picks either a solid colour or an image loaded from a file under the application's base
 * directory. It then passes the brush and the index to the callback; nothing is applied to the UI
 * here.
 */
using SELMELIO.Controls.RadioButtons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// WhiteBoardToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class WhiteBoardToolBar : UserControl
    {
        /// <summary>
        /// Callback that receives the chosen background brush and the button's tag index; when it
        /// is null, clicks build a brush but have no further effect.
        /// </summary>
        public Action<Brush, int> OnClickSelectBG;

        public WhiteBoardToolBar()
        {
            InitializeComponent();
        }

        private void IconVerticalTextRadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is IconVerticalTextRadioButton)
            {
                var ivtrb = sender as IconVerticalTextRadioButton;
                if (ivtrb != null && ivtrb.Tag != null)
                {
                    int tag = -1;
                    // int.TryParse writes 0 when parsing fails, so a non-numeric Tag ends up in
                    // case 0; only a Tag that parses to -1 returns early.
                    int.TryParse(ivtrb.Tag.ToString(), out tag);
                    if (tag == -1)
                    {
                        return;
                    }

                    Brush brush = null;

                    // Tags 1 to 6 select image files; 0 and any other number, such as 9, get the
                    // same solid brush, while the callback still receives the original 9.
                    switch (tag)
                    {
                        case 0:
                            brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#014834"));
                            break;
                        case 1:
                            // Image brushes are built anew on each click, so every selection
                            // creates a fresh BitmapImage from the file.
                            brush = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/borad/tzg.png", UriKind.RelativeOrAbsolute)));
                            break;
                        case 2:
                            brush = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/borad/pytzg.png", UriKind.RelativeOrAbsolute)));
                            break;
                        case 3:
                            brush = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/borad/hxg.png", UriKind.RelativeOrAbsolute)));
                            break;
                        case 4:
                            brush = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/borad/ywg.png", UriKind.RelativeOrAbsolute)));
                            break;
                        case 5:
                            brush = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/borad/zqc.png", UriKind.RelativeOrAbsolute)));
                            break;
                        case 6:
                            brush = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/borad/lqc.png", UriKind.RelativeOrAbsolute)));
                            break;
                        default:
                            brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#014834"));
                            break;
                    }

                    if (OnClickSelectBG != null)
                    {
                        OnClickSelectBG.Invoke(brush, tag);
                    }
                }
            }
        }
    }
}
