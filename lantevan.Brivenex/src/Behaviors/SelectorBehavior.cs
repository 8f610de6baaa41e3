/*
 * Changes an attached ListBox's selection mode during the tunnelling mouse-down, before the
 * ListBox handles the click, so the new mode applies to that same click. A left press with either
 * Shift key down chooses Extended, giving range selection; any other left press chooses Multiple,
 * so each click toggles one item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace lantevan.Brivenex.Behaviors
{
    public class SelectorBehavior : Behavior<ListBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseDown += AssociatedObject_PreviewMouseDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseDown -= AssociatedObject_PreviewMouseDown;
        }
        private void AssociatedObject_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox == null)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed && Keyboard.IsKeyDown(Key.RightShift))
            {
                listBox.SelectionMode = SelectionMode.Extended;
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed && Keyboard.IsKeyDown(Key.LeftShift))
            {
                listBox.SelectionMode = SelectionMode.Extended;
                return;
            }

            // Presses without the left button, such as a right click, leave the mode as it was.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                listBox.SelectionMode = SelectionMode.Multiple;
            }
        }

    }
}
