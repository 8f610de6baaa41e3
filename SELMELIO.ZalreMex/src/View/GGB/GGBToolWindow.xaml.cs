using System;
using System.IO;
using System.Windows;

namespace SELMELIO.ZalreMex.View.GGB
{
    /// <summary>
    /// 动态演示（GeoGebra）: the applet page with the file embedded; Save hands the file (as Base64)
    /// and a title to SaveGGBResCallBack, which keeps it as the user's resource.
    /// </summary>
    public partial class GGBToolWindow : Window
    {
        private string mResId;
        private string mGGBFile;

        public GGBToolWindow(string url, string htmlFile, string resId, string ggbFile)
        {
            InitializeComponent();
            mResId = resId;
            mGGBFile = ggbFile;
            cefBrowser.StartUrl = url;
        }

        public SaveGGBRes SaveGGBResCallBack { get; set; }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (SaveGGBResCallBack == null || string.IsNullOrEmpty(mGGBFile) || !File.Exists(mGGBFile))
            {
                return;
            }
            var titleWin = new TextBookCaptureTitle { TitleName = Path.GetFileNameWithoutExtension(mGGBFile), Owner = this };
            if (titleWin.ShowDialog() != true)
            {
                return;
            }
            var result = SaveGGBResCallBack(Convert.ToBase64String(File.ReadAllBytes(mGGBFile)), titleWin.TitleName, mResId, null);
            if (result.Item1)
            {
                mResId = result.Item2;
            }
        }
    }
}
