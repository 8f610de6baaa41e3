using System.Windows;
using SELMELIO.Models;
using SELMELIO.Windows;
using lantevan.sdk.reader.Common;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// Rejects a reviewed object: the reviewer's note is sent as a problem report (state 2) through
    /// AuditingHelper, which tells the reader the outcome.
    /// </summary>
    public partial class AuditingWindow : Window
    {
        private readonly AuditModel mModel;

        public AuditingWindow(AuditModel model)
        {
            InitializeComponent();
            mModel = model;
            txtTitle.Text = model?.Title;
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            if (mModel == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(txtContent.Text))
            {
                CustomMessageBox.Info("请填写驳回原因", "确定", "", this);
                return;
            }
            mModel.State = 2;
            mModel.AuditContent = txtContent.Text.Trim();
            mModel.ImageFileUrl = mModel.ImageFileUrl ?? string.Empty;
            AuditingHelper.AuditingRes(mModel);
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
