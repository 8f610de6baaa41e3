/*
 * Shows the lyrics list and marks every mouse press on it as handled before the list can react, so
 * clicks never change it.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.Player
{
    /// <summary>
    /// LrcView.xaml 的交互逻辑
    /// </summary>
    public partial class LrcView : UserControl
    {
        public LrcView()
        {
            InitializeComponent();
            _lrcLb.PreviewMouseDown += (s, e) =>
            {
                e.Handled = true;
            };
        }

    }
}
