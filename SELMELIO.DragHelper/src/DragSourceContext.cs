using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.DragHelper
{
    /// <summary>
    /// The context of one drag, handed by DragSource to each of its event args: the drag's data
    /// object, the WPF args of the event being raised and the feedback settings attached to the data object.
    /// </summary>
    internal class DragSourceContext : IDragSourceDraggedEventArgsContext, IDragSourceGiveFeedbackEventArgsContext, IDragSourceQueryContinueDragEventArgsContext
    {
        /// <summary>
        /// The data object stays for the whole drag; the two WPF args are set by DragSource before
        /// each raise and are null until their event first fires.
        /// </summary>
        public DragSourceContext(DragSourceDataObject dataObject)
        {
            DataObject = dataObject;
        }

        public DragSourceDataObject DataObject { get; }
        public GiveFeedbackEventArgs GiveFeedbackEventArgs { get; set; }
        public QueryContinueDragEventArgs QueryContinueDragEventArgs { get; set; }

        /// <summary>
        /// Every value below is read through the data object, so a change made during the drag
        /// shows at once.
        /// </summary>
        public DragDropEffects AllowedEffects => DataObject.AllowedEffects;
        public object Data => DataObject.Data;
        public bool IsAutoVisualFeedbackAllowed => DataObject.IsAutoVisualFeedbackAllowed;
        /// <summary>
        /// Feedback values come from attached properties on the data object; unset ones give the
        /// defaults registered in DragSourceEventArgsBase.
        /// </summary>
        public object VisualFeedback => DragSourceEventArgsBase.GetVisualFeedback(DataObject);
        public DataTemplate VisualFeedbackTemplate => DragSourceEventArgsBase.GetVisualFeedbackTemplate(DataObject);
        public DataTemplateSelector VisualFeedbackTemplateSelector => DragSourceEventArgsBase.GetVisualFeedbackTemplateSelector(DataObject);
        public object VisualFeedbackDataContext => DragSourceEventArgsBase.GetVisualFeedbackDataContext(DataObject);
        public Point VisualFeedbackOffset => DragSourceEventArgsBase.GetVisualFeedbackOffset(DataObject);
        public double VisualFeedbackOpacity => DragSourceEventArgsBase.GetVisualFeedbackOpacity(DataObject);
        public Visibility VisualFeedbackVisibility => DragSourceEventArgsBase.GetVisualFeedbackVisibility(DataObject);
        public double VisualFeedbackWidth => DragSourceEventArgsBase.GetVisualFeedbackWidth(DataObject);
        public double VisualFeedbackHeight => DragSourceEventArgsBase.GetVisualFeedbackHeight(DataObject);
        public double VisualFeedbackMinWidth => DragSourceEventArgsBase.GetVisualFeedbackMinWidth(DataObject);
        public double VisualFeedbackMinHeight => DragSourceEventArgsBase.GetVisualFeedbackMinHeight(DataObject);
        public double VisualFeedbackMaxWidth => DragSourceEventArgsBase.GetVisualFeedbackMaxWidth(DataObject);
        public double VisualFeedbackMaxHeight => DragSourceEventArgsBase.GetVisualFeedbackMaxHeight(DataObject);
    }
}
