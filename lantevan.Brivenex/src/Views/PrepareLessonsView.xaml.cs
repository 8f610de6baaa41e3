/*
 * Code-behind that only loads the control's XAML content and adds no behaviour of its own.
 */
using System.Windows.Controls;

namespace lantevan.Brivenex.Views
{
    /// <summary>
    /// PrepareLessonsView.xaml 的交互逻辑
    /// </summary>
    public partial class PrepareLessonsView : UserControl
    {
        public PrepareLessonsView()
        {
            InitializeComponent();
        }
    }
}
