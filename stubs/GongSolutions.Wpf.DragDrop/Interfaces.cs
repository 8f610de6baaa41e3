// Stand-in for GongSolutions.Wpf.DragDrop (not served by any registry here): a small working
// replacement, written from this code base's callers. The interfaces a drag source and a drop
// target implement, and what they are told about a drag and a drop.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Data;

namespace GongSolutions.Wpf.DragDrop
{
    [Flags]
    public enum RelativeInsertPosition
    {
        None = 0,
        BeforeTargetItem = 1,
        AfterTargetItem = 2,
        TargetItemCenter = 4
    }

    /// <summary>The kinds of drop-target marks: a line where items go in, or a highlighted item.</summary>
    public static class DropTargetAdorners
    {
        public static Type Highlight { get; } = typeof(DropTargetHighlightAdorner);
        public static Type Insert { get; } = typeof(DropTargetInsertionAdorner);
    }

    public sealed class DropTargetHighlightAdorner
    {
    }

    public sealed class DropTargetInsertionAdorner
    {
    }

    public interface IDragInfo
    {
        object Data { get; set; }
        DragDropEffects Effects { get; set; }
        UIElement VisualSource { get; }
        UIElement VisualSourceItem { get; }
        IEnumerable SourceCollection { get; }
        IEnumerable SourceItems { get; }
        CollectionViewGroup SourceGroup { get; }
        bool IsGroupDrag { get; }
    }

    public interface IDropInfo
    {
        object Data { get; }
        IDragInfo DragInfo { get; }
        Type DropTargetAdorner { get; set; }
        DragDropEffects Effects { get; set; }
        int InsertIndex { get; }
        int UnfilteredInsertIndex { get; }
        RelativeInsertPosition InsertPosition { get; }
        IEnumerable TargetCollection { get; }
        object TargetItem { get; }
        CollectionViewGroup TargetGroup { get; }
        UIElement VisualTarget { get; }
        UIElement VisualTargetItem { get; }
        bool IsSameDragDropContextAsSource { get; }
        bool IsGroupDrag { get; }
    }

    public interface IDragSource
    {
        void StartDrag(IDragInfo dragInfo);
        bool CanStartDrag(IDragInfo dragInfo);
        void Dropped(IDropInfo dropInfo);
        void DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo);
        void DragCancelled();
        bool TryCatchOccurredException(Exception exception);
    }

    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);
        void Drop(IDropInfo dropInfo);
    }
}
