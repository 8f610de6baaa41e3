using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.DragHelper
{
    /// <summary>
    /// What the drag source hands to DragSourceDraggedEventArgs once a drag has ended.
    /// </summary>
    public interface IDragSourceDraggedEventArgsContext
    {
        /// <summary>
        /// Read-only view of the drag once it has ended; the same context object also backs the
        /// args of the other two drag events.
        /// </summary>
        DragDropEffects AllowedEffects { get; }
        object Data { get; }
        bool IsAutoVisualFeedbackAllowed { get; }
        object VisualFeedback { get; }
        DataTemplate VisualFeedbackTemplate { get; }
        DataTemplateSelector VisualFeedbackTemplateSelector { get; }
        object VisualFeedbackDataContext { get; }
        Point VisualFeedbackOffset { get; }
        double VisualFeedbackOpacity { get; }
        Visibility VisualFeedbackVisibility { get; }
        double VisualFeedbackWidth { get; }
        double VisualFeedbackHeight { get; }
        double VisualFeedbackMinWidth { get; }
        double VisualFeedbackMinHeight { get; }
        double VisualFeedbackMaxWidth { get; }
        double VisualFeedbackMaxHeight { get; }
    }
}
