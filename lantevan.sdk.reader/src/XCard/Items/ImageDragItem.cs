using System.Windows.Controls;
using System.Windows.Media;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.XCard.Helpers;

namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// A picture on a card; its content is the picture's cloud path.
    /// </summary>
    public class ImageDragItem : CanvasDragItem
    {
        private readonly Image _image = new Image { Stretch = Stretch.Fill };
        private string _path;

        public ImageDragItem()
            : base(ElementType.Image)
        {
            Element = _image;
        }

        /// <summary>
        /// Keeps the picture file in the book's lesson folder and on the cloud, and shows it at
        /// its own proportions (at most half the card wide).
        /// </summary>
        public void Insert(string file, string bookId)
        {
            LoadContent(CardResourceHelper.SaveImage(file, bookId));
            var source = _image.Source as System.Windows.Media.Imaging.BitmapSource;
            if (source != null && source.PixelWidth > 0)
            {
                Width = System.Math.Min(source.PixelWidth, 480);
                Height = Width * source.PixelHeight / source.PixelWidth;
            }
        }

        protected override string SaveContent()
        {
            return _path;
        }

        protected override void LoadContent(string content)
        {
            _path = content;
            _image.Source = CardResourceHelper.LoadImage(content);
        }
    }
}
