// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry here): a small working
// replacement. The attached properties that make a control a drag source or a drop target, and the
// mouse and drag handling that calls their handlers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        public static readonly DataFormat DataFormat = DataFormats.GetDataFormat("GongSolutions.Wpf.DragDrop");

        /// <summary>The drag under way (set by the source before the system drag starts).</summary>
        public static IDragInfo m_DragInfo;

        private static Point? mDownPoint;
        private static DragInfo mPressed;

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
            "DragHandler", typeof(IDragSource), typeof(DragDrop));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(UIElement target) => (bool)target.GetValue(IsDragSourceProperty);
        public static void SetIsDragSource(UIElement target, bool value) => target.SetValue(IsDragSourceProperty, value);
        public static bool GetIsDropTarget(UIElement target) => (bool)target.GetValue(IsDropTargetProperty);
        public static void SetIsDropTarget(UIElement target, bool value) => target.SetValue(IsDropTargetProperty, value);
        public static IDragSource GetDragHandler(UIElement target) => (IDragSource)target.GetValue(DragHandlerProperty);
        public static void SetDragHandler(UIElement target, IDragSource value) => target.SetValue(DragHandlerProperty, value);
        public static IDropTarget GetDropHandler(UIElement target) => (IDropTarget)target.GetValue(DropHandlerProperty);
        public static void SetDropHandler(UIElement target, IDropTarget value) => target.SetValue(DropHandlerProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= Source_PreviewMouseLeftButtonDown;
            element.PreviewMouseMove -= Source_PreviewMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += Source_PreviewMouseLeftButtonDown;
                element.PreviewMouseMove += Source_PreviewMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewDragEnter -= Target_PreviewDragOver;
            element.PreviewDragOver -= Target_PreviewDragOver;
            element.PreviewDrop -= Target_PreviewDrop;
            element.AllowDrop = (bool)e.NewValue;
            if ((bool)e.NewValue)
            {
                element.PreviewDragEnter += Target_PreviewDragOver;
                element.PreviewDragOver += Target_PreviewDragOver;
                element.PreviewDrop += Target_PreviewDrop;
            }
        }

        private static void Source_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mPressed = new DragInfo(sender, e);
            mDownPoint = e.GetPosition((IInputElement)sender);
        }

        private static void Source_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (mPressed == null || !mDownPoint.HasValue || e.LeftButton != MouseButtonState.Pressed || mPressed.VisualSource != sender)
            {
                return;
            }
            var delta = e.GetPosition((IInputElement)sender) - mDownPoint.Value;
            if (System.Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance && System.Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }
            var dragInfo = mPressed;
            mPressed = null;
            mDownPoint = null;
            var handler = GetDragHandler((UIElement)sender);
            if (handler == null || !handler.CanStartDrag(dragInfo))
            {
                return;
            }
            handler.StartDrag(dragInfo);
            if (dragInfo.Effects == DragDropEffects.None || dragInfo.Data == null)
            {
                return;
            }
            m_DragInfo = dragInfo;
            try
            {
                var result = System.Windows.DragDrop.DoDragDrop(dragInfo.VisualSource, new DataObject(dragInfo.DataFormat.Name, dragInfo.Data), dragInfo.Effects);
                if (result == DragDropEffects.None)
                {
                    handler.DragCancelled();
                }
                handler.DragDropOperationFinished(result, dragInfo);
            }
            catch (System.Exception ex)
            {
                if (!handler.TryCatchOccurredException(ex))
                {
                    throw;
                }
            }
            finally
            {
                m_DragInfo = null;
            }
        }

        private static void Target_PreviewDragOver(object sender, DragEventArgs e)
        {
            var handler = GetDropHandler((UIElement)sender);
            if (handler == null)
            {
                return;
            }
            var dropInfo = new DropInfo(sender, e, m_DragInfo);
            handler.DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void Target_PreviewDrop(object sender, DragEventArgs e)
        {
            var handler = GetDropHandler((UIElement)sender);
            if (handler == null)
            {
                return;
            }
            var dropInfo = new DropInfo(sender, e, m_DragInfo);
            handler.DragOver(dropInfo);
            if (dropInfo.Effects != DragDropEffects.None)
            {
                handler.Drop(dropInfo);
                var source = m_DragInfo?.VisualSource != null ? GetDragHandler(m_DragInfo.VisualSource) : null;
                source?.Dropped(dropInfo);
            }
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        /// <summary>The item container of <paramref name="itemsControl"/> that holds <paramref name="element"/>.</summary>
        internal static UIElement ContainerAt(ItemsControl itemsControl, DependencyObject element)
        {
            var container = element == null ? null : itemsControl.ContainerFromElement(element) as UIElement;
            return container;
        }

        internal static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return (T)element;
        }
    }
}
