/*
 * An attached SelectedIndex property scrolls an ItemsControl to the item at the bound index
 * whenever the value changes. The control's template is expected to put a ScrollViewer as the
 * first child of its first visual child.
 */
using SELMELIO.Logs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace lantevan.Brivenex.Helpers
{
    public class SelectedIndexBehavior
    {
        /// <summary>
        /// The property binds two-way by default with a default of 0. Its callback runs only when
        /// the value actually changes.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.RegisterAttached("SelectedIndex",
                                                typeof(int),
                                                typeof(SelectedIndexBehavior),
                                                new FrameworkPropertyMetadata(
                                                    0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                    SelectedIndexChanged));

        public static int GetSelectedIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(SelectedIndexProperty);
        }

        public static void SetSelectedIndex(DependencyObject obj, int value)
        {
            obj.SetValue(SelectedIndexProperty, value);
        }

        static void SelectedIndexChanged(DependencyObject d,
                                         DependencyPropertyChangedEventArgs e)
        {
            // This cast throws if the property is attached to anything other than an ItemsControl.
            var listBox = (ItemsControl)d;

            int index = (int)e.NewValue;

            // Out-of-range values such as -1 for "no selection" are ignored.
            if (index < 0 || index >= listBox.Items.Count) return;

            object item = listBox.Items[index];

            VirtualizedScrollIntoView(listBox, item);
        }

        public static void VirtualizedScrollIntoView(ItemsControl control, object item)
        {
            try
            {
                var scrollViewer = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(control, 0), 0) as ScrollViewer;
                int i = control.Items.IndexOf(item);
                if (scrollViewer == null) return;
                // The item index is used as the offset, which matches item position when the
                // ScrollViewer scrolls in item units.
                scrollViewer.ScrollToVerticalOffset(i);
            }
            catch (System.Exception ex)
            {

                // GetChild throws on a control that has no visual children yet, for example before
                // its template is applied; that case ends up logged here.
                LogHelper.Instance.Info($@"VirtualizedScrollIntoView:{ex.Message}");
            }
        }
    }
}
