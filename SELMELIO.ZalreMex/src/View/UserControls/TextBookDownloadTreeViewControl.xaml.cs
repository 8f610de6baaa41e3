/*
 * Shows a book's chapters as a checkable tree and reports how many are selected and their total
 * size. InitData takes a flat chapter list, links each node to its parent by matching PId to ID,
 * and binds the root nodes to the tree. Each click on a node title reruns CalculateSelectitem,
 * which resets both counters and walks every root through the two summing methods before
 * formatting the size text for binding. SetEnableState disables chapters that are already checked,
 * and the download button only raises BtnDownloadClick for the host to handle.
 */
using SELMELIO.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// 课本下载的树形控件
    /// </summary>
    public partial class TextBookDownloadTreeViewControl : UserControl
    {
        public TextBookDownloadTreeViewControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the button's own sender and arguments; nothing happens when no handler is
        /// attached.
        /// </summary>
        public event RoutedEventHandler BtnDownloadClick;
        private String mTbId = "";
        private bool isNewFlag = false;
        /// <summary>
        /// These are dependency properties so XAML can bind to the selection count and the
        /// formatted size; they start at 0 and an empty string.
        /// </summary>
        public static readonly DependencyProperty SelectCountProperty = DependencyProperty.Register("SelectCount", typeof(int), typeof(TextBookDownloadTreeViewControl), new PropertyMetadata(0));
        public static readonly DependencyProperty SelectedSizeProperty = DependencyProperty.Register("SelectedSize", typeof(String), typeof(TextBookDownloadTreeViewControl), new PropertyMetadata(""));

        /// <summary>
        /// 保存选择项的数量
        /// </summary>
        public int SelectCount
        {
            get { return (int)GetValue(SelectCountProperty); }
            set { SetValue(SelectCountProperty, value); }
        }

        /// <summary>
        /// 已选大小
        /// </summary>
        public String SelectedSize
        {
            get { return (String)GetValue(SelectedSizeProperty); }
            set { SetValue(SelectedSizeProperty, value); }
        }

        private ObservableCollection<ChaptersModel> tvList = new ObservableCollection<ChaptersModel>();
        /// <summary>
        /// 绑定的tree节点树
        /// </summary>
        public ObservableCollection<ChaptersModel> TvList
        {
            get { return tvList; }
            set { tvList = value; }
        }

        /// <summary>
        /// 初始化树形数据
        /// </summary>
        /// <param name="sortedContentChapters"></param>
        public void InitData(String tdId, ChaptersModelList sortedContentChapters)
        {
            // Roots are chapters whose PId is null, empty or "-1", and every other chapter is
            // reached only through the parent linking. Each call appends to TvList without
            // clearing it first.
            mTbId = tdId;
            //循环所有的根节点
            foreach (var item in sortedContentChapters)
            {
                if (string.IsNullOrEmpty(item.PId) || item.PId == "-1")
                {
                    ForeachPropertyNode(sortedContentChapters, item, item.ID);
                    TvList.Add(item);
                }
            }
            // The DataContext is the same ObservableCollection, so later additions to TvList
            // appear in the tree.
            root.DataContext = TvList;
        }

        /// <summary>
        /// 检查过的树节点设置为灰色
        /// </summary>
        /// <param name="sortedContentChapters"></param>
        internal void SetEnableState(ChaptersModelList sortedContentChapters)
        {
            // A null or empty list ends the recursion.
            if (sortedContentChapters == null || sortedContentChapters.Count == 0)
            {
                return;
            }
            // Children are handled before their parent. A node is disabled only when IsChecked is
            // exactly true, so unchecked and partly checked (null) nodes stay enabled.
            foreach (var item in sortedContentChapters)
            {
                if (item.SubChaptersList != null)
                {
                    SetEnableState(item.SubChaptersList);
                }
                if (item.IsChecked.HasValue)
                {
                    if (item.IsChecked.Value)
                    {
                        item.IsEnabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// 递归设置树形节点的父节点
        /// </summary>
        /// <param name="list"></param>
        /// <param name="node"></param>
        /// <param name="id"></param>
        private void ForeachPropertyNode(ObservableCollection<ChaptersModel> list, ChaptersModel node, string id)
        {
            // Direct children are found by scanning the whole flat list on every call, so n
            // chapters cost about n squared comparisons. Each child gets this node as
            // ParentChapter, and then its own children are linked the same way.
            var children = list.Where(x => x.PId == id).ToList();

            if (children.Count >= 0)
            {
                foreach (var item in children)
                {
                    item.ParentChapter = node;
                    ForeachPropertyNode(list, item, item.ID);
                }
            }
        }

        /// <summary>
        /// 统计当前选择的节点个数
        /// </summary>
        public void SumSelectNodesCount(ChaptersModel CurrentNode)
        {
            if (CurrentNode.SubChaptersList != null)
            {
                // The condition groups as (enabled and fully checked) or partly checked, so a
                // partly checked node counts even when it is disabled. Only nodes with a non-null
                // SubChaptersList are visited, so a leaf chapter never adds to SelectCount.
                if (CurrentNode.IsEnabled && CurrentNode.IsChecked == true || CurrentNode.IsChecked == null)
                {
                    SelectCount++;
                }
                foreach (ChaptersModel item in CurrentNode.SubChaptersList)
                {
                    if (item.SubChaptersList != null)
                    {
                        SumSelectNodesCount(item);
                    }
                }
            }
        }

        /// <summary>
        /// Running byte total shared by SumSelectedNodesSize and CalculateSelectitem; it must be
        /// reset before each recount.
        /// </summary>
        private double mselectedSize = 0;
        /// <summary>
        /// 统计选中节点的子节点大小
        /// </summary>
        public void SumSelectedNodesSize(ChaptersModel CurrentNode)
        {
            if (CurrentNode != null)
            {
                // Every enabled, fully checked node adds its own TotalSize, and the walk still
                // descends into its children. A checked parent and its checked children therefore
                // each add their sizes.
                if (CurrentNode.IsEnabled && CurrentNode.IsChecked == true)
                {
                    mselectedSize += Convert.ToDouble(CurrentNode.TotalSize);
                }
                if (CurrentNode.SubChaptersList != null && CurrentNode.SubChaptersList.Count > 0)
                {
                    foreach (ChaptersModel item in CurrentNode.SubChaptersList)
                    {
                        SumSelectedNodesSize(item);
                    }
                }
            }
        }

        /// <summary>
        /// 重新计算统计节点个数和大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mNodeTitle_Click(object sender, RoutedEventArgs e)
        {
            CalculateSelectitem();
        }

        /// <summary>
        /// 计算选中目录总大小
        /// </summary>
        public void CalculateSelectitem()
        {
            // Both totals are reset first, because the sum methods only add to them.
            SelectCount = 0;
            mselectedSize = 0;
            foreach (ChaptersModel item in TvList)
            {
                SumSelectNodesCount(item);
                SumSelectedNodesSize(item);
            }
            // The byte total is shown as B below 1024, as KB below 1048576, and as M otherwise,
            // with two decimals in the current culture. For example, 1536 gives "1.50KB" and
            // 3145728 gives "3.00M". A total of 0 falls through to the last branch and shows
            // "0.00M".
            if (mselectedSize < 1024 && mselectedSize > 0)
            {
                SelectedSize = mselectedSize.ToString("N2") + "B";
            }
            else if (mselectedSize >= 1024 && mselectedSize < 1048576)
            {
                SelectedSize = (mselectedSize / 1024).ToString("N2") + "KB";
            }
            else
            {
                SelectedSize = (mselectedSize / 1024 / 1024).ToString("N2") + "M";
            }
        }

        /// <summary>
        /// 点击一键下载的按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            if (BtnDownloadClick != null)
            {
                BtnDownloadClick(sender, e);
            }
        }

        /// <summary>
        /// 右键菜单绑定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element to the enclosing TreeViewItem and gives it focus,
            // so the right-clicked row becomes the current one. Marking the event handled stops it
            // from being handled any further.
            var item = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (item != null)
            {
                item.Focus();
                e.Handled = true;
            }
        }

        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            // Matches the exact type T only, so a subclass of T is passed over. It returns null if
            // it reaches the top of the visual tree without a match.
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);
            return source;
        }
        /// <summary>
        /// 阻止触摸滚动到边界时窗口的回弹效果
        /// </summary>        
        private void root_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
