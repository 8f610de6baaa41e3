/*
 * Code-behind for a chapter tree of one textbook. InitData records the textbook id and has the
 * view model load its chapters. A left click on a chapter node is caught in the preview phase. The
 * handler parses the chapter's StartIndex and passes it to the GotoPageCallBack set by the host.
 * It then logs a tracking event. Clicks on nodes without a parsable StartIndex fall through to
 * normal tree handling.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// TextBookChapterControl.xaml 的交互逻辑
    /// </summary>
    public partial class TextBookChapterControl : UserControl
    {

        public GotoPage GotoPageCallBack { get; set; }
        private TextBookChapterViewModel mTextBookChapterVM;
        private string mTbid;

        public TextBookChapterControl()
        {
            InitializeComponent();
            mTextBookChapterVM = new TextBookChapterViewModel();
            DataContext = mTextBookChapterVM;
        }

        private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Walks up from the clicked element, which may be text or an expander, to the
                // TreeViewItem containing it.
                var treeViewItem = VisualHelper.VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
                if (treeViewItem == null)
                {
                    return;
                }
                var chapter = treeViewItem.DataContext as ChaptersModel;
                int startIndex;

                // A non-ChaptersModel item or a non-numeric StartIndex ends the handler without
                // marking the event handled.
                if (chapter == null || !Int32.TryParse(chapter.StartIndex, out startIndex))
                {
                    return;
                }

                if (GotoPageCallBack != null)
                {
                    GotoPageCallBack(startIndex);
                }
                // Marking the preview event handled stops the default mouse-down processing for
                // that item.
                e.Handled = true;
                // Doubled braces in the format string are literal, so startIndex 12 yields
                // {"StartIndex":12}; Passive is null if InitData was never called.
                TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "{TBCLUC01}", Passive = mTbid, FromPos = "{PREPARESC01}", Params = string.Format("{{\"StartIndex\":{0}}}", startIndex) });
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a click never crashes the view.
                LogHelper.Instance.Error(ex.ToString());
            }
        }



        public void InitData(string strTbid)
        {
            // Stored only to identify the textbook in tracking events.
            mTbid = strTbid;
            mTextBookChapterVM.InitData(strTbid);
        }
    }
}
