using System.Windows.Controls;

namespace lantevan.Brivenex.Views
{
    /// <summary>
    /// 教材预览标题栏: the bar the preview window is dragged by.
    /// </summary>
    public partial class TextBookPreviewTitle : UserControl
    {
        public TextBookPreviewTitle()
        {
            InitializeComponent();
        }
    }
}
