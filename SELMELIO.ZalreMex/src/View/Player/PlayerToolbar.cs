/*
 * Code-behind for the player toolbar that tells the player view model whenever the progress slider
 * is pressed.
 */
using SELMELIO.ZalreMex.ViewModel.Player;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SELMELIO.ZalreMex.View.Player
{
    /// <summary>
    /// PlayerToolbar.xaml 的交互逻辑
    /// </summary>
    public partial class PlayerToolbar : UserControl
    {
        public PlayerToolbar()
        {
            InitializeComponent();
            // Registered with handledEventsToo set to true so the handler still runs when the
            // slider's own parts have already marked the press as handled.
            ProcessSlider.AddHandler(Slider.PreviewMouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(slider_MouseLeftButtonDown), true);
        }
        /// <summary>
        /// The DataContext must be a PlayerMainViewModel here, or the cast yields null.
        /// </summary>
        void slider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as PlayerMainViewModel).PreviewSliderCommand.Execute(null);
        }
    }
}
