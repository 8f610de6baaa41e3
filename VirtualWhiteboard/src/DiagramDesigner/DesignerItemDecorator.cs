using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DiagramDesigner
{
    /// <summary>
    /// Sits in a designer item's template and, while ShowDecorator is true (the item is
    /// selected), puts the resize and rotate handles on the item's adorner layer.
    /// </summary>
    public class DesignerItemDecorator : Control
    {
        /// <summary>
        /// At most one adorner exists per decorator; it is null while hidden.
        /// </summary>
        private Adorner adorner;

        public static readonly DependencyProperty ShowDecoratorProperty = DependencyProperty.Register("ShowDecorator", typeof(bool), typeof(DesignerItemDecorator),
            new FrameworkPropertyMetadata(false, ShowDecoratorChanged));

        public bool ShowDecorator
        {
            get { return (bool)GetValue(ShowDecoratorProperty); }
            set { SetValue(ShowDecoratorProperty, value); }
        }

        public DesignerItemDecorator()
        {
            // Unloading takes the handles off, so none stay on the layer after the item leaves the
            // tree.
            Unloaded += (s, e) => HideAdorner();
        }

        private static void ShowDecoratorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var decorator = (DesignerItemDecorator)d;
            if ((bool)e.NewValue)
                decorator.ShowAdorner();
            else
                decorator.HideAdorner();
        }

        private void ShowAdorner()
        {
            // The DataContext must be the designer item itself.
            var designerItem = DataContext as ContentControl;
            AdornerLayer layer = designerItem == null ? null : AdornerLayer.GetAdornerLayer(designerItem);
            // If the item has no adorner layer yet, nothing is shown. It is not retried until
            // ShowDecorator turns true again.
            if (adorner != null || layer == null)
                return;
            adorner = new ResizeRotateAdorner(designerItem);
            layer.Add(adorner);
        }

        private void HideAdorner()
        {
            if (adorner == null)
                return;
            // The layer is looked up from the adorned element, not from DataContext, which may
            // have changed since.
            AdornerLayer.GetAdornerLayer(adorner.AdornedElement)?.Remove(adorner);
            adorner = null;
        }
    }
}
