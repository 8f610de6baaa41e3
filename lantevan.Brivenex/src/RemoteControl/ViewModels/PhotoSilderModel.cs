using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using Microsoft.Practices.Prism.ViewModel;

namespace lantevan.Brivenex.RemoteControl.ViewModels
{
    /// <summary>
    /// 一张展示的照片: the picture, its pan, zoom and rotation, and the ink drawn on it. The view
    /// (PhotoSilder) binds these transforms and changes them in place.
    /// </summary>
    public class PhotoSilderModel : NotificationObject
    {
        private string _fileDisplayPath;
        private Point _canvasRenderOrigin;

        public PhotoSilderModel()
        {
            ImageTransformGroup.Children.Add(ScaleTransform);
            ImageTransformGroup.Children.Add(TranslateTransform);
            CanvasTransformGroup.Children.Add(CanvasScaleTransform);
            CanvasTransformGroup.Children.Add(CanvasTranslateTransform);
        }

        public string FileDisplayPath
        {
            get { return _fileDisplayPath; }
            set
            {
                _fileDisplayPath = value;
                RaisePropertyChanged(() => FileDisplayPath);
            }
        }

        public ScaleTransform ScaleTransform { get; } = new ScaleTransform();

        public TranslateTransform TranslateTransform { get; } = new TranslateTransform();

        public TransformGroup ImageTransformGroup { get; } = new TransformGroup();

        public RotateTransform RotateTransform { get; } = new RotateTransform();

        public ScaleTransform CanvasScaleTransform { get; } = new ScaleTransform();

        public TranslateTransform CanvasTranslateTransform { get; } = new TranslateTransform();

        public TransformGroup CanvasTransformGroup { get; } = new TransformGroup();

        public StrokeCollection Strokes { get; } = new StrokeCollection();

        public Point CanvasRenderOrigin
        {
            get { return _canvasRenderOrigin; }
            set
            {
                _canvasRenderOrigin = value;
                RaisePropertyChanged(() => CanvasRenderOrigin);
            }
        }

        public bool IsSetCanvasOrgin { get; set; }
    }
}
