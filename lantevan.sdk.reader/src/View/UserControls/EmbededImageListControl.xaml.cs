using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SELMELIO.CalveNix;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.ViewModel;
using Reader = SELMELIO.Reader.View.UserControls.Reader;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// 图集轮播: over the pages shown, each gallery printed in the book (a resource whose file is
    /// an image package, ".images") gets a slideshow of its pictures (EmbededImageControl) on the
    /// gallery's place; the places are the resources' page rectangles (OriTreePos) put through
    /// the reader's page-to-client conversion.
    /// </summary>
    public partial class EmbededImageListControl : UserControl
    {
        private const string GalleryFormat = ".images";

        private Reader mReader;
        private List<ResourcesModel> mGalleries = new List<ResourcesModel>();

        public EmbededImageListControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes the book's galleries for a book just opened in reader.
        /// </summary>
        public void Init(string textbookId, Reader reader)
        {
            End();
            mReader = reader;
            try
            {
                var list = new ResourcesDataAccess().GetResourcesInfoByTbid(textbookId);
                mGalleries = list == null ? new List<ResourcesModel>()
                    : list.Where(r => string.Equals(r.FileFormat, GalleryFormat, StringComparison.OrdinalIgnoreCase)).Cast<ResourcesModel>().ToList();
            }
            catch (Exception ex)
            {
                mGalleries = new List<ResourcesModel>();
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Shows the galleries of the pages now shown (one page, or two side by side).
        /// </summary>
        public void Start(List<TextbookPageInfo> pageInfos)
        {
            End();
            if (mReader == null || pageInfos == null)
            {
                return;
            }
            var toDip = this.GetTransformFromDevice();
            foreach (var page in pageInfos)
            {
                foreach (var res in mGalleries)
                {
                    string[] pos = res.OriTreePos?.Split(',');
                    if (pos == null || pos.Length < 6 || !int.TryParse(pos[1], out int pageNum) || pageNum != page.PageNum
                        || !float.TryParse(pos[2], out float left) || !float.TryParse(pos[3], out float top)
                        || !float.TryParse(pos[4], out float right) || !float.TryParse(pos[5], out float bottom))
                    {
                        continue;
                    }
                    int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                    if (!mReader.ConvertPageCoordToClientCoord(page.PageIndex, left, top, ref x1, ref y1)
                        || !mReader.ConvertPageCoordToClientCoord(page.PageIndex, right, bottom, ref x2, ref y2))
                    {
                        continue;
                    }
                    var p1 = toDip.Transform(new Point(Math.Min(x1, x2), Math.Min(y1, y2)));
                    var p2 = toDip.Transform(new Point(Math.Max(x1, x2), Math.Max(y1, y2)));
                    var control = new EmbededImageControl
                    {
                        DataContext = new EmbededImageModel { AnnotContent = res },
                        Width = p2.X - p1.X,
                        Height = p2.Y - p1.Y
                    };
                    Canvas.SetLeft(control, p1.X);
                    Canvas.SetTop(control, p1.Y);
                    imageCanvas.Children.Add(control);
                }
            }
        }

        /// <summary>
        /// Removes the slideshows (the page is turning or the book closing).
        /// </summary>
        public void End()
        {
            imageCanvas.Children.Clear();
        }
    }
}
