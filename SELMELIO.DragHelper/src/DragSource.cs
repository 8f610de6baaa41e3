using System;
using System.Windows;

namespace SELMELIO.DragHelper
{
    /// <summary>
    /// Starts a WPF drag from an element and raises the DragSource events on it: GiveFeedback and
    /// QueryContinueDrag while the drag goes on, Dragged with the final effects once it ends.
    /// </summary>
    public static class DragSource
    {
        /// <summary>
        /// Raised on the source element and bubbling, so an ancestor can handle the events of any
        /// drag started below it.
        /// </summary>
        public static readonly RoutedEvent GiveFeedbackEvent = EventManager.RegisterRoutedEvent("GiveFeedback",
            RoutingStrategy.Bubble, typeof(EventHandler<DragSourceGiveFeedbackEventArgs>), typeof(DragSource));

        public static readonly RoutedEvent QueryContinueDragEvent = EventManager.RegisterRoutedEvent("QueryContinueDrag",
            RoutingStrategy.Bubble, typeof(EventHandler<DragSourceQueryContinueDragEventArgs>), typeof(DragSource));

        public static readonly RoutedEvent DraggedEvent = EventManager.RegisterRoutedEvent("Dragged",
            RoutingStrategy.Bubble, typeof(EventHandler<DragSourceDraggedEventArgs>), typeof(DragSource));

        public static void AddGiveFeedbackHandler(UIElement element, EventHandler<DragSourceGiveFeedbackEventArgs> handler) => element.AddHandler(GiveFeedbackEvent, handler);
        public static void RemoveGiveFeedbackHandler(UIElement element, EventHandler<DragSourceGiveFeedbackEventArgs> handler) => element.RemoveHandler(GiveFeedbackEvent, handler);
        public static void AddQueryContinueDragHandler(UIElement element, EventHandler<DragSourceQueryContinueDragEventArgs> handler) => element.AddHandler(QueryContinueDragEvent, handler);
        public static void RemoveQueryContinueDragHandler(UIElement element, EventHandler<DragSourceQueryContinueDragEventArgs> handler) => element.RemoveHandler(QueryContinueDragEvent, handler);
        public static void AddDraggedHandler(UIElement element, EventHandler<DragSourceDraggedEventArgs> handler) => element.AddHandler(DraggedEvent, handler);
        public static void RemoveDraggedHandler(UIElement element, EventHandler<DragSourceDraggedEventArgs> handler) => element.RemoveHandler(DraggedEvent, handler);

        /// <summary>
        /// Drags data from source with the allowed effects and returns the effect the drop target chose.
        /// </summary>
        public static DragDropEffects DoDragDrop(UIElement source, object data, DragDropEffects allowedEffects)
        {
            // One context per drag; all three events share it, so feedback set in one handler is
            // seen by the later ones.
            var context = new DragSourceContext(new DragSourceDataObject { Data = data, AllowedEffects = allowedEffects });

            GiveFeedbackEventHandler giveFeedback = (sender, e) =>
            {
                // The current WPF args are put in before each raise, so handlers reach this
                // event's args through the context.
                context.GiveFeedbackEventArgs = e;
                var args = new DragSourceGiveFeedbackEventArgs(context) { RoutedEvent = GiveFeedbackEvent };
                source.RaiseEvent(args);
                // A DragSource handler that marks its args handled marks the WPF event handled
                // too; a Handled already set is never cleared.
                e.Handled |= args.Handled;
            };
            QueryContinueDragEventHandler queryContinueDrag = (sender, e) =>
            {
                context.QueryContinueDragEventArgs = e;
                var args = new DragSourceQueryContinueDragEventArgs(context) { RoutedEvent = QueryContinueDragEvent };
                source.RaiseEvent(args);
                e.Handled |= args.Handled;
            };

            DragDropEffects effects;
            // Hooked only for this call: DragDrop.DoDragDrop blocks until the drag ends, and the
            // finally unhooks even when it throws.
            source.GiveFeedback += giveFeedback;
            source.QueryContinueDrag += queryContinueDrag;
            try
            {
                effects = DragDrop.DoDragDrop(source, data, allowedEffects);
            }
            finally
            {
                source.GiveFeedback -= giveFeedback;
                source.QueryContinueDrag -= queryContinueDrag;
            }

            // Raised after unhooking, and not at all when DoDragDrop throws; handlers get the
            // effect the drop target chose.
            source.RaiseEvent(new DragSourceDraggedEventArgs(context, effects) { RoutedEvent = DraggedEvent });
            return effects;
        }
    }
}
