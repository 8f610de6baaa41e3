// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry here): a small working
// replacement. What a drag started on: the element, and the data and effects the code gives it.
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace GongSolutions.Wpf.DragDrop
{
    public class DragInfo : IDragInfo
    {
        /// <summary>A drag from a plain element, with no items (the caller sets Data).</summary>
        public DragInfo(UIElement visualSource)
        {
            VisualSource = visualSource;
            DataFormat = DragDrop.DataFormat;
            SourceItems = Enumerable.Empty<object>();
        }

        public object Data { get; set; }
        public DragDropEffects Effects { get; set; }
        public DataFormat DataFormat { get; set; }
        public UIElement VisualSource { get; }
        public UIElement VisualSourceItem { get; }
        public IEnumerable SourceCollection { get; }
        public IEnumerable SourceItems { get; }
        public CollectionViewGroup SourceGroup { get; }
        public bool IsGroupDrag { get; }
    }
}
