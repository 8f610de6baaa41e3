/*
 * Decorates a designer item with a single ResizeRotateChrome and, on every arrange, syncs and
 * places the active board's tool menu. The chrome is the adorner's only visual child and is
 * arranged 30 units larger than the item. When the item's Tag is an XShape, the main menu takes
 * its size display, border and fill settings. For an unrotated item the menu's Viewbox is then set
 * below the item's bottom-right, clamped to the primary screen. Rotated items skip the placement
 * and leave it to MoveThumb's DragCompleted.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DrawerLib.Drawers;
using VirtualWhiteboard;
using VirtualWhiteboard.ViewModels;

namespace DiagramDesigner
{
    /// <summary>
    /// Adorner for rotation
    /// </summary>
    public class ResizeRotateAdorner : Adorner
    {
        //Adorner不支持集合，VisualCollection
        private VisualCollection visuals;

        public ResizeRotateChrome chrome;

        /// <summary>
        /// Together with GetVisualChild, this exposes the VisualCollection so WPF renders and
        /// hit-tests the chrome.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return visuals.Count; }
        }


        public ResizeRotateAdorner(ContentControl designerItem) : base(designerItem)
        {
            //为了保证边框保持1px，不会因为缩放而边框变模糊
            SnapsToDevicePixels = true;

            chrome = new ResizeRotateChrome();
            // The chrome's bindings resolve against the item, and ArrangeOverride recovers the
            // item from this DataContext.
            chrome.DataContext = designerItem;

            visuals = new VisualCollection(this);
            visuals.Add(chrome);
        }


        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeBounds)
        {
            //ResizeRotateChrome比要Adorn的元素要大出一定的尺寸，以显示外部的元素
            Size adornerSize = new Size()
            {
                Height = arrangeBounds.Height + 30,
                Width = arrangeBounds.Width + 30
            };

            // The chrome is arranged from the origin with 30 added to each side. For example, a
            // 100×50 item gets a 130×80 chrome.
            chrome.Arrange(new Rect(adornerSize));
            ucDrawToolBtnMenu drawTool = HelperMethod.VirtualWBmainWindow.ToolMenu;
            Viewbox viewBox = HelperMethod.VirtualWBmainWindow.VBToolMenu;
     
            if (WBDataContext.viewModel.SecletBoard != "Whiteboard")
            {
                viewBox = HelperMethod.BackGroundWindow.VBToolMenu;
            }
            //获取adorner对象
            var designer = chrome.DataContext as ContentControl;
            if (designer.Tag is XShape)
            {
                drawTool.ShowInfo.IsChecked = (designer.Tag as XShape).IsShowSize;//文字显示框大小是否
                drawTool.ShowInfo.Visibility = (designer.Tag as XShape).IsShowInfoVisibility;
                drawTool.BorderSize = (designer.Tag as XShape).Style.BorderSize;
                drawTool.BorderColor = (designer.Tag as XShape).Style.Border;
                drawTool.FillColor = (designer.Tag as XShape).Style.Background;
            }
            // For a non-zero rotation, the menu keeps its current position.
            if (designer.RenderTransform is System.Windows.Media.RotateTransform &&
            (designer.RenderTransform as System.Windows.Media.RotateTransform).Angle != 0)
            {
                return arrangeBounds;
            }
            double left = Canvas.GetLeft(designer);
            double top = Canvas.GetTop(designer);
            try
            {
                double x = 0, y = 0;
                // ActualWidth is 0 before the Viewbox's first layout, so its declared Width is
                // used instead. Example: left 200, item width 100 and Viewbox width 150 give x =
                // 180, which aligns the menu's right edge with the chrome's right edge.
                if (viewBox.ActualWidth == 0)
                {
                    x = left + designer.ActualWidth + 30 - viewBox.Width;
                    y = top + designer.ActualHeight + 35;
                    Canvas.SetLeft(viewBox, x);
                    Canvas.SetTop(viewBox, y);
                }
                else
                {
                    x = left + designer.ActualWidth + 30 - viewBox.ActualWidth;
                    y = top + designer.ActualHeight + 35;
                    Canvas.SetLeft(viewBox, x);
                    Canvas.SetTop(viewBox, y);
                }
                if(Canvas.GetLeft(viewBox)<0)
                {
                    Canvas.SetLeft(viewBox, 0);
                }
                else if (x > SystemParameters.PrimaryScreenWidth - viewBox.Width)
                {
                    Canvas.SetLeft(viewBox, SystemParameters.PrimaryScreenWidth - viewBox.Width);
                }
                if (Canvas.GetTop(viewBox)<0)
                {
                    Canvas.SetTop(viewBox, 0);
                }
                else if (Canvas.GetTop(viewBox) + 60 > SystemParameters.PrimaryScreenHeight)
                {
                    Canvas.SetTop(viewBox, SystemParameters.PrimaryScreenHeight - 60);
                }            
            }
            catch (System.Exception)
            {
 
            }
            return arrangeBounds;
        }
        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }
    }
}
