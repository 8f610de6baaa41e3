/*
 * Code-behind for the player history view; it only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.Player
{
    /// <summary>
    /// PlayerHistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class PlayerHistoryView : UserControl
    {
        public PlayerHistoryView()
        {
            InitializeComponent();
        }
    }
}
