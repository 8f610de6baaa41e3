/*
 * Code-behind for the account information view; the constructor only loads the XAML layout.
 */
using Student.Entity;
using Student.Util;
using System.Windows.Controls;

namespace Student
{
    /// <summary>
    /// 账户信息
    /// </summary>
    public partial class ucNewStudentIDcard : UserControl
    {
        public ucNewStudentIDcard()
        {
            InitializeComponent();
        }
    }
}
