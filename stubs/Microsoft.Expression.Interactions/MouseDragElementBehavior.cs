// Stand-in for Microsoft.Expression.Interactions (Blend's behaviours, not served by any registry here):
// the mouse drag behaviour, with the members this code base calls.
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Microsoft.Expression.Interactivity.Layout
{
    /// <summary>
    /// Lets the user drag the element with the left mouse button; the element moves by a
    /// translation added to its RenderTransform. DragBegun, Dragging and DragFinished report the
    /// drag.
    /// </summary>
    public class MouseDragElementBehavior : Behavior<FrameworkElement>
    {
        private Point lastPoint;
        private bool isDragging;
        private readonly TranslateTransform translate = new TranslateTransform();

        public event MouseEventHandler DragBegun;

        public event MouseEventHandler Dragging;

        public event MouseEventHandler DragFinished;

        private double x;
        private double y;

        /// <summary>
        /// The element's left: set it when the element has been placed at a new left, which drops
        /// the offset of earlier drags; read, it includes the drags since.
        /// </summary>
        public double X
        {
            get { return x + translate.X; }
            set { x = value; translate.X = 0; }
        }

        /// <summary>
        /// The element's top, as X.
        /// </summary>
        public double Y
        {
            get { return y + translate.Y; }
            set { y = value; translate.Y = 0; }
        }

        /// <summary>
        /// Keeps the element inside its parent's bounds.
        /// </summary>
        public bool ConstrainToParentBounds { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            var group = new TransformGroup();
            if (AssociatedObject.RenderTransform != null && AssociatedObject.RenderTransform != Transform.Identity)
                group.Children.Add(AssociatedObject.RenderTransform);
            group.Children.Add(translate);
            AssociatedObject.RenderTransform = group;
            AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;
            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;
        }

        private UIElement Parent => VisualTreeHelper.GetParent(AssociatedObject) as UIElement;

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Parent == null)
                return;
            lastPoint = e.GetPosition(Parent);
            isDragging = true;
            AssociatedObject.CaptureMouse();
            DragBegun?.Invoke(AssociatedObject, e);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!isDragging || Parent == null)
                return;
            var point = e.GetPosition(Parent);
            var offset = point - lastPoint;
            lastPoint = point;
            if (ConstrainToParentBounds && Parent is FrameworkElement parent)
            {
                var bounds = AssociatedObject.TransformToVisual(parent)
                    .TransformBounds(new Rect(AssociatedObject.RenderSize));
                offset.X = Clamp(offset.X, -bounds.Left, parent.ActualWidth - bounds.Right);
                offset.Y = Clamp(offset.Y, -bounds.Top, parent.ActualHeight - bounds.Bottom);
            }
            translate.X += offset.X;
            translate.Y += offset.Y;
            Dragging?.Invoke(AssociatedObject, e);
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!isDragging)
                return;
            isDragging = false;
            AssociatedObject.ReleaseMouseCapture();
            DragFinished?.Invoke(AssociatedObject, e);
        }

        private static double Clamp(double value, double min, double max)
        {
            if (max < min)
                return 0;
            return value < min ? min : value > max ? max : value;
        }
    }
}
