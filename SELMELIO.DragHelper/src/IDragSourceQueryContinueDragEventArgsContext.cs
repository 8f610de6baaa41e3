using System.Windows;

namespace SELMELIO.DragHelper
{
    /// <summary>
    /// What the drag source hands to DragSourceQueryContinueDragEventArgs: the drag's data object and
    /// the WPF QueryContinueDrag args being wrapped.
    /// </summary>
    public interface IDragSourceQueryContinueDragEventArgsContext
    {
        DragSourceDataObject DataObject { get; }
        QueryContinueDragEventArgs QueryContinueDragEventArgs { get; }
    }
}
