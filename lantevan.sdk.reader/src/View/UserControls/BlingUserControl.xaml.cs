/*
 * Plays the EffectStoryboard resource when the control loads; if that resource is missing or is
 * not a Storyboard, nothing plays.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// BlingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class BlingUserControl : UserControl
    {
        public BlingUserControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var storyboard = this.Resources["EffectStoryboard"] as Storyboard;
            if (storyboard == null)
                return;

            // Passing true makes the run controllable, so code can later stop or pause it on this
            // control.
            storyboard.Begin(this, true);
        }
    }
}
