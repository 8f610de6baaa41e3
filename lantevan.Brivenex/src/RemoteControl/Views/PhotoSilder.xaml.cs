/*
 * Code-behind for one slide that shows an image with an InkCanvas over it, letting the user pan,
 * wheel-zoom, rotate and draw. The image and the canvas each have their own scale and translate
 * transforms, taken from the view model. Every pan or zoom writes both, with the canvas
 * translation equal to the image translation times FactorViewbox so ink stays over the same part
 * of the picture. DataContextChanged re-reads the transforms and enters picture mode, and PenMode
 * switches to ink editing. Rotation turns the image, then after the next layout pass rescales and
 * rotates existing strokes about the canvas centre and records the canvas render origin.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.RemoteControl.ViewModels;
using lantevan.Brivenex.Helpers;
#endregion

namespace lantevan.Brivenex.RemoteControl.Views
{
    /// <summary>
    /// Interaction logic for PhotoSilder.xaml
    /// </summary>
    public partial class PhotoSilder
    {
        /// <summary>
        /// 外框寬度 / InkCanvas 寬度
        /// </summary>
        public double FactorViewbox
        {
            get
            {
                // Used as the multiplier from image-space to canvas-space translation in PanImage
                // and BeginZoomAnimation, and inverted in ZoomTo.
                return MainImageVb.GetScaleFactor();
                
            }
        }


        /// <summary>
        /// Read once in the constructor; ZoomTo uses its screen size and DPI scaling to convert
        /// coordinates sent from another device.
        /// </summary>
        private MonitorSize _monitorSize;
        /// <summary>
        /// These fields reference the view model's own transform objects, set by InitializeZoom, so
        /// changing them here changes the view model's state directly. They are null until a
        /// PhotoSilderViewModel DataContext arrives.
        /// </summary>
        private ScaleTransform _scaleTransform;
        private TranslateTransform _translateTransform;
        private RotateTransform _imageLayoutRotateTransfrom;

        private ScaleTransform _canvasScaleTransform;
        private TranslateTransform _canvasTranslateTransform;

        /// <summary>
        /// 放大圖片初始化的座標點
        /// </summary>
        private Point _origin;
        /// <summary>
        /// 移動放大圖片的滑鼠節點
        /// </summary>
        private Point _start;

        /// <summary>
        /// Image size in canvas units captured just before a rotation; MainImage_LayoutUpdated
        /// divides the post-rotation size by it to get the stroke scale.
        /// </summary>
        private double _imageHeight;

        private double _imageWidth;

        /// <summary>
        /// Difference between the new and old image angle, applied to existing strokes once layout
        /// has caught up.
        /// </summary>
        private double _strokeRotateAngle;

        /// <summary>
        /// Sets a 6x6 pen in the view model's stroke colour as the default ink.
        /// </summary>
        public PhotoSilder()
        {
            InitializeComponent();

            this.DataContextChanged += PhotoSilder_DataContextChanged;
            this.Unloaded += PhotoSilder_Unloaded;

            var drawingAttributes = new DrawingAttributes();
            drawingAttributes.Height = drawingAttributes.Width = 6;
            drawingAttributes.Color = PhotoSilderViewModel.STROKE_COLOR;
            MainInk.DefaultDrawingAttributes = drawingAttributes;
            _monitorSize = MonitorSize.GetMonitorSize();

        }
        /// <summary>
        /// One-shot handler attached by DataContextChanged: it detaches itself first so it does not
        /// run on every later layout pass. It stores MainPanAndZoom's top-left corner as a fraction
        /// of MainInkBorder's size. For example, an offset of (50,20) in a 500x200 border gives
        /// (0.1,0.1). It is skipped when the view model already has an origin.
        /// </summary>
        private void MainImage_LayoutUpdated1(object sender, EventArgs e)
        {
            MainImage.LayoutUpdated -= MainImage_LayoutUpdated1;
            if (_viewModel.PhotoSilder.IsSetCanvasOrgin)
                return;
            var targetTopLeft = MainPanAndZoom.TransformToVisual(MainInkBorder).Transform(new Point(0, 0));
            double valueX = targetTopLeft.X / MainInkBorder.ActualWidth;
            double valueY = targetTopLeft.Y / MainInkBorder.ActualHeight;
            _viewModel.PhotoSilder.CanvasRenderOrigin = new Point(valueX,valueY);
            _viewModel.PhotoSilder.IsSetCanvasOrgin = true;
        }

        /// <summary>
        /// Detaches this control's own handlers and removes the bindings, including the DataContext
        /// binding, when the control leaves the tree.
        /// </summary>
        void PhotoSilder_Unloaded(object sender, RoutedEventArgs e)
        {
            this.DataContextChanged -= PhotoSilder_DataContextChanged;
            this.Unloaded -= PhotoSilder_Unloaded;
            Clear();
            BindingOperations.ClearBinding(MainImage, Image.SourceProperty);
            BindingOperations.ClearBinding(MainPanAndZoom, UIElement.RenderTransformProperty);
            BindingOperations.ClearBinding(MainImage, FrameworkElement.LayoutTransformProperty);
            BindingOperations.ClearBinding(MainInk, InkCanvas.StrokesProperty);
            BindingOperations.ClearBinding(this, FrameworkElement.DataContextProperty);
            
        }

        /// <summary>
        /// Clear runs first so repeated context changes do not stack handlers, and the method stops
        /// when the DataContext is not a PhotoSilderViewModel. Initialize must run before
        /// InitializeZoom, since the transforms are read from the view model.
        /// </summary>
        void PhotoSilder_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Clear();
            if (_viewModel == null)
                return;
            _viewModel?.Initialize();
            InitializeZoom();
            ViewPictureMode();
            MainImage.LayoutUpdated += MainImage_LayoutUpdated1;
        }

        /// <summary>
        /// Must run after the view model is set; every pan, zoom and rotate method dereferences
        /// these fields.
        /// </summary>
        public void InitializeZoom()
        {
            _scaleTransform = _viewModel.PhotoSilder.ScaleTransform;
            _translateTransform = _viewModel.PhotoSilder.TranslateTransform;

            _canvasScaleTransform = _viewModel.PhotoSilder.CanvasScaleTransform;
            _canvasTranslateTransform = _viewModel.PhotoSilder.CanvasTranslateTransform;
            _imageLayoutRotateTransfrom = _viewModel.PhotoSilder.RotateTransform; 
        }

        public void ViewPictureMode()
        {
            // Clear removes handlers first because += would otherwise add duplicates each time
            // this mode is re-entered. The ink layer is made non-hit-testable so mouse input
            // reaches the pan/zoom element.
            Clear();
            MainPanAndZoom.MouseLeftButtonDown += PreparePanImage;
            MainPanAndZoom.MouseLeftButtonUp += MainImage_MouseLeftButtonUp;
            MainPanAndZoom.MouseMove += PanImage;
            ParentContainer.PreviewMouseWheel += ParentContainer_PreviewMouseWheel;
            MainInk.EditingMode = InkCanvasEditingMode.None;
            MainInk.IsHitTestVisible = false;
            MainInkBorder.IsHitTestVisible = false;
        }

        public void PenMode()
        {
            // Clear detaches panning and wheel zoom, and also the pending rotation and origin
            // layout handlers, so dragging draws strokes instead of moving the picture.
            Clear();

            MainInk.EditingMode = InkCanvasEditingMode.Ink;
            MainInk.IsHitTestVisible = true;
            MainInkBorder.IsHitTestVisible = true;
        }
        private void Clear()
        {
            // Removing a handler that was never attached does nothing, so Clear can be called in
            // any state.
            MainPanAndZoom.MouseLeftButtonDown -= PreparePanImage;
            MainPanAndZoom.MouseLeftButtonUp -= MainImage_MouseLeftButtonUp;
            MainPanAndZoom.MouseMove -= PanImage;
            ParentContainer.PreviewMouseWheel -= ParentContainer_PreviewMouseWheel;
            MainImage.LayoutUpdated -= MainImage_LayoutUpdated1;
        }

        private void ParentContainer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // A positive wheel delta zooms in; zero or negative zooms out.
            Zoom(e.Delta > 0);
        }

        private void MainImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MainPanAndZoom.ReleaseMouseCapture();
        }

        /// <summary>
        /// The start point is taken relative to MainConstBorder rather than the moving element, so
        /// it is not affected by the translation being changed. Capturing the mouse keeps move and
        /// up events arriving when the pointer leaves the image.
        /// </summary>
        public void PreparePanImage(object sender, MouseButtonEventArgs e)
        {
            _start = e.GetPosition(MainConstBorder);
            _origin = new Point(_translateTransform.X, _translateTransform.Y);
            MainPanAndZoom.CaptureMouse();
        }

        public void PanImage(object sender, MouseEventArgs e)
        {
            if (!MainPanAndZoom.IsMouseCaptured)
                return;
            // No panning at exactly 1x, the unzoomed state.
            if (_scaleTransform.ScaleX == 1)
                return;

            // The new translation is the saved origin plus the mouse movement. For example, start
            // (100,100), mouse (130,90) and origin (-50,0) give v = (-30,10) and a translation of
            // (-20,-10). The canvas then gets (-20,-10) times FactorViewbox.
            var v = _start - e.GetPosition(MainConstBorder);

            double newXproperty = _origin.X - v.X;
            double newYproperty = _origin.Y - v.Y;


            _translateTransform.X = newXproperty;
            _translateTransform.Y = newYproperty;

            _canvasTranslateTransform.X = newXproperty * FactorViewbox;
            _canvasTranslateTransform.Y = newYproperty * FactorViewbox;

            e.Handled = true;
        }
        /// <summary>
        /// 重置
        /// </summary>
        public void ResetZoom(bool animate = true)
        {
            // The animated path ends with both translations at 0, because BeginZoomAnimation only
            // keeps an offset when the target is above 1.
            if (animate)
            {
                BeginZoomAnimation(1);
            }
            else
            {
                _scaleTransform.ScaleX = _scaleTransform.ScaleY = 1;
                _canvasScaleTransform.ScaleX = _canvasScaleTransform.ScaleY = 1;
                _translateTransform.X = _translateTransform.Y = 0;
                _canvasTranslateTransform.X = _canvasTranslateTransform.Y = 0;
            }
            ZoomValue = 1; // 原圖片倍率

        }
        /// <summary>
        /// 旋轉圖片 90 / -90
        /// </summary>
        /// <param name="d"></param>
        public void Rotate(double d)
        {
            var angle = _imageLayoutRotateTransfrom.Angle + d;
            RotateTo(angle);
        }

        /// <summary>
        /// 旋轉圖片角度
        /// </summary>
        /// <param name="angle"></param>
        public void RotateTo(double angle)
        {
            // Zoom and pan are reset without animation so the stroke scale computed after layout
            // reflects only the rotation.
            ResetZoom(false);

            angle = Clamp0360(angle);

            // Sizes are captured before the angle changes; MainImage_LayoutUpdated compares them
            // with the sizes after layout.
            _imageWidth = MainImage.ActualWidth * FactorViewbox;
            _imageHeight = MainImage.ActualHeight * FactorViewbox;

            MainImage.LayoutUpdated += MainImage_LayoutUpdated;

            // The stroke angle is taken before the transform is updated. For example, going from
            // 270 to 360 clamps to 0, giving -270, which turns strokes the same way as +90.
            _strokeRotateAngle = angle - _imageLayoutRotateTransfrom.Angle;
            _imageLayoutRotateTransfrom.Angle = angle;

           
        }

       /// <summary>
        /// 放大縮小畫面
        /// </summary>
       /// <param name="increment"></param>
       /// <param name="relativeToMainPanAndZoom"></param>
       public void Zoom(bool increment, Point? relativeToMainPanAndZoom = null)
        {
            // The step starts from the current ScaleX and grows with the zoom level. Zooming in
            // from 1.0 gives 1.2, then 1.6 (step 0.4), then 2.25 (step 0.65), then 4.2 (step
            // 1.95). Zooming out from 2.25 steps by 1.95 and is clamped to 1. Only the lower bound
            // of 1 is enforced.
            ZoomValue = _scaleTransform.ScaleX;

            double zoomUnit = 0.2;

            if (increment)
            {
                if (ZoomValue >= 1.2)
                    zoomUnit += 0.2;
                if (ZoomValue >= 1.4)
                    zoomUnit += 0.25;
                if (ZoomValue >= 1.8)
                    zoomUnit += 0.3;
                if (ZoomValue >= 2.0)
                    zoomUnit += 0.4;
                if (ZoomValue >= 2.2)
                    zoomUnit += 0.6;

                ZoomValue += zoomUnit;

            }
            else
            {
                if (ZoomValue >= 1.2)
                    zoomUnit += 0.3;
                if (ZoomValue >= 1.4)
                    zoomUnit += 0.4;
                if (ZoomValue >= 1.8)
                    zoomUnit += 0.5;
                if (ZoomValue >= 2.0)
                    zoomUnit += 0.55;


                zoomUnit = -zoomUnit;

                ZoomValue += zoomUnit;

            }
            

            if (ZoomValue < 1)
                ZoomValue = 1;


            Zoom(ZoomValue, relativeToMainPanAndZoom);

        }
        /// <summary>
        /// 搞亂放大
        /// </summary>
        /// <param name="scale">放大倍率</param>
        /// <param name="newTranslateValueX"></param>
        /// <param name="newTranslateValueY"></param>
        /// <param name="mobileWidth"></param>
        /// <param name="mobileHeight"></param>

        public void ZoomTo(double scale, double newTranslateValueX, double newTranslateValueY,int mobileWidth,int mobileHeight)
        {
                
            // Sets the zoom directly from values sent by another device, without animation; scales
            // below 1 are ignored.
            if(scale<1)
                return;


            // A zero size falls back to this screen's size, making the device factor 1 on that
            // axis.
            mobileHeight = mobileHeight == 0 ? _monitorSize.ScreenHeight.ToInt(0) : mobileHeight;
            mobileWidth = mobileWidth == 0 ? _monitorSize.ScreenWidth.ToInt(0) : mobileWidth;


            // These factors map the remote screen onto this one. For example, a 1920-wide screen
            // and a 960-wide device give 2, so a remote X of 100 with DpiScaling 1.25 becomes 250
            // on the canvas and 250 / FactorViewbox on the image.
            double factorDeviceHeight = _monitorSize.ScreenHeight / mobileHeight;
            double factorDeviceWidth = _monitorSize.ScreenWidth / mobileWidth;

            double factorInkViewbox = 1 / FactorViewbox;

            var newX = newTranslateValueX * _monitorSize.DpiScaling * factorDeviceWidth;
            var newY = newTranslateValueY * _monitorSize.DpiScaling * factorDeviceHeight;


            var newCX = newX * factorInkViewbox;
            var newCY = newY * factorInkViewbox;

            _scaleTransform.ScaleX = _scaleTransform.ScaleY = scale;
            _canvasScaleTransform.ScaleX = _canvasScaleTransform.ScaleY = scale;
            _translateTransform.X = newCX;
            _translateTransform.Y = newCY;
            _canvasTranslateTransform.X = newX;
            _canvasTranslateTransform.Y = newY;
  
        }

        void Zoom(double value, Point? relativeToMainPanAndZoom = null)
        {
            // Not the value kept after zooming: the animation's Completed handlers reset it to 1,
            // and Zoom(bool) re-reads the real scale from ScaleX.
            ZoomValue = value;  // 目前放大倍數
            BeginZoomAnimation(ZoomValue, relativeToMainPanAndZoom);
        
        }

        void BeginZoomAnimation(double zoomValue, Point? relativeToMainPanAndZoom = null)
        {
            // Without an explicit point, the zoom centres on the current mouse position over
            // MainPanAndZoom.
            var zoomPoint = relativeToMainPanAndZoom ?? Mouse.GetPosition(MainPanAndZoom);
            var actualPoint = zoomPoint;

            // The translations are chosen so the point under the cursor stays fixed. Its on-screen
            // position p*s + t is kept, so t' = p*s + t - p*s'. For example, p = (100,50), s = 1,
            // t = 0 and s' = 2 give t' = (-100,-50).
            var newTranslateValueX = actualPoint.X * _scaleTransform.ScaleX + _translateTransform.X;
            var newTranslateValueY = actualPoint.Y * _scaleTransform.ScaleY + _translateTransform.Y;

            var resultedX = newTranslateValueX - actualPoint.X * zoomValue;
            var resultedY = newTranslateValueY - actualPoint.Y * zoomValue;

          
            // At a target of 1 or less the picture is recentred instead of anchored.
            var newTranslateValueX1 = zoomValue > 1 ? resultedX : 0;  // 計算圖片位置
            var newTranslateValueY1 = zoomValue > 1 ? resultedY : 0;

            var canvasNewTranslateValueX1 = newTranslateValueX1 * FactorViewbox;
            var canvasNewTranslateValueY1 = newTranslateValueY1 * FactorViewbox;

           
            var duration = new Duration(TimeSpan.FromSeconds(0.30));
            // A 0.3 s animation with HoldEnd keeps overriding the property after it ends. Each
            // Completed handler therefore writes the final value as the base value and removes the
            // animation with null, so later direct writes from PanImage, ZoomTo or
            // ResetZoom(false) take effect.
            var zoomValueAnimation1 = new DoubleAnimation(zoomValue, duration) { FillBehavior = FillBehavior.HoldEnd };

            //縮放
           

            zoomValueAnimation1.Completed += (a, d) => 
            {
                _scaleTransform.ScaleX = _scaleTransform.ScaleY = zoomValue;
                _scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                _scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);
                ZoomValue = 1;
            };

            

            var zoomCanvasValueAnimation1 = new DoubleAnimation(zoomValue, duration) { FillBehavior = FillBehavior.HoldEnd };

           

          
            zoomCanvasValueAnimation1.Completed += (a, d) =>
            {
                _canvasScaleTransform.ScaleX = _canvasScaleTransform.ScaleY = zoomValue;
                _canvasScaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                _canvasScaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);
                ZoomValue = 1;
            };

           
            // The translations animate from their current values so the picture moves smoothly
            // from where it is.
            var transXlAnimation1 = new DoubleAnimation(_translateTransform.X, newTranslateValueX1, duration) { FillBehavior = FillBehavior.HoldEnd };
            transXlAnimation1.Completed += (a, d) =>
            {
                _translateTransform.X = newTranslateValueX1;
                _translateTransform.BeginAnimation(TranslateTransform.XProperty, null);
            };
          
            var transCXlAnimation1 = new DoubleAnimation(_canvasTranslateTransform.X, canvasNewTranslateValueX1, duration) { FillBehavior = FillBehavior.HoldEnd };
            transCXlAnimation1.Completed += (a, d) =>
            {
                _canvasTranslateTransform.X = canvasNewTranslateValueX1;
                _canvasTranslateTransform.BeginAnimation(TranslateTransform.XProperty, null);
            };
            

            var transYlAnimation1 = new DoubleAnimation(_translateTransform.Y, newTranslateValueY1, duration) { FillBehavior = FillBehavior.HoldEnd };
            transYlAnimation1.Completed += (a, d) => { _translateTransform.Y = newTranslateValueY1; _translateTransform.BeginAnimation(TranslateTransform.YProperty, null); };
           
            var transCYlAnimation1 = new DoubleAnimation(_canvasTranslateTransform.Y, canvasNewTranslateValueY1, duration) { FillBehavior = FillBehavior.HoldEnd };
            transCYlAnimation1.Completed += (a, d) => 
            { 
                _canvasTranslateTransform.Y = canvasNewTranslateValueY1;
                _canvasTranslateTransform.BeginAnimation(TranslateTransform.YProperty, null);
            };


            
            // - Translate

            _translateTransform.BeginAnimation(TranslateTransform.XProperty, transXlAnimation1);
            _translateTransform.BeginAnimation(TranslateTransform.YProperty, transYlAnimation1);
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, zoomValueAnimation1);
            // One animation instance drives both axes of a transform, so X and Y scale stay equal
            // throughout.
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, zoomValueAnimation1);

            _canvasTranslateTransform.BeginAnimation(TranslateTransform.XProperty, transCXlAnimation1);
            _canvasTranslateTransform.BeginAnimation(TranslateTransform.YProperty, transCYlAnimation1);
            _canvasScaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, zoomCanvasValueAnimation1);
            _canvasScaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, zoomCanvasValueAnimation1);

        }

        /// <summary>
        /// Mostly a working value: it is overwritten from ScaleX at the start of each wheel step.
        /// </summary>
        private double ZoomValue { get; set; }

        /// <summary>
        /// Runs once after the layout pass that follows a rotation, detaching itself first. Strokes
        /// are scaled by the ratio of new to old image size and then turned by _strokeRotateAngle,
        /// both about the canvas centre. For example, an image measuring 400x300 before and 300x225
        /// after scales the strokes by 0.75.
        /// </summary>
        void MainImage_LayoutUpdated(object sender, EventArgs e)
        {
            MainImage.LayoutUpdated -= MainImage_LayoutUpdated;

            var center = new Point(MainInk.ActualWidth / 2, MainInk.ActualHeight / 2);

            var strokes = MainInk.Strokes;

            var newWidth = MainImage.ActualWidth * FactorViewbox;
            var newHeight = MainImage.ActualHeight * FactorViewbox;

            var scaleX = newWidth / _imageWidth;
            var scaleY = newHeight / _imageHeight;


            var matrix = new Matrix();
            matrix.ScaleAt(scaleX, scaleY, center.X, center.Y);
            // Rotates strokes about the canvas centre by the same angle the image turned.
            matrix.RotateAt(_strokeRotateAngle, center.X, center.Y);

            // The false argument leaves the stylus tip shape untransformed.
            strokes.Transform(matrix, false);

           // Unlike the one-shot handler, this always recomputes the canvas render origin, because
           // rotation moves the image within the border.
           var targetTopLeft = MainPanAndZoom.TransformToVisual(MainInkBorder).Transform(new Point(0, 0));
          double valueX = targetTopLeft.X / MainInkBorder.ActualWidth;
          double valueY = targetTopLeft.Y / MainInkBorder.ActualHeight;
          _viewModel.PhotoSilder.CanvasRenderOrigin = new Point(valueX,valueY);
          _viewModel.PhotoSilder.IsSetCanvasOrgin = true;
        }

        /// <summary>
        /// Maps any angle into [0, 360) by subtracting the ceiling multiple of 360 and adding 360
        /// when the result is negative. For example, 90 gives 90 - 360 = -270, then 90; 450 gives
        /// 450 - 720 = -270, then 90; -90 gives 270; 360 gives 0.
        /// </summary>
        double Clamp0360(double eulerAngles)
        {
            double result = eulerAngles - (Math.Ceiling(eulerAngles / 360) * 360d);

            if (result < 0)
                result += 360;

            return result;
        }

        /// <summary>
        /// Null whenever DataContext is not a PhotoSilderViewModel, which DataContextChanged checks
        /// before using it.
        /// </summary>
        private PhotoSilderViewModel _viewModel
        {
            get { return DataContext as PhotoSilderViewModel; }
        }
    }
}
