using System.Windows;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// 资源放置层: a nearly transparent window over the screen that takes the drop of a resource
    /// dragged from a resource list and reports where it fell.
    /// </summary>
    public partial class ResMarkWindow : Window
    {
        /// <param name="dropPoint">鼠标相对于屏幕的坐标</param>
        public delegate void ResourceDragedHandle(string resId, string posType, string resType, Point dropPoint, DragEventArgs e);

        public ResMarkWindow()
        {
            InitializeComponent();
        }

        public event ResourceDragedHandle ResourceDraged;

        public string ResId { get; set; }

        public string PosType { get; set; }

        public string ResType { get; set; }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            Point dropPoint = PointToScreen(e.GetPosition(this));
            ResourceDraged?.Invoke(ResId, PosType, ResType, dropPoint, e);
        }
    }
}
