using System.Windows.Controls;

namespace lantevan.sdk.reader.XCard.UserControls
{
    /// <summary>
    /// Shows a card (its DataContext a DiagramMainViewModel in play mode) scaled to fit.
    /// </summary>
    public partial class XPlayer : UserControl
    {
        public XPlayer()
        {
            InitializeComponent();
        }
    }
}
