using System;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.Controls.Panels
{
    /// <summary>
    /// 窗口面板: the page indicator and window buttons that lie over a document player, with the
    /// panel that holds a presentation's own view.
    /// </summary>
    public class WindowPanel : Grid
    {
        private readonly TextBlock mPageText = new TextBlock { Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };
        private readonly Button mSrcPPTButton = new Button { Content = "源PPT", Margin = new Thickness(4) };
        private readonly Button mMinimizeButton = new Button { Content = "最小化", Margin = new Thickness(4) };
        private readonly Button mCloseButton = new Button { Content = "关闭", Margin = new Thickness(4) };
        private int mPageCount;
        private int mCurPageNum;

        /// <summary>源PPT按钮</summary>
        public event EventHandler SrcPPTClick;

        public WindowPanel()
        {
            PPtParentPanel = new Grid();
            Children.Add(PPtParentPanel);
            var bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
            bar.Children.Add(mPageText);
            bar.Children.Add(mSrcPPTButton);
            bar.Children.Add(mMinimizeButton);
            bar.Children.Add(mCloseButton);
            Children.Add(bar);

            mSrcPPTButton.Click += (s, e) => SrcPPTClick?.Invoke(this, EventArgs.Empty);
            mMinimizeButton.Click += (s, e) =>
            {
                var window = Window.GetWindow(this);
                if (window != null) window.WindowState = WindowState.Minimized;
            };
            mCloseButton.Click += (s, e) => Window.GetWindow(this)?.Close();
        }

        /// <summary>The panel a presentation's own view goes into.</summary>
        public Grid PPtParentPanel { get; }

        public void ShowPPt(bool show)
        {
            PPtParentPanel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        public void ShowSrcPPT(bool show)
        {
            mSrcPPTButton.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        public void ShowClose(bool show)
        {
            mCloseButton.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        public void ShowMinimize(bool show)
        {
            mMinimizeButton.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the page count when asked; true when the panel shows it, so the caller can hide
        /// its own.
        /// </summary>
        public bool SetPageCount(int pageCount, bool show)
        {
            mPageCount = pageCount;
            mPageText.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            UpdatePageText();
            return show;
        }

        /// <summary>
        /// Takes the current page; true when the panel shows the page count.
        /// </summary>
        public bool PageSelectionChanged(int pageNum)
        {
            mCurPageNum = pageNum;
            UpdatePageText();
            return mPageText.Visibility == Visibility.Visible && mPageCount > 0;
        }

        public int GetCurPageNum()
        {
            return mCurPageNum;
        }

        private void UpdatePageText()
        {
            mPageText.Text = mCurPageNum + "/" + mPageCount;
        }
    }
}
