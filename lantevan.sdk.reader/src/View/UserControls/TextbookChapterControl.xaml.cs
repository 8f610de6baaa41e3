/*
 * Shows a textbook's chapter tree and a page-number box, and turns the user's choices into page
 * numbers passed to the GotoPageCallBack delegate. The constructor creates the
 * TextbookChapterViewModel and sets it as DataContext. InitData must then be called with a
 * textbook id: it stores the id for tracking, replaces the font of the "ChapterText" TextBlock
 * style and loads the view model. Clicking a tree node jumps to its chapter's parsed StartIndex
 * and records an analytics event. Both go-to-page handlers validate the typed page first, and
 * closing is forwarded through OnClose.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// Interaction logic for TextbookChapterControl.xaml
    /// </summary>
    public partial class TextbookChapterControl
    {
        /// <summary>
        /// Built once per type; the tracker's FromPos field is this path with the method name
        /// appended.
        /// </summary>
        private static readonly string mClassPath =
           TrackerUtils.GetClassOrMethodFullPath(new string[]
            {
                "lantevan",
                "sdk",
                "reader",
                "View",
                "UserControls",
                "TextbookChapterControl"
            });

        public TextbookChapterControl()
        {
            InitializeComponent();

            mTextBookChapterVM = new TextbookChapterViewModel();
            DataContext = mTextBookChapterVM;
        }

        /// <summary>
        /// Set by InitData and sent as the Passive field of tracking events; it stays null until
        /// InitData runs.
        /// </summary>
        private string mTbid;
        private TextbookChapterViewModel mTextBookChapterVM;

        public TextbookChapterViewModel TextBookChapterVM
        {
            get { return mTextBookChapterVM; }
        }

        public GotoPage GotoPageCallBack { get; set; }

        public event EventHandler OnClose;

        /// <summary>
        /// 处理跳转页码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Walks up from the clicked element to the enclosing TreeViewItem, because the
                // click may hit a nested part of the node template.
                var item = VisualHelper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
                if (item == null)
                {
                    return;
                }

                var result = item.DataContext as SELMELIO.Models.ChaptersModel;
                int nPageID;
                // StartIndex is a string. A node with a null or non-numeric value such as "abc" is
                // ignored, and the click stays unhandled so the tree keeps its normal behaviour.
                if (result == null || !int.TryParse(result.StartIndex, out nPageID))
                {
                    return;
                }

                if (GotoPageCallBack != null)
                {
                    GotoPageCallBack(nPageID);
                }

                // The click is marked handled only after a valid page was found.
                e.Handled = true;

                // The event records the target page. Any exception from the callback or the
                // tracker is caught below and logged, so it does not escape the mouse handler.
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId= "jx200054",
                    Passive = mTbid,
                    FromPos = mClassPath + ".TreeViewItem_PreviewMouseLeftButtonDown",
                    Params = string.Format("跳转页码:{0}", nPageID)
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        public void InitData(string strTbid)
        {
            mTbid = strTbid;
            // Only these two ids get the "HanyuXi" font resource; every other id gets
            // "NormalFont".
            if (strTbid == "1211001101161" ||
                strTbid == "1211001101182")
            {
                FontFamily hyxFontFamily = TryFindResource("HanyuXi") as FontFamily;
                Style mStyle = new Style(typeof(TextBlock));
                mStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, hyxFontFamily));
                // The old entry is removed before the add because ResourceDictionary.Add throws on
                // an existing key, as happens on a second InitData call.
                Resources.Remove("ChapterText");
                Resources.Add("ChapterText", mStyle);
            }
            else
            {
                FontFamily normalFontFamily = TryFindResource("NormalFont") as FontFamily;
                Style mStyle = new Style(typeof(TextBlock));
                mStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, normalFontFamily));
                Resources.Remove("ChapterText");
                Resources.Add("ChapterText", mStyle);
            }

            mTextBookChapterVM.InitData(strTbid);
        }

        private void tb_gotoPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int _page = 0;
            // This rejects empty text and anything int.TryParse refuses, such as "abc" or
            // "99999999999", which overflows int.
            if (string.IsNullOrEmpty(tb_page.Text) || !int.TryParse(tb_page.Text, out _page))
            {
                CustomMessageBox.Info("请输入有效的页码!", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                // Reactivates the owner window after the message box so focus returns to it.
                Window.GetWindow(this).Activate();
                tb_page.Text = "";
                return;
            }
            // Inputs like "0" or "-3" parse but are refused here. No upper bound is checked, so
            // 5000 goes straight to the callback.
            if (_page <= 0)
            {
                CustomMessageBox.Info("请输入有效的页码!", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                Window.GetWindow(this).Activate();
                tb_page.Text = "";
                return;
            }

            if (GotoPageCallBack != null)
            {
                GotoPageCallBack(_page);
            }
            // The box is cleared after every attempt, whether valid or not.
            tb_page.Text = "";
        }

        /// <summary>
        /// Same validation and callback as tb_gotoPage_MouseLeftButtonDown, reached through the
        /// button's Click event.
        /// </summary>
        private void tb_gotoPage_Click(object sender, RoutedEventArgs e)
        {
            int _page = 0;
            if (string.IsNullOrEmpty(tb_page.Text) || !int.TryParse(tb_page.Text, out _page))
            {
                CustomMessageBox.Info("请输入有效的页码!", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                Window.GetWindow(this).Activate();
                tb_page.Text = "";
                return;
            }
            if (_page <= 0)
            {
                CustomMessageBox.Info("请输入有效的页码!", "确定", "", Window.GetWindow(this), WindowStartupLocation.CenterOwner);
                Window.GetWindow(this).Activate();
                tb_page.Text = "";
                return;
            }

            if (GotoPageCallBack != null)
            {
                GotoPageCallBack(_page);
            }
            tb_page.Text = "";
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (OnClose != null)
            {
                // The original sender and args are forwarded, so subscribers see the close button
                // as the sender.
                OnClose(sender, e);
            }
        }
    }
}
