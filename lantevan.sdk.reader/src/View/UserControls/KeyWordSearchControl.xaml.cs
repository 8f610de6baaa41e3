/*
 * Code-behind for the keyword search control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace lantevan.sdk.reader.View.UserControls
{
    public partial class KeywordSearchControl : UserControl
    {
        public KeywordSearchControl()
        {
            InitializeComponent();
        }
    }
}
