/*
 * Fills the slideshow with pictures for the EmbededImageModel in DataContext once the control
 * loads. GetBmpList first asks the book resource helper to decrypt the gallery into a local
 * folder. If that folder exists, each file is read through a decrypting stream; otherwise image
 * URLs are fetched from the reader and loaded by URI. Every picture is decoded at 360 pixels wide,
 * and any exception along the way is only logged.
 */
using SELMELIO.HttpProxy.Files;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.LantevanUtility;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// EmbededImageControl.xaml 的交互逻辑
    /// </summary>
    public partial class EmbededImageControl : UserControl
    {
        public EmbededImageControl()
        {
            this.InitializeComponent();
            this.Loaded += EmbededImageControl_Loaded;
        }

        /// <summary>
        /// This handler is async void, so an exception not caught here would be rethrown on the
        /// dispatcher. Loaded can fire again when the control re-enters the visual tree, and the
        /// list is rebuilt each time.
        /// </summary>
        private async void EmbededImageControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var model = this.DataContext as EmbededImageModel;
                if (model == null)
                    return;

                var bmpList = await GetBmpList(model.AnnotContent);
                // A null result, from a missing model resource or from finding no images, clears
                // ItemsSource, but the slideshow is still made visible.
                this.slideshow.ItemsSource = bmpList;
                this.slideshow.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        private static async Task<List<BitmapImage>> GetBmpList(ResourcesModel resModel)
        {
            if (resModel == null)
                return null;

            var folder = LantevanPathHelper.GetDecryptDataFolderPath("21", resModel.TbId);
            var encRootPath = LantevanPathHelper.GetAesEncPath("21", resModel.TbId);
            var decPath = BaseBookReader.Instance.mBookResHelper.DecryptGalleryRes(System.IO.Path.GetFileName(resModel.FilePath), encRootPath, folder);
            List<string> lstPath = null;
            List<BitmapImage> lstBmp = new List<BitmapImage>();
            BitmapImage bmp = null;
            if (Directory.Exists(decPath))
            {
                lstPath = Directory.GetFiles(decPath).ToList();
                // An empty folder returns null rather than an empty list.
                if (lstPath == null || lstPath.Count == 0)
                    return null;

                Stream stream = null;
                foreach(var path in lstPath)
                {
                    try
                    {
                        stream = new FileDecryptedStream(File.OpenRead(path));
                        bmp = new BitmapImage();
                        bmp.BeginInit();
                        // OnLoad decodes the stream fully at EndInit, which is why the finally
                        // block can dispose it right after. Freeze then makes the bitmap usable
                        // from any thread.
                        bmp.CacheOption = BitmapCacheOption.OnLoad;
                        bmp.StreamSource = stream;
                        bmp.DecodePixelWidth = 360;
                        bmp.EndInit();
                        bmp.Freeze();
                        lstBmp.Add(bmp);
                    }
                    finally
                    {
                        stream?.Dispose();
                    }
                    
                }
                
                return lstBmp;
            }

            lstPath = await BaseBookReader.Instance.GetImageUrl(resModel.ResID, true);

            if (lstPath == null || lstPath.Count == 0) {
                return null;
            }

            foreach(var str in lstPath)
            {
                bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.UriSource = new Uri(str);
                bmp.DecodePixelWidth = 360;
                bmp.EndInit(); 
                lstBmp.Add(bmp);

            }

          

            return lstBmp;
        }
    }
}
