using System.Windows;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 课堂资源: the resource centre page in a window of its own.
    /// </summary>
    public partial class ClassResourceWindow : Window
    {
        public ClassResourceWindow()
        {
            InitializeComponent();
            cefBrowser.StartUrl = ExplorerHelper.ResourcesCenterUrl;
        }
    }
}
