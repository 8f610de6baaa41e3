/*
 * Handles drag-and-drop for a grouped list of courseware pages whose rows all live in
 * MyCollectionViewModel.Instance.SourceList. DragOver uses CanAcceptData to decide whether a drop
 * is allowed, then picks the effect and adorner. Drop then takes one of four paths: reordering a
 * whole group, inserting an embedded resource (found locally or downloaded), moving one page, or
 * moving a multi-selection. Each row's position is an Order string made of its GroupOrder followed
 * by a page counter numbered from 1000. Rows that get new values are flagged IsChanaged, rows with
 * State 1 are left out of most queries, and the view is refreshed at the end.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using GongSolutions.Wpf.DragDrop;
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.Lesson.Prepare.Views;
using lantevan.sdk.reader.View.Textbook;

#endregion

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// The handler holds no list state of its own; every read and write goes through the
    /// MyCollectionViewModel singleton, so the drop logic and the view model must agree on the
    /// Order string format.
    /// </summary>
    public class GroupedDropHandler : IDropTarget
    {
        /// <summary>
        /// Used only by GetExistResData, to look up a dropped resource id among resources already
        /// known locally.
        /// </summary>
        private readonly ResourcesDataAccess resourceDataAccess = new ResourcesDataAccess();
        private IDropInfo _dropInfo;

        /// <summary>
        /// Rejects null drag info and drags from another drag-drop context. A group drag carrying
        /// data is accepted when it has a source group or its data is an embedded resource or a
        /// resource id string. Any other drag needs a target collection, and a drag within one
        /// collection also needs that collection to resolve to a list.
        /// </summary>
        public static bool CanAcceptData(IDropInfo dropInfo)
        {
            if (dropInfo?.DragInfo == null)
            {
                return false;
            }

            if (!dropInfo.IsSameDragDropContextAsSource)
            {
                return false;
            }

            // Both sides must report a group drag; a group header dragged onto a plain item
            // position falls through to the collection checks below.
            if (dropInfo.IsGroupDrag && dropInfo.DragInfo.IsGroupDrag && dropInfo.DragInfo.Data != null)
            {
                return dropInfo.DragInfo.SourceGroup != null || dropInfo.Data is EmbedResItemModel ||
                       dropInfo.Data is string;
            }

            if (dropInfo.TargetCollection == null)
            {
                return false;
            }

            if (dropInfo.DragInfo.SourceCollection == dropInfo.TargetCollection)
            {
                return TypeUtilities.TryGetList(dropInfo.TargetCollection) != null;
            }

            return true;
        }

        public virtual void DragOver(IDropInfo dropInfo)
        {
            if (!CanAcceptData(dropInfo))
            {
                return;
            }

            // True while hovering over the centre of a page item, where page data is shown as not
            // droppable and no insert line is drawn.
            var isChanaged = dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.TargetItemCenter) &&
                             dropInfo.TargetItem is CoursewarePageData;
            if (dropInfo.DragInfo.IsGroupDrag && dropInfo.IsGroupDrag)
            {
                dropInfo.Effects = DragDropEffects.Move;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
            else
            {
                var targetIsFolder = dropInfo.TargetItem;

                _dropInfo = dropInfo;

                if (dropInfo.Data is CoursewarePageData || dropInfo.Data is List<object>)
                {
                    // Page moves use Move, but dropping on empty space (no target item) shows Copy
                    // instead, which is the case Drop handles by creating or appending to a group.
                    dropInfo.Effects = isChanaged ? DragDropEffects.None : DragDropEffects.Move;
                    if (dropInfo.TargetItem == null)
                    {
                        dropInfo.Effects = DragDropEffects.Copy;
                    }

                    dropInfo.DropTargetAdorner = isChanaged ? null : DropTargetAdorners.Insert;
                    dropInfo.DropTargetAdorner = dropInfo.DropTargetAdorner;
                }
                else if (dropInfo.Data is EmbedResItemModel || dropInfo.Data is string)
                {
                    dropInfo.Effects = DragDropEffects.Move;
                    if (dropInfo.TargetItem == null)
                    {
                        dropInfo.Effects = DragDropEffects.Copy;
                    }

                    dropInfo.DropTargetAdorner = isChanaged ? null : DropTargetAdorners.Insert;
                    // When the pointer is over a group header rather than a page, the whole group
                    // is highlighted to show the resource will join that group.
                    dropInfo.DropTargetAdorner = targetIsFolder is CoursewarePageGroup
                        ? DropTargetAdorners.Highlight
                        : dropInfo.DropTargetAdorner;
                }
            }
        }

        /// <summary>
        /// Works out the new GroupOrder and Order values in place on the SourceList rows and leaves
        /// rendering to RefreshView and the RefreshOrder/RefreshAllOrder calls.
        /// </summary>
        public virtual void Drop(IDropInfo dropInfo)
        {
            if (dropInfo?.DragInfo == null)
            {
                return;
            }

            // Group reordering: only whole-group drags that are not resource drops and have a
            // source group take this branch.
            if (dropInfo.IsGroupDrag && !(dropInfo.Data is EmbedResItemModel) && !(dropInfo.Data is string) &&
                dropInfo.DragInfo.SourceGroup != null)
            {
                if (dropInfo.DragInfo.SourceGroup == null)
                {
                    return;
                }

                // Page counters restart at 1000 for every group that gets renumbered, so Order is
                // rebuilt as GroupOrder followed by 1000, 1001 and so on.
                var pageOrder = 1000;

                // Read before any row changes, so it is the highest group order before the move.
                var pageMaxGroupOrder = MyCollectionViewModel.Instance.GetMaxGroupOrder();
                var oriGroupName = dropInfo.DragInfo.SourceGroup.Name + "";

                // The first row of the dragged group that is not State 1 supplies the group id and
                // current order; the group is matched by its display name.
                var firstEntity = MyCollectionViewModel.Instance.SourceList
                    .Where(d => { return d.GroupName == oriGroupName && d.State != 1; }).FirstOrDefault();
                var oriGroupId = firstEntity.GroupId;
                var OriGroupOder = firstEntity.GroupOrder;
                var tempGroupId = oriGroupId;

                if (dropInfo.TargetGroup == null) //拖拽到最后
                {
                    var targetGroupOrder = pageMaxGroupOrder;
                    // Rows with State 1 are selected here but skipped in the loop, so they keep
                    // their old GroupOrder.
                    var models = MyCollectionViewModel.Instance.SourceList
                        .Where(d => d.GroupId == oriGroupId).OrderBy(d => d.Order).ToList();
                    pageOrder = 1000;
                    foreach (var model in models)
                    {
                        if (model.State == 1)
                        {
                            continue;
                        }

                        model.GroupOrder = targetGroupOrder;
                        model.Order = string.Format("{0}{1}", model.GroupOrder, pageOrder);
                        pageOrder++;
                        model.IsChanaged = true;
                    }

                    // Shifts every group between the old position and the end up by one. Example
                    // with A=1, B=2, C=3 and A dropped at the end: A becomes 3, then C (order 3,
                    // not A) becomes 2, then B (order 2, not C) becomes 1, giving B, C, A.
                    while (targetGroupOrder > OriGroupOder)
                    {
                        // tempGroupId excludes the group that was just given this order, since it
                        // now shares the order being scanned and would otherwise be moved twice.
                        var models2 = MyCollectionViewModel.Instance.SourceList
                            .Where(d => d.GroupId != tempGroupId && d.State != 1 && d.GroupOrder == targetGroupOrder)
                            .OrderBy(d => d.Order).ToList();
                        pageOrder = 1000;
                        foreach (var model in models2)
                        {
                            if (model.State == 1)
                            {
                                continue;
                            }

                            model.GroupOrder = targetGroupOrder - 1;
                            model.Order = string.Format("{0}{1}", model.GroupOrder, pageOrder);
                            model.IsChanaged = true;
                            pageOrder++;
                            tempGroupId = model.GroupId;
                        }

                        targetGroupOrder--;
                    }
                }
                else
                {
                    var groupNameTarget = dropInfo.TargetGroup.Name + "";
                    var targetModel = MyCollectionViewModel.Instance.SourceList
                        .Where(d => d.GroupName == groupNameTarget && d.State != 1).OrderBy(d => d.Order)
                        .FirstOrDefault();
                    var targetGroupId = targetModel.GroupId;
                    var targetGroupOrder = targetModel.GroupOrder;
                    // downtoup means the group moves toward a higher order. Dropping on the group
                    // right after it would leave the order unchanged, so that case returns at
                    // once.
                    var downtoup = targetGroupOrder > OriGroupOder;
                    if (downtoup)
                    {
                        if (OriGroupOder + 1 == targetGroupOrder)
                        {
                            return;
                        }
                    }


                    var models = MyCollectionViewModel.Instance.SourceList
                        .Where(d => d.GroupId == oriGroupId).OrderBy(d => d.Order).ToList();
                    pageOrder = 1000;
                    foreach (var model in models)
                    {
                        if (model.State == 1)
                        {
                            continue;
                        }

                        // A downward move lands just before the target group, so it takes target
                        // minus one; an upward move takes the target's own order and pushes the
                        // target down.
                        model.GroupOrder = downtoup ? targetGroupOrder - 1 : targetGroupOrder;
                        model.Order = string.Format("{0}{1}", model.GroupOrder, pageOrder);
                        pageOrder++;
                        model.IsChanaged = true;
                    }

                    // Downward: the groups between the old and new positions each move up by one.
                    if (downtoup)
                    {
                        MoveAfter(OriGroupOder, targetGroupOrder, oriGroupId);
                    }
                    else
                    {
                        // downtoup is false in this branch, so startIndex is the target group's
                        // order.
                        var startIndex = downtoup ? OriGroupOder : targetGroupOrder;
                        var endIndex = pageMaxGroupOrder - startIndex + 1; //代办要移动到底部的数量
                        var tempGroupOrder = startIndex;
                        var emptynum = 0;
                        // Example with A=1, B=2, C=3, D=4 and D dropped on B: D becomes 2;
                        // scanning order 2 without D gives B, which becomes 3; order 3 without B
                        // gives C, which becomes 4; order 4 without C is empty. The result is A,
                        // D, B, C.
                        for (var c = 0; c < endIndex; c++)
                        {
                            var models2 = MyCollectionViewModel.Instance.SourceList
                                .Where(d => d.GroupId != tempGroupId && d.State != 1 && d.GroupOrder == tempGroupOrder)
                                .OrderBy(d => d.Order).ToList();
                            pageOrder = 1000;
                            tempGroupOrder++;
                            // tempGroupOrder has already moved on, so an empty order is skipped,
                            // and emptynum lowers each later group's new order by one to close the
                            // gap.
                            if (models2 == null || models2.Count == 0)
                            {
                                emptynum++;
                                continue;
                            }

                            foreach (var model in models2)
                            {
                                if (model.State == 1)
                                {
                                    continue;
                                }

                                model.GroupOrder = tempGroupOrder - emptynum;
                                model.Order = string.Format("{0}{1}", model.GroupOrder, pageOrder);
                                model.IsChanaged = true;
                                pageOrder++;
                                tempGroupId = model.GroupId;
                            }
                        }
                    }
                }

                // Group reordering ends here and skips the page-level RefreshAllOrder.
                MyCollectionViewModel.Instance.RefreshView();
                return;
            }

            var targetItem = dropInfo.TargetItem;
            if (dropInfo.Data is EmbedResItemModel || dropInfo.Data is string)
            {
                CoursewarePageData pageData = null;
                // A dragged resource model gives its Id; a dragged string is itself taken as the
                // resource id.
                var resId = dropInfo.Data is EmbedResItemModel embedResItemModel ? embedResItemModel.Id : dropInfo.Data.ToString();
                pageData = GetExistResData(resId);
                if (pageData == null)
                {
                    var downloadDlg = new DownloadEmbedResDlg();
                    // Any result other than true from the download dialog ends the drop without
                    // changing the list.
                    var downloadRes = downloadDlg.Start(resId);
                    if (downloadRes != true)
                    {
                        return;
                    }

                    if (downloadDlg.Result == null)
                    {
                        return;
                    }

                    pageData = downloadDlg.Result.ToCoursewarePageData("", "");
                }

                // The new page gets its group and Order first and only then is added to
                // SourceList, so the SourceList queries in ProcessDragData run without it.
                ProcessDragData(dropInfo, targetItem, pageData);
                MyCollectionViewModel.Instance.SourceList.Add(pageData);
            }
            else if (dropInfo.Data is CoursewarePageData)
            {
                // The page is taken from DragInfo.Data and already sits in SourceList; only its
                // group fields and Order are rewritten.
                var pageData = dropInfo.DragInfo.Data as CoursewarePageData;
                ProcessDragData(dropInfo, targetItem, pageData);
            }
            else if (dropInfo.DragInfo.Data is List<object>)
            {
                var models = dropInfo.DragInfo.Data as List<object>;
                if (models == null || models.Count == 0)
                {
                    return;
                }

                var sourceList = new List<CoursewarePageData>();
                // Each selected item is cast to CoursewarePageData, so the selection is expected
                // to contain only pages.
                models.ForEach(d => { sourceList.Add((CoursewarePageData) d); });
                var targetData = dropInfo.TargetItem as CoursewarePageData;

                var pageOrder = 1000;
                if (targetData == null)
                {
                    if (dropInfo.TargetGroup == null)
                    {
                        // Default name for a group created by dropping a selection on empty space;
                        // each drop of this kind creates a new group with a fresh id.
                        var groupName = "未命名";
                        var newGuid = Guid.NewGuid().ToString("N");
                        var maxGroupOrder = MyCollectionViewModel.Instance.GetMaxGroupOrder();
                        var pageDatas = MyCollectionViewModel.Instance.SourceList
                            .Where(d => d.GroupName.StartsWith(groupName));
                        // If any group name already starts with the default name, the shared
                        // counter is increased and added as a suffix, so repeated drops get
                        // distinct names.
                        if (pageDatas != null && pageDatas.Count() > 0)
                        {
                            MyCollectionViewModel.Instance.GroupSameNameCount++;
                            groupName = "未命名_" + MyCollectionViewModel.Instance.GroupSameNameCount;
                        }

                        foreach (var model in sourceList)
                        {
                            model.GroupId = newGuid;
                            model.GroupName = groupName;
                            model.GroupOrder = maxGroupOrder + 1;
                            model.Order = string.Format("{0}{1}", model.GroupOrder, pageOrder);
                            model.IsChanaged = true;
                            pageOrder++;
                        }

                        // Returns early, so this path skips RefreshAllOrder.
                        MyCollectionViewModel.Instance.RefreshView();
                        return;
                    }

                    // Dropped on a group header: the group's last page (highest Order) becomes the
                    // anchor, so the selection is appended to the end of the group.
                    targetData = MyCollectionViewModel.Instance.SourceList
                        .Where(d => d.State != 1 && d.GroupName == dropInfo.TargetGroup.Name + "")
                        .OrderByDescending(d => d.Order).FirstOrDefault();
                }

                // Makes room after the anchor. Example with anchor counter 1003 and two selected
                // pages: later pages 1004 and 1005 are renumbered to 1006 and 1007, and the
                // selection then takes 1004 and 1005.
                var updateDatas = MyCollectionViewModel.Instance.SourceList.Where(d =>
                    d.GroupId == targetData.GroupId && d.State != 1 &&
                    int.Parse(d.Order.Substring(4, 4)) > int.Parse(targetData.Order.Substring(4, 4))).OrderBy(d => d.Order)
                    .ToList();

                pageOrder = int.Parse(targetData.Order.Substring(4, 4)) + sourceList.Count + 1;
                foreach (var updateData in updateDatas)
                {
                    updateData.Order = string.Format("{0}{1}", updateData.GroupOrder, pageOrder);
                    updateData.IsChanaged = true;
                    pageOrder++;
                }

                // Selected pages are numbered right after the anchor and take over its group id,
                // name and order, which moves them across groups when needed.
                pageOrder = int.Parse(targetData.Order.Substring(4, 4)) + 1;
                foreach (var model in sourceList)
                {
                    model.GroupId = targetData.GroupId;
                    model.GroupName = targetData.GroupName;
                    model.GroupOrder = targetData.GroupOrder;
                    model.Order = string.Format("{0}{1}", model.GroupOrder, pageOrder);
                    model.IsChanaged = true;
                    pageOrder++;
                }

                // Reached by every non-group drop path except the early returns above.
                MyCollectionViewModel.Instance.RefreshAllOrder();
            }

            MyCollectionViewModel.Instance.RefreshView();
        }


        /// <summary>
        /// Builds a page for a resource already on disk. It returns null when the resource is
        /// unknown, has no file path, the file is missing, or any step throws, and Drop then falls
        /// back to downloading. Pages built here leave Order unset.
        /// </summary>
        private CoursewarePageData GetExistResData(string resId)
        {
            CoursewarePageData pageData = null;
            try
            {
                var resModel = resourceDataAccess.GetResInfoByResId(resId);
                if (resModel != null && !string.IsNullOrEmpty(resModel.FilePath))
                {
                    // The local path is the encrypted-storage folder from LantevanPathHelper,
                    // keyed by the first 13 characters of the resource id, plus the stored file
                    // name.
                    var folder =
                        Path.Combine(LantevanPathHelper.GetAesEncPath("21", resId.Substring(0, 13)),
                            Path.GetFileName(resModel.FilePath));
                    var fileExtension = Path.GetExtension(resModel.FilePath)?.ToLowerInvariant();
                    // Sound and video files are resolved through GetRealMediaPath before the
                    // existence check; other types use the path as built.
                    if (FileFormat.lstFormateSound.Contains(fileExtension) ||
                        FileFormat.lstFormateMV.Contains(fileExtension))
                    {
                        folder = BaseBookReader.Instance.GetRealMediaPath(folder);
                    }

                    if (File.Exists(folder))
                    {
                        var annotModel = BaseBookReader.Instance.ConvertResToAnnotModel(resModel);
                        // Images become fill-rect page content titled by their page index;
                        // everything else is wrapped as an embedded-resource page titled by the
                        // resource title.
                        if (annotModel.IsImage())
                        {
                            var data = BaseBookReader.Instance.GetFillRectData(folder, resId);
                            data.IsEmbedResource = true;
                            pageData = new CoursewarePageData
                            {
                                Id = Guid.NewGuid().ToString("N"),
                                Thumbnail =
                                    BaseBookReader.Instance.GetResPreviewFileUrl(resModel.TbId, resId),
                                Title = data.CurrentPageIndex.ToString(),
                                Content = data,
                                PreviewResourceType = PreviewResource.Image,
                                ResGroupType = "教材内容", ResId = resId
                            };
                            // CoverImage keeps the last segment of the path after splitting on the
                            // AESENC marker.
                            data.CoverImage = folder.Split(new[] {"AESENC"}, StringSplitOptions.RemoveEmptyEntries)
                                .LastOrDefault();
                        }
                        else
                        {
                            // When ZynrlxName is empty, the group type falls back to the default
                            // literal. That group type becomes the group name when ProcessDragData
                            // creates or picks a group.
                            pageData = new CoursewarePageData
                            {
                                Id = Guid.NewGuid().ToString("n"),
                                Thumbnail =
                                    BaseBookReader.Instance.GetResPreviewFileUrl(resModel.TbId, resModel.ResID),
                                Title = resModel.Title, ResId = resModel.ResID, Content = annotModel,
                                PreviewResourceType = PreviewResource.EmbedOtherResource,
                                ResGroupType = string.IsNullOrEmpty(resModel.ZynrlxName) ? "内嵌" : resModel.ZynrlxName
                            };
                        }
                    }
                }
            }
            catch
            {
            }

            return pageData;
        }

        /// <summary>
        /// Walks from just above the target's order down to just below the original order and moves
        /// each group up by one. Example with original 1 and target 4: the group at 3 moves to 2,
        /// then the group at 2 moves to 1, leaving order 3 for the moved group.
        /// </summary>
        private static void MoveAfter(int oriGroupOrder, int targetGroupOrder, string oriGroupId)
        {
            var tempGroupId = oriGroupId;
            var pageOrder = 1000;
            var targetGroupOrder1 = targetGroupOrder - 1;
            while (targetGroupOrder1 > oriGroupOrder)
            {
                var models2 = MyCollectionViewModel.Instance.SourceList
                    .Where(d => d.GroupId != tempGroupId && d.State != 1 && d.GroupOrder == targetGroupOrder1)
                    .OrderBy(d => d.Order).ToList();
                pageOrder = 1000;
                foreach (var model in models2)
                {
                    if (model.State == 1)
                    {
                        continue;
                    }

                    model.GroupOrder = targetGroupOrder1 - 1;
                    model.Order = string.Format("{0}{1}", model.GroupOrder, pageOrder);
                    model.IsChanaged = true;
                    pageOrder++;
                    tempGroupId = model.GroupId;
                }

                targetGroupOrder1--;
            }
        }

        /// <summary>
        /// Places one page relative to the drop target. Dropped on a page, it joins that page's
        /// group; an empty Order marks a new page, anything else a moved one. Dropped on a group
        /// header or empty space, it joins or creates a group. It then calls RefreshAllOrder.
        /// </summary>
        private static void ProcessDragData(IDropInfo dropInfo, object targetItem, CoursewarePageData pageData)
        {
            if (targetItem is CoursewarePageData)
            {
                var model = targetItem as CoursewarePageData;
                pageData.GroupId = model.GroupId;
                pageData.GroupName = model.GroupName;
                pageData.GroupOrder = model.GroupOrder;
                pageData.State = model.State;
                // Reads characters 4 to 7 of Order as the page counter. For example, "10021005"
                // gives 1005 when the group part is four digits long.
                var targetOrder = int.Parse(model.Order.Substring(4, 4));
                // New page before or on a page: it takes the target's Order and the target moves
                // to counter + 1. After the target: the new page takes counter + 1.
                if (string.IsNullOrEmpty(pageData.Order))
                {
                    if (dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.BeforeTargetItem) ||
                        dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.TargetItemCenter))
                    {
                        pageData.IsChanaged = true;
                        pageData.Order = model.Order;
                        model.IsChanaged = true;
                        model.Order = string.Format("{0}{1}", model.GroupOrder, targetOrder + 1);
                        MyCollectionViewModel.Instance.RefreshOrder(pageData.GroupOrder, pageData.Id, targetOrder);
                    }
                    else
                    {
                        pageData.IsChanaged = true;
                        pageData.Order = string.Format("{0}{1}", model.GroupOrder, targetOrder + 1);
                        MyCollectionViewModel.Instance.RefreshOrder(pageData.GroupOrder, pageData.Id, targetOrder + 1);
                    }
                }
                else
                {
                    // Existing page: compare its counter with the target's, and check whether the
                    // target belongs to the group the drag started from.
                    var dragItemOrder = int.Parse(pageData.Order.Substring(4, 4));
                    var orginSourceGroup = dropInfo.DragInfo.SourceGroup.Name + "";

                    var moveInSameGroup = model.GroupName == orginSourceGroup;
                    // Downward move inside the same group. Dropping just before the page that
                    // already follows it changes nothing.
                    if (dragItemOrder < targetOrder && moveInSameGroup)
                    {
                        if (dropInfo.InsertPosition == RelativeInsertPosition.BeforeTargetItem ||
                            dropInfo.InsertPosition == RelativeInsertPosition.TargetItemCenter)
                        {
                            if (dragItemOrder + 1 == targetOrder)
                            {
                                return;
                            }
                        }
                        // Adjacent downward move after the target: the two pages just swap Order
                        // values.
                        if (dragItemOrder + 1==targetOrder )
                        {
                            pageData.IsChanaged = true;
                            model.IsChanaged = true;
                            pageData.Order = model.Order;
                            model.Order = string.Format("{0}{1}", model.GroupOrder, dragItemOrder);
                            return;
                        }
                        // Pages strictly between the old and new position each move back by one.
                        // Example with pages 1000 to 1004 and page 1001 dropped before 1004: 1002
                        // becomes 1001, 1003 becomes 1002, and the dragged page becomes 1003.
                        var datas = MyCollectionViewModel.Instance.SourceList
                            .Where(d => d.GroupOrder == pageData.GroupOrder && d.State != 1).OrderBy(d => d.Order)
                            .ToList();
                        var tmpOrder = 0;
                        foreach (var data in datas)
                        {
                            tmpOrder = int.Parse(data.Order.Substring(4, 4));
                            if (tmpOrder > dragItemOrder && tmpOrder < targetOrder)
                            {
                                tmpOrder = tmpOrder - 1;
                                data.Order = string.Format("{0}{1}", data.GroupOrder, tmpOrder);
                                data.IsChanaged = true;
                            }
                        }

                        if (dropInfo.InsertPosition == RelativeInsertPosition.BeforeTargetItem ||
                            dropInfo.InsertPosition == RelativeInsertPosition.TargetItemCenter)
                        {
                            pageData.IsChanaged = true;
                            pageData.Order = string.Format("{0}{1}", model.GroupOrder, targetOrder - 1);
                            // tmpOrder is the counter of the last page scanned in the loop, after
                            // any decrement.
                            MyCollectionViewModel.Instance.RefreshOrder(pageData.GroupOrder, pageData.Id, tmpOrder + 1);
                        }
                        else
                        {
                            // Dropped after the target: the target takes target minus one, which
                            // the shift left free, and the dragged page takes the target's old
                            // counter.
                            pageData.IsChanaged = true;
                            model.IsChanaged = true;
                            model.Order = string.Format("{0}{1}", model.GroupOrder, targetOrder - 1);
                            pageData.Order = string.Format("{0}{1}", model.GroupOrder, targetOrder);
                            MyCollectionViewModel.Instance.RefreshOrder(pageData.GroupOrder, pageData.Id, targetOrder);
                        }
                    }
                    else
                    {
                        // Upward move or move from another group. Before or on the target: the
                        // dragged page takes the target's Order and the target moves to counter +
                        // 1. The last RefreshOrder argument is true when the group changed.
                        if (dropInfo.InsertPosition == RelativeInsertPosition.BeforeTargetItem ||
                            dropInfo.InsertPosition == RelativeInsertPosition.TargetItemCenter)
                        {
                            if (moveInSameGroup && dragItemOrder + 1 == targetOrder)
                            {
                                return;
                            }

                            pageData.IsChanaged = true;
                            model.IsChanaged = true;
                            pageData.Order = model.Order;
                            model.Order = string.Format("{0}{1}", model.GroupOrder, targetOrder + 1);
                            MyCollectionViewModel.Instance.RefreshOrder(pageData.GroupOrder, model.Id, targetOrder + 1,
                                !moveInSameGroup);
                        }
                        else
                        {
                            // Already right after the target in the same group, so nothing
                            // changes.
                            if (moveInSameGroup && dragItemOrder - 1 == targetOrder)
                            {
                                return;
                            }

                            pageData.Order = string.Format("{0}{1}", model.GroupOrder, targetOrder + 1);
                            pageData.IsChanaged = true;
                            MyCollectionViewModel.Instance.RefreshOrder(pageData.GroupOrder, pageData.Id, targetOrder + 1,
                                !moveInSameGroup);
                        }
                    }
                }
            }
            else
            {
                    // Target is not a page: a drop on empty space or on a group header.
                    Console.WriteLine($"else dropInfo.InsertIndex:{dropInfo.InsertIndex}");
                if (dropInfo.TargetGroup == null)
                {
                    // On empty space, the page is appended to the group named after its
                    // ResGroupType. If no such group exists, a new group is created at the end
                    // with counter 1000 and State 0.
                    var dataItem = MyCollectionViewModel.Instance.SourceList
                        .Where(d => d.GroupName == pageData.ResGroupType && d.State != 1).OrderByDescending(d => d.Order)
                        .FirstOrDefault();
                    if (dataItem == null)
                    {
                        pageData.GroupId = Guid.NewGuid().ToString("N");
                        pageData.GroupName = pageData.ResGroupType;
                        var groupOrder = MyCollectionViewModel.Instance.GetMaxGroupOrder();
                        pageData.GroupOrder = groupOrder + 1;
                        pageData.Order = string.Format("{0}1000", pageData.GroupOrder);
                        pageData.IsChanaged = true;
                        pageData.State = 0;
                    }
                    else
                    {
                        pageData.GroupId = dataItem.GroupId;
                        pageData.GroupName = pageData.ResGroupType;
                        pageData.GroupOrder = dataItem.GroupOrder;
                        var targetOrder = int.Parse(dataItem.Order.Substring(4, 4)) + 1;
                        pageData.Order = string.Format("{0}{1}", pageData.GroupOrder, targetOrder);
                        pageData.IsChanaged = true;
                        pageData.State = dataItem.State;
                    }
                }
                else
                {
                    // The group header's first page (lowest Order) is the reference; the group is
                    // matched by its display name.
                    var model = MyCollectionViewModel.Instance.SourceList
                        .Where(d => d.GroupName == dropInfo.TargetGroup.Name + "" && d.State != 1)
                        .OrderBy(d => d.Order).FirstOrDefault();
                    // A header whose group has no remaining rows: a new group is created at the
                    // end, named from ResGroupType rather than from the header.
                    if (model == null)
                    {
                        pageData.GroupId = Guid.NewGuid().ToString("N");
                        pageData.GroupName = pageData.ResGroupType;
                        var groupOrder = MyCollectionViewModel.Instance.GetMaxGroupOrder();
                        pageData.GroupOrder = groupOrder + 1;
                        pageData.Order = string.Format("{0}1000", pageData.GroupOrder);
                        pageData.IsChanaged = true;
                        pageData.State = 0;
                    }
                    else
                    {
                        pageData.GroupId = model.GroupId;
                        pageData.GroupName = model.GroupName;
                        pageData.GroupOrder = model.GroupOrder;
                        pageData.State = model.State;

                        // Before or on the header: the page takes counter 1000 and the first page
                        // takes 1001, and RefreshOrder is passed the first page's id and 1001.
                        if (dropInfo.InsertPosition == RelativeInsertPosition.BeforeTargetItem ||
                            dropInfo.InsertPosition == RelativeInsertPosition.TargetItemCenter)
                        {
                            pageData.Order = string.Format("{0}1000", pageData.GroupOrder);
                            model.Order = string.Format("{0}1001", pageData.GroupOrder);
                            pageData.IsChanaged = true;
                            model.IsChanaged = true;
                            pageData.State = model.State;
                            MyCollectionViewModel.Instance.RefreshOrder(pageData.GroupOrder, model.Id, 1001, true);
                        }
                        else
                        {
                            // After the header: re-query for the group's last page and append with
                            // its counter + 1.
                            model = MyCollectionViewModel.Instance.SourceList
                                .Where(d => d.GroupName == dropInfo.TargetGroup.Name + "" && d.State != 1)
                                .OrderByDescending(d => d.Order).FirstOrDefault();
                            var targetOrder = int.Parse(model.Order.Substring(4, 4)) + 1;
                            pageData.State = model.State;
                            pageData.Order = string.Format("{0}{1}", pageData.GroupOrder, targetOrder);
                            pageData.IsChanaged = true;
                        }
                    }
                }
            }

            // Runs for every placement that did not return early, including the no-change returns
            // inside the same-group branches, which skip it.
            MyCollectionViewModel.Instance.RefreshAllOrder();
        }
    }
}
