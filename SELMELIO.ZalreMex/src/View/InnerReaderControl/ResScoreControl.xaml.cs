using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SELMELIO.Logs;
using SELMELIO.Windows;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    /// <summary>
    /// 资源评分: one to five points for a shared resource, posted to
    /// api/index.php?service=Student.ScoreResource.
    /// </summary>
    public partial class ResScoreControl : UserControl
    {
        private readonly Dictionary<string, string> mParameters = new Dictionary<string, string>();

        public ResScoreControl()
        {
            InitializeComponent();
        }

        public void InitScore(string userId, string classResType, string resId, string resType, string title, string iconPath)
        {
            // Cleared first so ids from a previous resource never go into this score.
            mParameters.Clear();
            mParameters["user_id"] = userId;
            mParameters["class_res_type"] = classResType;
            mParameters["resource_id"] = resId;
            mParameters["resource_type"] = resType;
            txtTitle.Text = title;
            imgRes.Source = string.IsNullOrEmpty(iconPath) ? null : new BitmapImage(new Uri(iconPath, UriKind.RelativeOrAbsolute));
            // Every open starts at the top score of 5.
            sldScore.Value = 5;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A copy, so the score is never kept in mParameters; the slider value is truncated
                // to a whole number.
                var parameters = new Dictionary<string, string>(mParameters) { ["score"] = ((int)sldScore.Value).ToString() };
                string reply = WebRequestHelper.HttpPostRequest("api/index.php?service=Student.ScoreResource", parameters);
                // Only an empty reply counts as failure; the reply text is not checked.
                CustomMessageBox.Info(string.IsNullOrEmpty(reply) ? "评分失败，请检查网络连接" : "评分成功", "提示", "", Window.GetWindow(this));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
            // Hidden whether the post succeeded, failed or threw.
            Visibility = Visibility.Collapsed;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
