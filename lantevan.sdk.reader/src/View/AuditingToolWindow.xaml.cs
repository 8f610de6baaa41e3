using System.Windows;
using SELMELIO.Models;
using lantevan.sdk.reader.Common;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// The internal reviewers' tool beside a reviewed object (a page, a resource, an answer area, a
    /// clip): passes it, rejects it with a note (AuditingWindow) or shows the review list of its
    /// page (AuditListWindow).
    /// </summary>
    public partial class AuditingToolWindow : Window
    {
        private AuditModel mAuditingModel;

        public AuditingToolWindow()
        {
            InitializeComponent();
        }

        public AuditModel AuditingModel
        {
            get { return mAuditingModel; }
            set
            {
                mAuditingModel = value;
                txtTitle.Text = value?.Title;
            }
        }

        private void btnPass_Click(object sender, RoutedEventArgs e)
        {
            if (AuditingModel == null)
            {
                return;
            }
            AuditingModel.State = 1;
            AuditingHelper.AuditingRes(AuditingModel);
        }

        private void btnReject_Click(object sender, RoutedEventArgs e)
        {
            if (AuditingModel == null)
            {
                return;
            }
            new AuditingWindow(AuditingModel) { Owner = this }.Show();
        }

        private void btnView_Click(object sender, RoutedEventArgs e)
        {
            if (AuditingModel == null)
            {
                return;
            }
            new AuditListWindow(AuditingModel) { Owner = this }.Show();
        }
    }
}
