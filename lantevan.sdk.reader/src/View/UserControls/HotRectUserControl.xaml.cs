/*
 * Draws a rectangular frame that serves as a clickable hot spot for a resource. ResetSize sizes
 * the path and rebuilds its combined geometry from an outer and an inset inner rectangle, forming
 * a border band. The EffectStoryboard resource starts on load and again on each mouse enter, and a
 * left click passes ResId to OpenRes.
 */
using lantevan.sdk.utility;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// HotRectUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class HotRectUserControl : UserControl
    {
        public Action<string> OpenRes;
        /// <summary>
        /// 图片的Res中的GUIDInfo
        /// </summary>
        public string ResId { get; set; }
        public string ShowName { get; set; }

        public HotRectUserControl()
        {
            InitializeComponent();
            this.MouseEnter += HotRectUserControl_MouseEnter;
        }

        private void HotRectUserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Storyboard story = this.Resources["EffectStoryboard"] as Storyboard;
            // If the storyboard resource is missing, this returns before the tooltip is set, so
            // the tooltip stays empty.
            if (story == null)
                return;
            story?.Begin(this, true);
            this.ToolTip = this.ShowName;
        }

        /// <summary>
        /// 改变边线
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public void ResetSize(double w, double h)
        {
            this.path.Width = w;
            this.path.Height = h;
            // Requires path.Data to be a CombinedGeometry; otherwise geometryGroup is null and the
            // next line throws.
            CombinedGeometry geometryGroup = this.path.Data as CombinedGeometry;
            geometryGroup.Geometry1 = new RectangleGeometry(new Rect(0, 0, w, h));
            // The inset of 2.5 per side makes a 2.5-wide band; for example, w=100 and h=40 give an
            // inner rect of 2.5,2.5,95,35. A w or h below 5 gives a negative size, which Rect
            // rejects.
            geometryGroup.Geometry2 = new RectangleGeometry(new Rect(2.5, 2.5, w - 5, h - 5));
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Storyboard story = this.Resources["EffectStoryboard"] as Storyboard;
            if (story == null)
                return;
            story?.Begin(this, true);
        }

        private void UserControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenRes?.Invoke(this.ResId);
        }
    }
}
