using Student.Entity;
using Student.LocalResource;
using System.Windows;
using System.Windows.Controls;

namespace Student
{
    public partial class ucAuthorize :UserControl
    {
        /// <summary>
        /// Authorization prompt; the button handlers are wired from the XAML.
        /// </summary>
        public ucAuthorize()
        {
            InitializeComponent();
        }

        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
     
        }

        private void btnYesClick(object sender, RoutedEventArgs e)
        {
     
        }
    }
}
