/*
 * Code-behind for the newer contact view. The constructor only loads the XAML layout, and the
 * class adds no logic of its own.
 */
using Student.Entity;
using Student.Util;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Forms.Application;
using MBoxButton = System.Windows.Forms.MessageBoxButtons;
using MBoxIcon = System.Windows.Forms.MessageBoxIcon;
using Window = System.Windows.Window;

namespace Student
{
    /// <summary>
    /// 联系我们(新版本)
    /// </summary>
    public partial class ucContactUsNew : UserControl
    {
        public ucContactUsNew()
        {
            InitializeComponent();
        }

    }
}
