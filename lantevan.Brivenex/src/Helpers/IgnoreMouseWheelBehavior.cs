using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Controls;

namespace lantevan.Brivenex.Helpers
{
    /// <summary>
    /// Marks the wheel preview as handled so the element does not scroll itself, then raises a
    /// fresh bubbling MouseWheel on the element so ancestors receive it.
    /// </summary>
    public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            // Unsubscribes before the base call, while AssociatedObject is still set.
            this.AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
            base.OnDetaching();
        }

        private void AssociatedObject_PreviewMouseWheel(object sender,
                                                        MouseWheelEventArgs e)
        {
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice,
                                                   e.Timestamp,
                                                   e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            this.AssociatedObject.RaiseEvent(eventArg);
        }
    }
}
