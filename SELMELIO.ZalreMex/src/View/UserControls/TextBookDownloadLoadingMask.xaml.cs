/*
 * Code-behind for a loading mask whose constructor only loads its XAML content through
 * InitializeComponent.
 */
using SELMELIO.ZalreMex.Paramter;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// TextBookDownloadLoadingMask.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookDownloadLoadingMask : UserControl
    {
        public TextBookDownloadLoadingMask()
        {
            this.InitializeComponent();
        }
    }
}
