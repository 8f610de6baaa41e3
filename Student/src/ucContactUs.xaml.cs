/*
 * Code-behind for the contact view; the constructor only loads the XAML layout.
 */
using Student.Entity;
using Student.Util;
using System.Windows;
using System.Windows.Controls;

namespace Student
{
    /// <summary>
    /// 联系我们
    /// </summary>
    public partial class ucContactUs : UserControl
    {
        public ucContactUs()
        {
            InitializeComponent();
        }
    }
}
