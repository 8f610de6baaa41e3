using System.Windows;

namespace SELMELIO.DragHelper
{
    /// <summary>
    /// What the drag source hands to DragSourceGiveFeedbackEventArgs: the drag's data object and the
    /// WPF GiveFeedback args being wrapped.
    /// </summary>
    public interface IDragSourceGiveFeedbackEventArgsContext
    {
        DragSourceDataObject DataObject { get; }
        GiveFeedbackEventArgs GiveFeedbackEventArgs { get; }
    }
}
