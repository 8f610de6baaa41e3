using System.Windows;

namespace SELMELIO.DragHelper
{
    /// <summary>
    /// The state of one drag: the data, the effects allowed when it began and whether automatic
    /// visual feedback may be shown; the feedback settings are attached to it (DragSourceEventArgsBase).
    /// </summary>
    public class DragSourceDataObject : DependencyObject
    {
        public object Data { get; set; }

        public DragDropEffects AllowedEffects { get; set; }

        public bool IsAutoVisualFeedbackAllowed { get; set; } = true;
    }
}
