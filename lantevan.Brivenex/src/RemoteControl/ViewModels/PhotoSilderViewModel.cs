using System.Windows.Media;

namespace lantevan.Brivenex.RemoteControl.ViewModels
{
    /// <summary>
    /// 照片展示项: one picture the phone sent, by its place (Index) in the phone's list.
    /// </summary>
    public class PhotoSilderViewModel
    {
        /// <summary>
        /// 批注颜色
        /// </summary>
        public static readonly Color STROKE_COLOR = Colors.Red;

        public PhotoSilderViewModel(int index)
        {
            Index = index;
        }

        public int Index { get; }

        public PhotoSilderModel PhotoSilder { get; private set; } = new PhotoSilderModel();

        /// <summary>
        /// Called when a view takes this item; a replaced picture starts without pan, zoom or ink.
        /// </summary>
        public void Initialize()
        {
            PhotoSilder.IsSetCanvasOrgin = false;
        }

        /// <summary>
        /// Shows another picture in this place: the pan, zoom, rotation and ink of the old one go.
        /// </summary>
        public void Replace(string fileName)
        {
            PhotoSilder = new PhotoSilderModel { FileDisplayPath = fileName };
        }
    }
}
