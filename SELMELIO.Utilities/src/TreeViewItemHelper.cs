using System;
using System.Reflection;
using System.Windows;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// Detaches routed-event handlers from an element, so menu and tree items that are dropped keep
    /// no handler (and no object the handler holds) alive.
    /// </summary>
    public static class TreeViewItemHelper
    {
        /// <summary>Removes every handler of <paramref name="routedEvent"/> from the element.</summary>
        public static void RemoveRoutedEventHandlers(UIElement element, RoutedEvent routedEvent)
        {
            if (element == null || routedEvent == null)
            {
                return;
            }
            // WPF keeps the handlers in the element's non-public EventHandlersStore.
            var storeProperty = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic);
            var store = storeProperty?.GetValue(element, null);
            if (store == null)
            {
                return;
            }
            var getHandlers = store.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var handlers = getHandlers?.Invoke(store, new object[] { routedEvent }) as RoutedEventHandlerInfo[];
            if (handlers == null)
            {
                return;
            }
            foreach (var info in handlers)
            {
                element.RemoveHandler(routedEvent, info.Handler);
            }
        }
    }
}
