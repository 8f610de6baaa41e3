/*
 * Help page whose content comes wholly from its XAML; the code only builds the components.
 */
using Student.Entity;
using Student.Entity.EN;
using Student.Util;
using System.Windows;
using System.Windows.Controls;

namespace Student
{
    /// <summary>
    /// ucHelp.xaml 的交互逻辑
    /// </summary>
    public partial class ucHelp : UserControl
    {
        public ucHelp()
        {
            InitializeComponent();
        }
    }
}
