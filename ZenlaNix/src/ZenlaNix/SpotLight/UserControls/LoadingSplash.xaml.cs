/*
 * Code-behind for a loading overlay whose MainBackground property, black by default, is copied
 * onto the control's own Background.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenlaNix.SpotLight.UserControls
{
    /// <summary>
    /// LoadingSplash.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingSplash : UserControl
    {
        /// <summary>
        /// The change callback copies each new brush to Background. It does not run for the default
        /// value, so this code never applies the black default to Background.
        /// </summary>
        public static readonly DependencyProperty MainBackgroundProperty = DependencyProperty.Register("MainBackground", typeof(SolidColorBrush),
              typeof(LoadingSplash), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Black), ShowDecoratorProperty_Changed));
        public SolidColorBrush MainBackground
        {
            get { return (SolidColorBrush)GetValue(MainBackgroundProperty); }
            set { SetValue(MainBackgroundProperty, value); }
        }
        private static void ShowDecoratorProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LoadingSplash target = (LoadingSplash)d;
            SolidColorBrush newValue = (SolidColorBrush)e.NewValue;
            target.Background = newValue;
        }
        public LoadingSplash()
        {
            InitializeComponent();
        }
    }
}
