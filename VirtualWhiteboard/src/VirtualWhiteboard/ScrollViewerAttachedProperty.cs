/*
 * Attached bool property that, when set on an element, lets a left-button drag anywhere over it
 * scroll the first ScrollViewer found in its visual tree. Turning the property on subscribes three
 * preview mouse handlers, and turning it off removes them. A press records the start Y, each move
 * while the button is held scrolls by the distance from that start, and release clears the state.
 * The click flags and Y values are static, so every element that uses the property shares them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VirtualWhiteboard
{
    public static class ScrollViewerAttachedProperty
    {
        /// <summary>
        /// Public flags shared by all containers: IsClick lasts from a press until release or a
        /// move without the button held, and IsMove is set by the first scrolling move and not
        /// cleared anywhere in this class.
        /// </summary>
        public static bool IsClick = false;
        public static bool IsMove = false;
        private static double StartY = 0, EndY = 0;
        public static readonly DependencyProperty ScrollOnDragDropProperty = DependencyProperty.RegisterAttached(
    "ScrollOnDragDrop",
    typeof(bool),
    typeof(ScrollViewerAttachedProperty),
    new PropertyMetadata(false, HandleScrollOnDragDropChanged));

        public static bool GetScrollOnDragDrop(DependencyObject element)
        {
            return (bool)element.GetValue(ScrollOnDragDropProperty);
        }

        public static void SetScrollOnDragDrop(DependencyObject element, bool value)
        {
            element.SetValue(ScrollOnDragDropProperty, value);
        }

        /// <summary>
        /// Handlers are removed before being added again, so setting true twice does not attach
        /// them twice; any value other than true leaves them removed.
        /// </summary>
        private static void HandleScrollOnDragDropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement container))
            {
                return;
            }

            Unsubscribe(container);

            if (true.Equals(e.NewValue))
            {
                Subscribe(container);
            }
        }

        private static void Container_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsClick = true;
            if (!(sender is FrameworkElement container))
            {
                return;
            }
            StartY = e.GetPosition(container).Y;
        }

        private static void Container_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsClick = false;
            StartY = 0;
            EndY = 0;
            if (!(sender is FrameworkElement container))
            {
                return;
            }
            EndY = e.GetPosition(container).Y;
        }

        private static void Container_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A move without the left button held ends the drag state, so a later move needs a new
            // press.
            if (!IsClick || e.LeftButton != MouseButtonState.Pressed)
            {
                IsClick = false;
                return;
            }

            if (!(sender is FrameworkElement container))
            {
                return;
            }

            if (!(GetFirstVisualChild<ScrollViewer>(container) is ScrollViewer scrollViewer))
            {
                return;
            }
            EndY = e.GetPosition(container).Y;
            // StartY is not updated during the drag, so the scroll per event grows with the total
            // distance; 100 units above the press point adds 2 to the offset on every move event.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + ((StartY - EndY) / 50));
            IsMove = true;
        }

        private static void Subscribe(FrameworkElement container)
        {
            container.PreviewMouseLeftButtonDown += Container_PreviewMouseLeftButtonDown;
            container.PreviewMouseMove += Container_PreviewMouseMove;
            container.PreviewMouseLeftButtonUp += Container_PreviewMouseLeftButtonUp;
        }

        private static void Unsubscribe(FrameworkElement container)
        {
            container.PreviewMouseLeftButtonDown -= Container_PreviewMouseLeftButtonDown;
            container.PreviewMouseMove -= Container_PreviewMouseMove;
            container.PreviewMouseLeftButtonUp -= Container_PreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// Depth-first search in child order that returns the first descendant of type T, checking
        /// each child before its own children; the starting object itself is never returned, and
        /// null gives null.
        /// </summary>
        private static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childItem = GetFirstVisualChild<T>(child);
                    if (childItem != null)
                    {
                        return childItem;
                    }
                }
            }

            return null;
        }
    }
}
