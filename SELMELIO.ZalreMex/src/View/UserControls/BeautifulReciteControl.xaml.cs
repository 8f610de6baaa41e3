using System.Windows;
using System.Windows.Controls;
using IxlaNia;
using SELMELIO.ZalreMex.ViewModel.BRecite;


namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// BeautifulReciteControl.xaml 的交互逻辑
    /// </summary>
    public partial class BeautifulReciteControl : UserControl
    {
         public BeautifulReciteControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Acts only when the control is no longer visible on screen, pausing whatever the player
        /// history has playing so playback does not go on behind a hidden view.
        /// </summary>
        void BeautifulReciteControl_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                return;
            }
            BeautifulReciteViewModel vm = DataContext as BeautifulReciteViewModel;
            // Returns when DataContext is not a BeautifulReciteViewModel or nothing is playing.
            if(vm?.PlayerHisVm.CurrentPlaying==null)
                return;
            vm.PlayerHisVm.PauseCommand.Execute(vm.PlayerHisVm.CurrentPlaying);
        }
    }
}
