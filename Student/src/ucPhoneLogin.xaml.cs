/*
 * Code-behind for a user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace Student
{
   
    public partial class ucPhoneLogin : UserControl
    {
        public ucPhoneLogin()
        {
            this.InitializeComponent();
        }
        
    }
}
