/*
 * Hosts one SizeChrome over a designer item as the adorner's only visual child, with the item as
 * its DataContext. The chrome is arranged over exactly the adorned bounds, unlike
 * ResizeRotateAdorner's larger chrome.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace DiagramDesigner
{
    /// <summary>
    /// Adorner for size
    /// </summary>
    public class SizeAdorner : Adorner
    {
        private SizeChrome chrome;
        private VisualCollection visuals;
        private ContentControl designerItem;

        protected override int VisualChildrenCount
        {
            get { return visuals.Count; }
        }

        public SizeAdorner(ContentControl designerItem)
            : base(designerItem)
        {
            //为了保证边框保持1px，不会因为缩放而边框变模糊
            SnapsToDevicePixels = true;

            this.designerItem = designerItem;
            chrome = new SizeChrome();
            // The chrome's bindings resolve against the adorned item.
            chrome.DataContext = designerItem;

            visuals = new VisualCollection(this);
            visuals.Add(chrome);
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The chrome fills the adorned element's bounds from the origin with no margin.
            chrome.Arrange(new Rect(new System.Windows.Point(0, 0), arrangeBounds));
           
            return arrangeBounds;
        }
    }
}
