/*
 * A drop target for the lesson-preparation tree that decides where dragged page groups, pages and
 * embedded resources may land, and then applies the change. DragOver first filters through
 * CanAcceptData, then sets effects and adorners by payload type. Drop handles an embedded resource
 * by downloading it through DownloadEmbedResDlg and filing the resulting page. For a page or
 * group, it removes the item from its source list and reinserts it. New groups go into the target
 * tree's ItemsSource, cast to an ObservableCollection of CoursewarePageGroup.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using GongSolutions.Wpf.DragDrop;
using SELMELIO.DataAnalytics.Bootstrap;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Enums;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.Lesson.Prepare.ViewModels;
using lantevan.sdk.reader.Lesson.Prepare.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace lantevan.sdk.reader.Lesson.Behaviors
{
    /// <summary>
    /// 拖拽分组承接处理
    /// </summary>
    public class GroupedDropHandler : IDropTarget
    {
        private IDropInfo _dropInfo;

        /// <summary>
        /// 能否承接数据
        /// </summary>
        /// <param name="dropInfo"></param>
        /// <returns></returns>
        public static bool CanAcceptData(IDropInfo dropInfo)
        {
            // A drop is refused in these cases: there is no drag, or the drag belongs to another
            // drag-drop context. A tree item would land on its own centre, or there is no target
            // collection. Source and target are the same collection but it cannot be used as a
            // list.
            if (dropInfo?.DragInfo == null)
            {
                return false;
            }

            if (!dropInfo.IsSameDragDropContextAsSource)
            {
                return false;
            }
            if (dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.TargetItemCenter) &&
                dropInfo.VisualTargetItem is TreeViewItem &&
                dropInfo.VisualTargetItem == dropInfo.DragInfo.VisualSourceItem)
            {
                return false;
            }
            if (dropInfo.TargetCollection == null)
            {
                return false;
            }
            if (ReferenceEquals(dropInfo.DragInfo.SourceCollection, dropInfo.TargetCollection) &&
                TypeUtilities.TryGetList(dropInfo.TargetCollection) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 拖拽在父控件上方
        /// </summary>
        /// <param name="dropInfo"></param>
        public virtual void DragOver(IDropInfo dropInfo)
        {
            if (!CanAcceptData(dropInfo))
            {
                return;
            }

            // targetIsGroup is true only when the pointer is at the centre of a CoursewarePageData
            // item. Every payload branch below turns that case into no effect and no adorner.
            var targetIsGroup = dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.TargetItemCenter) &&
                                dropInfo.TargetItem is CoursewarePageData;

            object targetItem = dropInfo.TargetItem;
            _dropInfo = dropInfo;

            if (dropInfo.Data is CoursewarePageGroup)
            {
                dropInfo.Effects = targetIsGroup ? DragDropEffects.None : DragDropEffects.Move;
                dropInfo.DropTargetAdorner = targetIsGroup ? null : DropTargetAdorners.Insert;

                // A dragged group may only go before or after another group; any other target
                // clears the effect.
                if (!(dropInfo.TargetItem is CoursewarePageGroup))
                {
                    dropInfo.Effects = DragDropEffects.None;
                    dropInfo.DropTargetAdorner = null;
                }
            }

            // For a page, empty space with no target item gives Copy. Hovering a group shows a
            // highlight, meaning the page joins that group. Positions between pages show the
            // insert line.
            if (dropInfo.Data is CoursewarePageData)
            {
                dropInfo.Effects = targetIsGroup ? DragDropEffects.None : DragDropEffects.Move;
                dropInfo.Effects = dropInfo.TargetItem == null ? DragDropEffects.Copy : dropInfo.Effects;
                dropInfo.DropTargetAdorner = targetIsGroup ? null : DropTargetAdorners.Insert;
                dropInfo.DropTargetAdorner = targetItem is CoursewarePageGroup ? DropTargetAdorners.Highlight : dropInfo.DropTargetAdorner;
            }

            // Embedded resources, dragged either as an EmbedResItemModel or as a bare id string,
            // behave like pages. They also get Copy over an empty target list with no item or
            // group under the pointer.
            if (dropInfo.Data is EmbedResItemModel || dropInfo.Data is string)
            {
                var isNullGroup = dropInfo.TargetItem == null && dropInfo.TargetGroup == null &&
                                            TypeUtilities.TryGetList(dropInfo.TargetCollection).Count == 0;
                dropInfo.Effects = targetIsGroup ? DragDropEffects.None : DragDropEffects.Move;
                dropInfo.Effects = isNullGroup ? DragDropEffects.Copy : dropInfo.Effects;
                dropInfo.Effects = dropInfo.TargetItem == null ? DragDropEffects.Copy : dropInfo.Effects;
                dropInfo.DropTargetAdorner = targetIsGroup ? null : DropTargetAdorners.Insert;
                dropInfo.DropTargetAdorner = targetItem is CoursewarePageGroup ? DropTargetAdorners.Highlight : dropInfo.DropTargetAdorner;

                // The tracker key point carries the resource id, taken from the string itself or
                // from the model's Id.
                var idSource = dropInfo.Data is string ? dropInfo.Data.ToString() : ((EmbedResItemModel)dropInfo.Data).Id;
                TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Clicktheembeddedresourcetoadd, idSource);
            }
        }

        /// <summary>
        /// 拖拽在父控件上释放
        /// </summary>
        /// <param name="dropInfo"></param>
        public virtual void Drop(IDropInfo dropInfo)
        {
            if (dropInfo?.DragInfo == null)
            {
                return;
            }
            //目标节点可容纳数据集合
            var destination = ((TreeView)dropInfo.VisualTarget).ItemsSource as ObservableCollection<CoursewarePageGroup>;
            var destinationIndex = dropInfo.UnfilteredInsertIndex;

            //目标节点
            var targetItem = dropInfo.TargetItem;
            var data = dropInfo.Data;

            // The fallback group is the group under the pointer, or else the DataContext of the
            // nearest TreeViewItem or TreeView above the target container.
            var defaultGroup = dropInfo.TargetItem as CoursewarePageGroup ??
                               GetSelectedTreeViewItemParent(dropInfo.VisualTargetItem)?.DataContext as CoursewarePageGroup;
            
            if (data is EmbedResItemModel || data is string)
            {
                var embedResItemModel = data as EmbedResItemModel;
                var id = embedResItemModel != null ? embedResItemModel.Id : data.ToString();

                // The resource is downloaded in a dialog first. If the dialog is cancelled or
                // returns no result, the drop adds nothing.
                var dialog = new DownloadEmbedResDlg();
                var res = dialog.Start(id);
                if (res != true)
                {
                    return;
                }

                if (dialog.Result == null)
                {
                    return;
                }

                var pageData = dialog.Result.ToCoursewarePageData("", "");
                pageData.IsSelected = true;

                // With a target item, the page is filed into the matching or fallback group. Over
                // empty space it gets a new group with a fresh GUID id, named after the page's
                // ResGroupType.
                if (targetItem != null)
                {
                    CoursewarePageGroup parentGroup = SetPageDataGroup(dropInfo, pageData, destinationIndex, defaultGroup);
                    SetGroup(destination, parentGroup);
                }
                else
                {
                    var group = new CoursewarePageGroup
                    {
                        Id = Guid.NewGuid().ToString("n"),
                        GroupName = pageData.ResGroupType
                    };

                    group.Pages.Add(pageData);

                    SetGroup(destination, group);
                }

                return;
            }

            //删除原始数据
            var sourceCollection = TypeUtilities.TryGetList(dropInfo.DragInfo.SourceCollection);
            if (sourceCollection != null)
            {
                var sourceIndex = sourceCollection.IndexOf(data);
                if (sourceIndex != -1)
                {
                    sourceCollection.RemoveAt(sourceIndex);
                    var targetCollection = TypeUtilities.TryGetList(dropInfo.TargetCollection);
                    if (targetCollection != null && Equals(sourceCollection, targetCollection) && sourceIndex < destinationIndex)
                    {
                        destinationIndex--;
                    }
                }
            }
            if (data is CoursewarePageData movedPageData)
            {
                CoursewarePageGroup parentGroup = SetPageDataGroup(dropInfo, movedPageData, destinationIndex, defaultGroup);
                SetGroup(destination, parentGroup);
            }
            else if (data is CoursewarePageGroup movedGroup)
            {
                // A moved group is inserted straight into the tree's group collection at the
                // adjusted index.
                destination?.Insert(destinationIndex, movedGroup);
            }
        }

        /// <summary>
        /// 设置页面组
        /// </summary>
        /// <param name="source"></param>
        /// <param name="item"></param>
        private void SetGroup(ObservableCollection<CoursewarePageGroup> source, CoursewarePageGroup item)
        {
            // A null group, returned when SetPageDataGroup finds no group, adds nothing.
            if (item == null)
            {
                return;
            }
            // Matching by Id means dropping into a group already in the tree only adds the page,
            // not a second copy of the group.
            var findItem = source.FirstOrDefault(p => string.Equals(p.Id, item.Id));
            if (findItem != null)
            {
                return;
            }
            source.Add(item);
        }

        /// <summary>
        /// 设置页面组数据
        /// </summary>
        /// <param name="dropInfo"></param>
        /// <param name="pageData"></param>
        /// <param name="index"></param>
        /// <param name="defaultGroup"></param>
        /// <returns></returns>
        private CoursewarePageGroup SetPageDataGroup(IDropInfo dropInfo, CoursewarePageData pageData, int index, CoursewarePageGroup defaultGroup)
        {
            CoursewarePageGroup parentGroup;

            // With neither a target item nor a target container, the page starts a new group named
            // "未命名". The page takes its ResGroupType and GroupId from that group.
            if (dropInfo.TargetItem == null && dropInfo.VisualTargetItem == null)
            {
                parentGroup = new CoursewarePageGroup
                {
                    GroupName = "未命名"
                };
                parentGroup.Pages.Add(pageData);
                pageData.ResGroupType = parentGroup.GroupName;
                pageData.GroupId = parentGroup.Id;
                return parentGroup;
            }

            //目标节点
            parentGroup = dropInfo.TargetItem as CoursewarePageGroup;
            // The group is chosen in this order: the target item itself, then the group owning the
            // target container, then defaultGroup. If all three are null, the page is placed
            // nowhere and null is returned.
            parentGroup = parentGroup ??
                          GetSelectedTreeViewItemParent(dropInfo.VisualTargetItem)
                              ?.DataContext as CoursewarePageGroup;

            if (parentGroup == null)
            {
                parentGroup = defaultGroup;
            }

            if (parentGroup == null)
            {
                return null;
            }
            
            pageData.ResGroupType = parentGroup.GroupName;
            pageData.GroupId = parentGroup.Id;

            // When the nearest tree ancestor has PrepareLessonMainViewModel as DataContext, the
            // index is ignored and the page is appended.
            if (GetSelectedTreeViewItemParent(dropInfo.VisualTargetItem)?.DataContext is PrepareLessonMainViewModel)
            {
                parentGroup.Pages.Add(pageData);
                return parentGroup;
            }

            // An index past the end appends instead of throwing. For example, with 2 pages, index
            // 5 adds the page as the third.
            if (index > parentGroup.Pages.Count)
            {
                parentGroup.Pages.Add(pageData);
            }
            else
            {
                parentGroup.Pages.Insert(index, pageData);
            }
            return parentGroup;
        }

        /// <summary>
        /// 获取父项
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private ItemsControl GetSelectedTreeViewItemParent(UIElement item)
        {
            // Walks up the visual tree to the nearest TreeViewItem or TreeView. Any exception
            // during the walk, such as one from a null element, is swallowed and null is returned.
            try
            {
                DependencyObject parent = VisualTreeHelper.GetParent(item);
                while (!(parent is TreeViewItem || parent is TreeView))
                {
                    parent = VisualTreeHelper.GetParent(parent);
                }
                return parent as ItemsControl;
            }
            catch (Exception)
            {
                return null;
            }

        }

    }
}
