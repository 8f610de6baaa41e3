/*
 * Three mouse-drag behaviours that move their element inside a parent ink canvas by setting
 * InkCanvas.Top and InkCanvas.Left. Each follows one cycle. A left-button press finds the parent
 * canvas once, records where the element was grabbed and captures the mouse. Each move repositions
 * the element so the grab point stays under the cursor. The left-button release frees the capture.
 * DragControlDragBehavior also updates a DragPointControl and redraws its canvas.
 * InkCanvasDragBehavior rejects moves that would cross the canvas edges.
 * LANTEVANCanvasDragBehavior reports each step's movement for PointControl elements.
 */
using ZenlaNix.SpotLight.UserControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SELMELIO.SpotLightLib.SpotLight.Behaviors
{
    /// <summary>
    /// Moves an element on a LANTEVANInkCanvas with the mouse. For a DragPointControl it also sets the
    /// canvas CurrentId and the point's ControlPoint, then redraws the canvas.
    /// </summary>
    public class DragControlDragBehavior : System.Windows.Interactivity.Behavior<UIElement>
    {
        /// <summary>
        /// Looked up on the first press and kept afterwards; later presses do not search again.
        /// </summary>
        private LANTEVANInkCanvas canvas;

        private bool isDragging;
        /// <summary>
        /// Cursor position inside the element at press time. Example: grabbed at (10,5), cursor
        /// later at canvas (200,100) gives Left 190 and Top 95, so the element does not jump its
        /// corner to the cursor.
        /// </summary>
        private Point mouseOffset;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            // The handler named MouseRightButtonUp is attached to MouseLeftButtonUp, so it runs
            // when the left button is released.
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseRightButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp -= AssociatedObject_MouseRightButtonUp;
        }

        private void AssociatedObject_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The canvas is only looked up on mouse down. Until it is found, moves do nothing and
            // a release only ends the drag.
            if (canvas == null)
            {
                AssociatedObject.ReleaseMouseCapture();
                isDragging = false;
                return;
            }
            if (isDragging)
            {
                AssociatedObject.ReleaseMouseCapture();
                if (AssociatedObject is DragPointControl)
                {
                    DragPointControl thumb = AssociatedObject as DragPointControl;
                    if (thumb != null)
                    {
                        // ControlPoint is the cursor position in canvas coordinates, not the
                        // element's top-left. It is stored again here so the kept value matches
                        // where the button was released.
                        thumb.ControlPoint = e.GetPosition(canvas);
                        canvas.InvalidateVisual();
                    }
                }
                isDragging = false;
            }
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            if (canvas == null)
            {
                return;
            }
            if (isDragging)
            {
                Point point = e.GetPosition(canvas);
                AssociatedObject.SetValue(InkCanvas.TopProperty, point.Y - mouseOffset.Y);
                AssociatedObject.SetValue(InkCanvas.LeftProperty, point.X - mouseOffset.X);
                if (AssociatedObject is DragPointControl)
                {
                    DragPointControl thumb = AssociatedObject as DragPointControl;
                    if (thumb != null)
                    {
                        // Each move sets IsPagePointHasValue to false, makes this point's ID the
                        // canvas CurrentId, stores the cursor position and invalidates the canvas
                        // so it redraws.
                        thumb.IsPagePointHasValue = false;
                        canvas.CurrentId = thumb.ID;
                        thumb.ControlPoint = e.GetPosition(canvas);
                        canvas.InvalidateVisual();
                    }
                }
            }
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (canvas == null)
            {
                // The logical parent is used here. If it is not a LANTEVANInkCanvas, canvas stays null
                // and the move and release handlers return early.
                canvas = LogicalTreeHelper.GetParent(AssociatedObject) as LANTEVANInkCanvas;
            }
            DragPointControl thumb = AssociatedObject as DragPointControl;

            // CurrentId is set at press, so a click without any move still makes this point's ID
            // current.
            if (thumb != null && canvas != null)
            {
                canvas.CurrentId = thumb.ID;
            }

            isDragging = true;
            mouseOffset = e.GetPosition(AssociatedObject);
            // Capture keeps move and release events coming to this element while the cursor is
            // outside it.
            AssociatedObject.CaptureMouse();
        }
    }

    /// <summary>
    /// Drags an element whose direct parent is an InkCanvas, rejecting moves that would put any
    /// part of it on or past the canvas edge.
    /// </summary>
    public class InkCanvasDragBehavior : System.Windows.Interactivity.Behavior<UIElement>
    {
        private System.Windows.Controls.InkCanvas canvas;

        private bool isDragging;
        private Point mouseOffset;
        /// <summary>
        /// Holds the canvas ActualWidth and ActualHeight, re-read at each press. Moves use them as
        /// the right and bottom limits.
        /// </summary>
        System.Windows.Point LeftTopPoint = new System.Windows.Point(0, 0);

        System.Windows.Point mousDownPoint = new System.Windows.Point(-1, -1);

        /// <summary>
        /// Set at press and cleared at release. A move while it is null or has no Parent is
        /// ignored.
        /// </summary>
        System.Windows.FrameworkElement frameworkElement;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseRightButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp -= AssociatedObject_MouseRightButtonUp;
        }

        private void AssociatedObject_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDragging)
            {
                frameworkElement = null;
                AssociatedObject.ReleaseMouseCapture();
                isDragging = false;
            }
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                if (canvas == null)
                {
                    return;
                }
                Point point = e.GetPosition(canvas);
                if (AssociatedObject is System.Windows.FrameworkElement)
                {
                    if (frameworkElement == null || frameworkElement.Parent == null)
                    {
                        return;
                    }
                    // A move that fails this check is dropped, not clamped, so the element stays
                    // at its last accepted position. Example: canvas 400x300, element 100x50
                    // grabbed at (10,5). Cursor (350,100) gives a right edge of 350+90=440 ≥ 400
                    // and is skipped. Cursor (200,100) passes and sets Left 190, Top 95.
                    if ((point.X + (frameworkElement.ActualWidth - mouseOffset.X)) >= LeftTopPoint.X
                        || (point.Y + (frameworkElement.ActualHeight - mouseOffset.Y)) >= LeftTopPoint.Y
                        || (point.X - mouseOffset.X) <= 0 || (point.Y - mouseOffset.Y) <= 0)
                    {
                        return;
                    }
                    AssociatedObject.SetValue(InkCanvas.TopProperty, point.Y - mouseOffset.Y);
                    AssociatedObject.SetValue(InkCanvas.LeftProperty, point.X - mouseOffset.X);
                }
            }
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            frameworkElement = AssociatedObject as System.Windows.FrameworkElement;
            // A press on an element with no Parent returns before isDragging is set, so no drag or
            // capture starts.
            if (frameworkElement == null || frameworkElement.Parent == null)
            {
                return;
            }
            if (canvas == null)
            {
                canvas = frameworkElement.Parent as System.Windows.Controls.InkCanvas;
            }
            if (canvas != null)
            {
                LeftTopPoint = new System.Windows.Point(canvas.ActualWidth, canvas.ActualHeight);
                mousDownPoint = e.GetPosition(canvas);
            }
            else
            {
                mousDownPoint = new System.Windows.Point(-1, -1);
            }
            // If no canvas was found, the drag still begins and captures the mouse, but every move
            // returns early.
            isDragging = true;
            mouseOffset = e.GetPosition(AssociatedObject);
            AssociatedObject.CaptureMouse();
        }
    }

    /// <summary>
    /// Drags an element inside its logical-parent InkCanvas. When the element is a PointControl, it
    /// also reports how far the cursor moved since the previous event.
    /// </summary>
    public class LANTEVANCanvasDragBehavior : System.Windows.Interactivity.Behavior<UIElement>
    {
        private System.Windows.Controls.InkCanvas canvas;

        private bool isDragging;
        private Point mouseOffset;

        /// <summary>
        /// Last cursor position in canvas coordinates. Each move subtracts it from the new position
        /// to get a per-step delta. Example: press at (50,50), move to (53,48) gives (3,-2), and
        /// (53,48) becomes the stored position.
        /// </summary>
        private Vector vector1;
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseRightButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
            AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            AssociatedObject.MouseLeftButtonUp -= AssociatedObject_MouseRightButtonUp;
        }

        private void AssociatedObject_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDragging)
            {
                AssociatedObject.ReleaseMouseCapture();
                isDragging = false;
            }
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                Point point = e.GetPosition(canvas);
                Vector vector2 = new Vector(point.X, point.Y);
                Vector vDelta = Vector.Subtract(vector2, vector1);
                vector1 = vector2;
                AssociatedObject.SetValue(InkCanvas.TopProperty, point.Y - mouseOffset.Y);
                AssociatedObject.SetValue(InkCanvas.LeftProperty, point.X - mouseOffset.X);
                if (AssociatedObject is SELMELIO.SpotLightLib.SpotLight.UserControls.PointControl)
                {
                    SELMELIO.SpotLightLib.SpotLight.UserControls.PointControl thumb = AssociatedObject as SELMELIO.SpotLightLib.SpotLight.UserControls.PointControl;
                    if (thumb != null)
                    {
                        // The handler is reached through the type, so it is static and shared by
                        // all PointControls. With ?. nothing is sent when no handler is attached.
                        // The delta covers one step, not the total since the press.
                        SELMELIO.SpotLightLib.SpotLight.UserControls.PointControl.WhenChildrenDragMoveEventArgsMovedHandler?.Invoke(thumb, new SELMELIO.SpotLightLib.SpotLight.UserControls.ChildrenDragMoveEventArgs(vDelta));
                    }
                }
            }
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (canvas == null)
            {
                // Like the other drag behaviours, this uses the logical parent.
                canvas = LogicalTreeHelper.GetParent(AssociatedObject) as System.Windows.Controls.InkCanvas;
            }
            isDragging = true;
            mouseOffset = e.GetPosition(AssociatedObject);
            // Resetting from the press point makes the first move's delta start at the press, not
            // where the previous drag ended.
            Point pressPoint = e.GetPosition(canvas);
            vector1 = new Vector(pressPoint.X, pressPoint.Y);
            AssociatedObject.CaptureMouse();
        }
    }
}
