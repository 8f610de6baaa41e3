/*
 * Code-behind for the communication waiting view; its constructor only loads the layout that the
 * XAML defines.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// CommunicationWaitingControl.xaml 的交互逻辑
    /// </summary>
    public partial class CommunicationWaitingControl : UserControl
    {
        public CommunicationWaitingControl()
        {
            InitializeComponent();
        }
    }
}
