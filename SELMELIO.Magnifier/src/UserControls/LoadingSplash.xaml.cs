/*
 * Defines a control whose MainBackground dependency property defaults to a black brush. A change
 * callback copies each newly set brush onto the control's own Background.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SELMELIO.Magnifier.SpotLight.UserControls
{
    /// <summary>
    /// 图片处理等待控件
    /// </summary>
    public partial class LoadingSplash : UserControl
    {
        /// <summary>
        /// WPF does not run the change callback for the registered default, so Background keeps its
        /// own value until MainBackground is first set.
        /// </summary>
        public static readonly DependencyProperty MainBackgroundProperty =
            DependencyProperty.Register("MainBackground", typeof(SolidColorBrush), typeof(LoadingSplash),
                                        new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Black),
                                                                      ShowDecoratorProperty_Changed));
        public SolidColorBrush MainBackground
        {
            get { return (SolidColorBrush)GetValue(MainBackgroundProperty); }
            set { SetValue(MainBackgroundProperty, value); }
        }

        private static void ShowDecoratorProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            LoadingSplash wait = (LoadingSplash)d;

            // A null assignment passes through as null, which clears Background.
            SolidColorBrush brush = (SolidColorBrush)e.NewValue;
            wait.Background = brush;

        }


        public LoadingSplash()
        {
            InitializeComponent();


        }
    }
}
