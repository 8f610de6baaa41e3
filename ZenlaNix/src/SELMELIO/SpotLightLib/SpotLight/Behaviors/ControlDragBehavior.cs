using System.Windows;
using System.Windows.Input;
using SELMELIO.SpotLightLib.SpotLight.UserControls;

namespace SELMELIO.SpotLightLib.SpotLight.Behaviors
{
    /// <summary>
    /// Drags a resize handle: while the left button is held on it, every mouse move is reported
    /// through PointControl.WhenPointControlMovedHandler with the handle as sender, and the window
    /// resizes its region and puts the handles back.
    /// </summary>
    public class ControlDragBehavior : System.Windows.Interactivity.Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp -= AssociatedObject_MouseLeftButtonUp;
        }

        /// <summary>
        /// Reports one move of the handle.
        /// </summary>
        protected virtual void OnMoved(MouseEventArgs e)
        {
            PointControl.WhenPointControlMovedHandler?.Invoke(AssociatedObject, e);
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AssociatedObject.CaptureMouse();
            e.Handled = true;
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            if (AssociatedObject.IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed)
                OnMoved(e);
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AssociatedObject.ReleaseMouseCapture();
        }
    }
}
