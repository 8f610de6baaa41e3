using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility.View;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 审核列表 (internal reviewers): the textbook's chapters with how many resources passed,
    /// failed or wait for review; a failed resource takes the reader to its page through
    /// GotoPagePos.
    /// </summary>
    public partial class AuditResourcesWindow : SDKBaseWindow
    {
        private readonly AuditingResourceViewModel mAuditVM = new AuditingResourceViewModel();

        /// <summary>Goes to the page (number) of a failed resource and marks it.</summary>
        public Action<int, NgRes> GotoPagePos { get; set; }

        public AuditResourcesWindow()
        {
            InitializeComponent();
            DataContext = mAuditVM;
        }

        public AuditResourcesWindow(string tbId, int pageNumLeft, int pageNumRight, bool isDoubleSheet) : this()
        {
            mAuditVM.RefreshResourceData(tbId, pageNumLeft, pageNumRight, isDoubleSheet);
        }

        /// <summary>
        /// Docks the window at the reader's right edge, as tall as the reader, and reloads the
        /// review overview of the book.
        /// </summary>
        public void AutoSetAuditWindowPos(string tbId, int pageNumLeft, int pageNumRight, bool isDoubleSheet,
            double left, double height, double width)
        {
            slide.X = 0;
            Opacity = 1;
            // The window never reaches left of the page's left edge.
            Width = Math.Min(Width, Math.Max(200, left));
            Height = height;
            Top = 0;
            Left = Math.Max(0, width - Width);
            mAuditVM.RefreshResourceData(tbId, pageNumLeft, pageNumRight, isDoubleSheet);
        }

        /// <summary>Slides the list out to the right (half a second); the reader hides it after.</summary>
        public void HideStoryStart()
        {
            var duration = new Duration(TimeSpan.FromMilliseconds(500));
            slide.BeginAnimation(System.Windows.Media.TranslateTransform.XProperty,
                new DoubleAnimation(0, ActualWidth, duration) { FillBehavior = FillBehavior.Stop });
            BeginAnimation(OpacityProperty, new DoubleAnimation(1, 0, duration) { FillBehavior = FillBehavior.Stop });
        }

        /// <summary>Hides the list (a press on the page).</summary>
        public void HideAuditWin()
        {
            if (IsVisible)
            {
                Hide();
            }
        }

        private void NgRes_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var ngRes = (sender as FrameworkElement)?.DataContext as NgRes;
            if (ngRes == null)
            {
                return;
            }
            GotoPagePos?.Invoke(ngRes.PageNum, ngRes);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            HideAuditWin();
        }
    }
}
