/*
 * Both buttons send a yes or no answer to Answer, which stores it in the result field of the
 * WinucAuthorize window hosting this control and then closes that window.
 */
using Student.Dialog;
using Student.Entity;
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
            Answer(false);
        }

        private void btnYesClick(object sender, RoutedEventArgs e)
        {
            Answer(true);
        }

        private void Answer(bool yes)
        {
            var window = Window.GetWindow(this) as WinucAuthorize;
            // If the control sits in any other window, or in none, the click does nothing.
            if (window != null)
            {
                window.result = yes;
                window.Close();
            }
        }
    }
}
