/*
 * Shows a topmost dialog where the user picks a textbook chapter and a page, then returns the
 * choice through the SetBookDataCallBack delegate. The constructor stores the textbook, chapter,
 * page and tool values, and loading waits for the Loaded event. On load, the flat chapter rows are
 * fetched, each child row is linked to its parent, root rows are put into ChapterList, and the
 * initial chapter is preselected along with the page spinner's range. A click on a tree item
 * reselects a chapter and sets up the spinner again in the same way. The OK button works out the
 * page number, invokes the callback and closes the window; if loading yields no chapters, the
 * window shows a message and closes.
 */
using SELMELIO.Controls;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace SELMELIO.SelvaRa.View.Activity
{
    /// <summary>
    /// 活动选择教材章节页划面
    /// </summary>
    public partial class ChapterSelectWindow : Window
    {
        #region Field Properties
        /// <summary>
        /// 教材id
        /// </summary>
        private string mTbid;
        /// <summary>
        /// 初始化章节id
        /// </summary>
        private string mInitChapterId;
        /// <summary>
        /// 跳转页码
        /// </summary>
        private string mInitPageNum;

        /// <summary>
        /// Not used inside this window except to be passed unchanged as the first argument of the
        /// callback.
        /// </summary>
        private string mToolNum;

        /// <summary>
        /// 章节数据列表
        /// </summary>
        public ChaptersModelList ChapterList
        {
            // Holds only root rows (PId empty or "0"); nested rows are not added here and get
            // ParentChapter set instead.
            get { return (ChaptersModelList)GetValue(ChapterListProperty); }
            set { SetValue(ChapterListProperty, value); }
        }

        /// <summary>
        /// 选中章节
        /// </summary>
        public ChaptersModel SelectChapter
        {
            // Set either by preselection during loading or by a tree click; btnOk refuses to
            // continue while it is null.
            get { return (ChaptersModel)GetValue(SelectChapterProperty); }
            set { SetValue(SelectChapterProperty, value); }
        }
        /// <summary>
        /// 教材图片地址
        /// </summary>
        public string TbThumbPath
        {
            // Assigned only after chapters load successfully, and handed to the callback as the
            // thumbnail argument.
            get { return (string)GetValue(TbThumbPathProperty); }
            set { SetValue(TbThumbPathProperty, value); }
        }
        /// <summary>
        /// 从活动调用选择章节返回数据的回调委托
        /// </summary>
        public SetBookData SetBookDataCallBack { get; set; }

        /// <summary>
        /// 章节数据
        /// </summary>
        public static readonly DependencyProperty ChapterListProperty = DependencyProperty.Register("ChapterList",
            typeof(ChaptersModelList), typeof(ChapterSelectWindow), new PropertyMetadata(null));
        /// <summary>
        /// 选中章节
        /// </summary>
        public static readonly DependencyProperty SelectChapterProperty = DependencyProperty.Register("SelectChapter",
            typeof(ChaptersModel), typeof(ChapterSelectWindow), new PropertyMetadata(null));
        /// <summary>
        /// 教材图片地址
        /// </summary>
        public static readonly DependencyProperty TbThumbPathProperty = DependencyProperty.Register("TbThumbPath",
            typeof(string), typeof(ChapterSelectWindow), new PropertyMetadata(null));
        #endregion

        #region Constructor
        /// <summary>
        /// 课本章节选择画面的构造函数
        /// </summary>
        public ChapterSelectWindow(string tbid, string tbName, string chapterId, string page, string toolNum)
        {
            InitializeComponent();
            Topmost = true;
            mTbid = tbid;
            lblBookName.Text = tbName;
            mInitChapterId = chapterId;
            mInitPageNum = page;
            mToolNum = toolNum;
            // A fresh list per window, so GetChaptersByTbId can Clear and Add without a null
            // check.
            ChapterList = new ChaptersModelList();

            // Loading runs on Loaded rather than in the constructor, so the failure path can show
            // a message box owned by this window and then close it.
            Loaded += ChapterSelectWindow_Loaded;
        }
        #endregion

        #region Window Events
        /// <summary>
        /// 活动练习章节选择画面Loaded事件
        /// </summary>
        private void ChapterSelectWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Fills ChapterList and, if the initial chapter id is found, selects it and
                // configures pageNum.
                GetChaptersByTbId(mTbid, mInitChapterId);
                // An empty result, whether there are no rows at all or no root rows, counts as a
                // failure; the return skips building the thumbnail path.
                if (ChapterList == null || ChapterList.Count == 0)
                {
                    CustomMessageBox.Info("获取章节数据失败", "确定", "", this,WindowStartupLocation.CenterOwner);
                    LogHelper.Instance.Error("获取的章节数据失败，传入教材id：" + mTbid +"，章节id："+ mInitChapterId);
                    Close();
                    return;
                }
                // The path is built from the textbook id, e.g. tbid "T1" gives
                // "/pub_cloud/10/T1/1001.JPG", which is then resolved through GetResUrl.
                TbThumbPath = TransFileCommonHelper.GetResUrl(DeviceFlags.Virtual, "/pub_cloud/10/" + mTbid + "/1001.JPG");
            }
            catch (Exception ex)
            {
                // Exceptions from data access or tree building take the same message, log and
                // close path as an empty result.
                CustomMessageBox.Info("获取章节数据失败", "确定", "", this, WindowStartupLocation.CenterOwner);
                LogHelper.Instance.Error("获取章节数据失败。失败原因：" + ex);
                Close();
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// 鼠标左键按下时移动窗体
        /// </summary>
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, so the call is guarded by this
            // check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }


        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("关闭章节选择画面失败。" + ex);
            }

        }

        /// <summary>
        /// 解决combox显示在topmost窗体的最下边
        /// </summary>
        private void comBoxType_DropDownOpened(object sender, EventArgs e)
        {
            Topmost = true;
        }

        private void comBoxType_DropDownClosed(object sender, EventArgs e)
        {
            Topmost = false;
        }

        /// <summary>
        /// 树菜单选中事件
        /// </summary>
        private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The click can land on an element inside the item's template, so the search
                // climbs to the enclosing TreeViewItem and reads its bound model.
                var treeViewItem = VisualHelper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
                SelectChapter = treeViewItem.DataContext as ChaptersModel;
                // SelectChapter has already been overwritten by this point, so a non-chapter item
                // leaves it null and btnOk will then prompt for a selection.
                if (SelectChapter==null)
                {
                    return;
                }
                // Only rows with IsChapter == 1 and numeric bounds get a page range; e.g.
                // StartIndex "5" and EndIndex "12" give a spinner limited to 5..12 and starting at
                // 5.
                if (SelectChapter.IsChapter == 1 && int.TryParse(SelectChapter.StartIndex, out int startIndex) && int.TryParse(SelectChapter.EndIndex, out int endIndex))
                {
                    pageNum.Minimum = startIndex;
                    pageNum.Maximum = endIndex;
                    pageNum.Value = startIndex;
                    pageNum.DefaultValue = startIndex;
                    pageNum.DisplayDefaultValueOnEmptyText = true;
                    pageNum.IsEnabled = true;
                }
                else
                {
                    // With no value here, btnOk falls back to parsing StartIndex instead.
                    pageNum.Value = null;
                    pageNum.DefaultValue = null;
                    pageNum.IsEnabled = false;
                    pageNum.DisplayDefaultValueOnEmptyText = false;
                }
            }
            catch (Exception ex)
            {

                LogHelper.Instance.Error("活动调用选择教材章节数据失败。" + ex);
            }

        }
        /// <summary>
        /// treeview 树节点选中事件
        /// </summary>
        private void TreeViewSelectedItemChanged(object sender, RoutedEventArgs e)
        {
            // BringIntoView scrolls the newly selected item into view, and marking the event
            // handled stops it from reaching ancestor items.
            var item = sender as TreeViewItem;
            if (item != null)
            {
                item.BringIntoView();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 根据教材id获取章节数据
        /// </summary>
        /// <param name="strTbId"></param>
        /// <param name="strInitChapterid"></param>
        private void GetChaptersByTbId(string strTbId, string strInitChapterid)
        {
            // Cleared first so that reloading never appends to earlier rows.
            ChapterList.Clear();
            //从资源库获取
            ChaptersDataAccess chaptersData = new ChaptersDataAccess();
            ChaptersModelList chapterList = chaptersData.GetChaptersByTbId(strTbId);
            if (chapterList == null || chapterList.Count == 0)
            {
                ChapterList.Clear();
                return;
            }
            // One pass over the flat rows: root rows get their subtree linked and are added, and
            // any row, root or nested, matching the initial id is preselected.
            foreach (ChaptersModel gotChaptersModel in chapterList)
            {
                if (string.IsNullOrEmpty(gotChaptersModel.PId) || gotChaptersModel.PId == "0")
                {
                    ForeachPropertyNode(chapterList, gotChaptersModel, gotChaptersModel.ID);
                    ChapterList.Add(gotChaptersModel);
                }

                // This check is independent of the root check, so a nested chapter can also be the
                // initial selection.
                if (!string.IsNullOrEmpty(strInitChapterid) && strInitChapterid == gotChaptersModel.ID)
                {
                    gotChaptersModel.IsSelected = true;
                    SelectChapter = gotChaptersModel;
                    if (gotChaptersModel.IsChapter == 1 && int.TryParse(gotChaptersModel.StartIndex, out int startIndex) && int.TryParse(gotChaptersModel.EndIndex, out int endIndex))
                    {
                        pageNum.Minimum = startIndex;
                        pageNum.Maximum = endIndex;
                        pageNum.DefaultValue = startIndex;
                        pageNum.DisplayDefaultValueOnEmptyText = true;
                        pageNum.IsEnabled = true;
                        // The requested page is used only if it parses and is below 1000; e.g. "7"
                        // gives 7, while "1500" or "" fall back to startIndex. The value is not
                        // checked against the chapter range here.
                        if (int.TryParse(mInitPageNum, out int initPageNum) && initPageNum < 1000)
                        {
                            pageNum.Value = initPageNum;
                        }
                        else
                        {
                            pageNum.Value = startIndex;
                        }
                    }
                    else
                    {
                        // Non-chapter rows, and rows whose bounds are not numeric, leave the
                        // spinner empty and disabled.
                        pageNum.Value = null;
                        pageNum.DefaultValue = null;
                        pageNum.IsEnabled = false;
                        pageNum.DisplayDefaultValueOnEmptyText = false;
                    }
                }
            }
        }

        /// <summary>
        /// 绑定树型章节列表
        /// </summary>
        /// <param name="list">章节列表数据</param>
        /// <param name="node">树结构</param>
        /// <param name="id">章节Id</param>
        private void ForeachPropertyNode(ChaptersModelList list, ChaptersModel node, string id)
        {
            if (list == null)
            {
                return;
            }
            // Children are the rows whose PId equals the given id; the recursion walks each
            // subtree depth first.
            List<ChaptersModel> listFind = list.Where(x => x.PId == id).ToList();
            if (listFind.Count >= 0)
            {
                foreach (ChaptersModel w in listFind)
                {
                    // Links the child back to the node whose id matched its PId.
                    w.ParentChapter = node;
                    ForeachPropertyNode(list, w, w.ID);
                }
            }
        }
        /// <summary>
        /// 确定按钮事件
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no chapters loaded, the button does nothing and gives no message.
                if (ChapterList == null || ChapterList.Count == 0)
                {
                    return;
                }
                if (SelectChapter == null)
                {
                    CustomMessageBox.Info("请选择教材章节","确定","",this, WindowStartupLocation.CenterOwner);
                    return;
                }
                int ipageNum;
                // The spinner only has a value when the selected row had a valid page range.
                if (pageNum.Value != null)
                {
                    ipageNum = (int)pageNum.Value;
                }
                else
                {
                    // TryParse sets ipageNum to 0 when StartIndex is not numeric, so 0 is passed
                    // on in that case.
                    int.TryParse(SelectChapter.StartIndex, out ipageNum);
                }
                // The callback is optional; the window closes whether or not one was set, and the
                // argument order follows SetBookData with toolNum first.
                SetBookDataCallBack?.Invoke(mToolNum, TbThumbPath, SelectChapter.ID, SelectChapter.Name, ipageNum);
                Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("从活动选择教材章节数据失败。" + ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// 设置教材章节数据的委托
    /// </summary>
    /// <param name="chpterid">章节ID</param>
    /// <param name="chapterName">章节名称</param>
    /// <param name="pageNum">跳转的页面</param>
    /// <param name="toolNum">工具编号</param>
    /// <param name="TbThumbPath">缩略图地址</param>
    public delegate void SetBookData(string toolNum, string TbThumbPath, string chpterid, string chapterName,
        int pageNum);
}
