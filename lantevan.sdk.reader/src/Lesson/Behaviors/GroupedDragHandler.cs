/*
 * A drag source for the GongSolutions drag-and-drop library that decides what data a drag carries.
 * StartDrag refuses the drag when a MultiSelectTreeView has more than one item selected. Otherwise
 * it packs the source items into the Data that GroupedDropHandler later examines by type. The
 * remaining members allow every drag, do nothing, or report an exception as not handled.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using GongSolutions.Wpf.DragDrop;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.Lesson.Prepare.Views;
using lantevan.sdk.reader.Lesson.UserControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.reader.Lesson.Behaviors
{
    /// <summary>
    /// 拖拽分组处理
    /// </summary>
    public class GroupedDragHandler : IDragSource
    {
        /// <summary>
        /// 开始拖拽
        /// </summary>
        /// <param name="dragInfo"></param>
        public virtual void StartDrag(IDragInfo dragInfo)
        {
            //资源模块控件
            if (dragInfo.VisualSource is MultiSelectTreeView multiSelectTreeView)
            {
                var items = MultiSelectTreeView.GetSelectedItems(multiSelectTreeView);
                // A multi-item selection ends the drag with no effects, so only a single tree item
                // can be dragged out of this control.
                if (items != null && items.Count > 1)
                {
                    dragInfo.Effects = DragDropEffects.None;
                    return;
                }
            }
            
            var sourceItems = TypeUtilities.CreateDynamicallyTypedList(dragInfo.SourceItems);
            var dataList = sourceItems.Cast<object>().ToList();
            // Several items travel as a list. A single item travels as itself, unless it is itself
            // a non-string sequence, which stays wrapped in the list. For example, one dragged
            // string "abc" becomes Data directly, because strings are excluded from the sequence
            // check.
            if (dataList.Count > 1)
            {
                dragInfo.Data = dataList;
            }
            else
            {
                var s = dataList.FirstOrDefault();
                if (s is System.Collections.IEnumerable && !(s is string))
                {
                    dragInfo.Data = dataList;
                }
                else
                {
                    dragInfo.Data = s;
                }
            }
            // With no items, Data stays null and the drag is disabled. Otherwise both copy and
            // move are offered, and the drop target narrows them down.
            dragInfo.Effects = dragInfo.Data != null ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// 可以开始拖拽
        /// </summary>
        /// <param name="dragInfo"></param>
        /// <returns></returns>
        public virtual bool CanStartDrag(IDragInfo dragInfo)
        {
            return true;
        }

        /// <summary>
        /// 拖拽中
        /// </summary>
        /// <param name="dropInfo"></param>
        public virtual void Dropped(IDropInfo dropInfo)
        {
        }

        /// <summary>
        /// 拖拽结果
        /// </summary>
        /// <param name="operationResult"></param>
        /// <param name="dragInfo"></param>
        public virtual void DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo)
        {
        }

        /// <summary>
        /// 取消拖拽
        /// </summary>
        public virtual void DragCancelled()
        {
        }

        /// <summary>
        /// 尝试承接出现异常
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        public virtual bool TryCatchOccurredException(Exception exception)
        {
            // Returning false reports the exception as not handled by this source.
            return false;
        }
    }
}
