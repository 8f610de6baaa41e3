using System.Windows;
using System.Windows.Controls;
using SELMELIO.Utilities;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 资源放置层: a nearly transparent window over the screen while a resource is dragged from a
    /// resource list onto the book. It shows guide lines at the cursor and a warning over a hot
    /// area already taken, and reports where the resource was dropped.
    /// </summary>
    public partial class ResMarkWindow : Window
    {
        /// <param name="dropPoint">鼠标相对于屏幕的坐标</param>
        public delegate void ResourceDragedHandle(string resId, string posType, string resType, bool isMyRes, Point dropPoint, DragEventArgs e);

        public event ResourceDragedHandle ResourceDraged;

        public ResMarkWindow()
        {
            InitializeComponent();
        }

        public string ResId { get; set; }

        /// <summary>
        /// 拖拽所在位置,1：教材阅读区，2：微锚界面，3：课本大纲
        /// </summary>
        public string PosType { get; set; }

        public string ResType { get; set; }

        /// <summary>
        /// 是否我的资源
        /// </summary>
        public bool IsMyResFlg { get; set; }

        /// <summary>
        /// Moves the guide lines to the screen point (device pixels).
        /// </summary>
        public void SetLinePos(double x, double y)
        {
            var pos = this.GetTransformFromDevice().Transform(new Point(x, y));
            Canvas.SetTop(horizontalLine, pos.Y);
            Canvas.SetLeft(verticalLine, pos.X);
        }

        public void SetHotWaringTextRect(double x, double y)
        {
            var pos = this.GetTransformFromDevice().Transform(new Point(x, y));
            Canvas.SetTop(hotWaringRect2, pos.Y);
            Canvas.SetLeft(hotWaringRect2, pos.X);
            hotWaringRect2.Visibility = Visibility.Visible;
        }

        public void SetHotWaringRect(double x, double y, double width, double height)
        {
            var pos = this.GetTransformFromDevice().Transform(new Point(x, y));
            hotWaringRect.Width = width;
            hotWaringRect.Height = height;
            Canvas.SetTop(hotWaringRect, pos.Y);
            Canvas.SetLeft(hotWaringRect, pos.X);
            hotWaringRect.Visibility = Visibility.Visible;
        }

        public void HideWaringRect()
        {
            hotWaringRect.Visibility = Visibility.Hidden;
            hotWaringRect2.Visibility = Visibility.Hidden;
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            Point dropPoint = PointToScreen(e.GetPosition(this));
            ResourceDraged?.Invoke(ResId, PosType, ResType, IsMyResFlg, dropPoint, e);
        }
    }
}
