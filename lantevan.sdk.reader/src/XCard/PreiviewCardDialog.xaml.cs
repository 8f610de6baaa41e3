using System.Windows;
using System.Windows.Input;
using lantevan.sdk.reader.XCard.Models;

namespace lantevan.sdk.reader.XCard
{
    /// <summary>
    /// Shows a two-sided card; a click turns it over.
    /// </summary>
    public partial class PreiviewCardDialog : Window
    {
        public PreiviewCardDialog(CardMainModel model)
        {
            InitializeComponent();
            DataContext = model;
        }

        private void Card_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            card.Rotate();
        }
    }
}
