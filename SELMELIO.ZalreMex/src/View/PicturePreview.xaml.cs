/*
 * Builds an image viewer window that, when loaded, reads every existing file in lstPicPath through
 * a decrypting stream into an in-memory bitmap list and shows one bitmap at a time through the
 * view model's PictureSource. Zoom and rotation each compose a new matrix onto
 * mImage.RenderTransform. Previous/next switch the bitmap, reset that transform and recompute the
 * rotation center. The window can be dragged and is pushed back inside the virtual screen when
 * moved. Full-screen toggling and the StateChanged handler detach themselves while changing
 * WindowState.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SELMELIO.Controls;
using SELMELIO.HttpProxy.Files;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Utilities;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.View {
    /// <summary>
    /// PicturePreview.xaml 的交互逻辑
    /// </summary>
    public partial class PicturePreview : Window {
        private PicturePreviewViewModel mPictureVM;
        /// <summary>
        /// 图片中心点，以当前屏幕的左上角为坐标0点（非窗口）
        /// </summary>
        private Point mPicCenterPoint;
        
        /// <summary>
        /// Index into mlstBitmap, not lstPicPath, because unreadable files are left out of the
        /// bitmap list.
        /// </summary>
        private int mPicIndex;
        private Boolean mEncryptorFlg;
        private List<BitmapImage> mlstBitmap;

        /// <summary>
        /// 容器内全部图片的全路径
        /// </summary>
        public List<string> lstPicPath { get; set; }
        public Boolean EncryptorFlg { get; set; }

        public PicturePreview() {
            mEncryptorFlg = true;
            InitializeComponent();
            mlstBitmap = new List<BitmapImage>();
        }

        /// <summary>
        /// lstPicPath must be set before the window loads, since bitmaps are read only here. The
        /// view model is created first because InitCenterPoint reads its image size. With zero or
        /// one bitmap both navigation buttons are hidden.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            mPictureVM = new PicturePreviewViewModel();
            this.DataContext = mPictureVM;
            AddBitmap();
            if (mlstBitmap.Count > 0) {
                mPictureVM.PictureSource = mlstBitmap[0];
                mPicIndex = 0;
            }
            if (mlstBitmap.Count <= 1) {
                btnNext.Visibility = Visibility.Hidden;
                btnPrev.Visibility = Visibility.Hidden;
            }
            InitCenterPoint();
        }

        #region Events

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// Clamps the window after each move. For example, with a virtual screen of X=0 and
        /// Width=1920 and a window 800 wide whose right edge reaches 2000, Left becomes 1120. Later
        /// checks win, so the right and bottom clamps override the left and top ones when both
        /// apply.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e) {
            //屏幕范围
            System.Drawing.Rectangle s = System.Windows.Forms.SystemInformation.VirtualScreen;
            //Window范围
            Rect r = this.RestoreBounds;
            if (r.X <= s.X) {
                this.Left = s.X;
            }
            if (r.Y <= s.Y) {
                this.Top = s.Y;
            }
            if (r.Right >= s.Width) {
                this.Left = s.Width - r.Width;
            }
            if (r.Bottom >= s.Height) {
                this.Top = s.Height - r.Height;
            }
        }

        /// <summary>
        /// Each file is skipped if it is missing, if CreateBitmapImage returns null, or if opening
        /// or decoding throws. The finally block still disposes the stream when continue is hit, so
        /// the bitmap must not depend on the stream after it is created.
        /// </summary>
        private void AddBitmap() {
            if (null == lstPicPath || lstPicPath.Count == 0) return;
            var encryptorHelper = new EncryptorHelper();
            foreach (var strPath in lstPicPath) {
                if (File.Exists(strPath)) {
                    Stream stream = null;
                    try {
                        stream = new FileDecryptedStream(File.Open(strPath, FileMode.Open, FileAccess.Read,
                                                                  FileShare.Read)
                                                                  , null);
                        var temp = ImageHelper.CreateBitmapImage(stream);
                        if (null == temp) continue;
                        mlstBitmap.Add(temp);
                    } catch (Exception) {
                        continue;
                    } finally {
                        if (null != stream) {
                            stream.Dispose();
                            stream = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 图片放大、缩小
        /// </summary>
        /// <param name="big">放大，true:放大；false:缩小</param>
        private void ChangImgSize(Boolean big) {
            // ScaleAtPrepend applies the scale in the image's own coordinates before the existing
            // pan and rotation, around the center of its layout size. Each step multiplies by 1.1,
            // so one zoom in followed by one zoom out gives about the original size.
            var transform = this.mImage.RenderTransform.Value;
            var mouseOnControlCenterPoint =
                new Point(this.mImage.ActualWidth / 2, this.mImage.ActualHeight / 2);
            if (big) {
                transform.ScaleAtPrepend(1.1, 1.1, mouseOnControlCenterPoint.X, mouseOnControlCenterPoint.Y);
            } else {
                transform.ScaleAtPrepend((1 / 1.1), (1 / 1.1), mouseOnControlCenterPoint.X,
                                         mouseOnControlCenterPoint.Y);
            }
            this.mImage.RenderTransform = new MatrixTransform(transform);
        }

        private void btnEnlarge_Click(object sender, RoutedEventArgs e) {
            try {
                ChangImgSize(true);
            } catch (Exception ex) {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void btnLessen_Click(object sender, RoutedEventArgs e) {
            try {
                ChangImgSize(false);
            } catch (Exception ex) {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void btnRatio_Click(object sender, RoutedEventArgs e) {
            // The identity matrix removes every zoom and rotation at once. Navigation calls this
            // with a null event argument, which it never reads.
            this.mImage.RenderTransform = new MatrixTransform(new Matrix(1, 0, 0, 1, 0, 0));
        }

        private void ContentControl_MouseWheel(object sender, MouseWheelEventArgs e) {
            try {
                // Any positive wheel delta zooms in by one step, and zero or a negative delta
                // zooms out by one step, whatever the size of the delta.
                var big = (e.Delta > 0);
                ChangImgSize(big);
            } catch (Exception ex) {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void btnLeftRotation_Click(object sender, RoutedEventArgs e) {
            var centerX = (this.mImage.RenderTransformOrigin.X + this.Width) / 2;
            var centerY = (this.mImage.RenderTransformOrigin.X + this.Height) / 2;
            var transform = this.mImage.RenderTransform.Value;
            // Rotates by -90 degrees around mPicCenterPoint, which InitCenterPoint sets. Four
            // presses bring the image back to its starting angle.
            transform.RotateAtPrepend(-90, mPicCenterPoint.X, mPicCenterPoint.Y);
            this.mImage.RenderTransform = new MatrixTransform(transform);
        }

        private void btnRightRotation_Click(object sender, RoutedEventArgs e) {
            var transform = this.mImage.RenderTransform.Value;
            transform.RotateAtPrepend(90, mPicCenterPoint.X, mPicCenterPoint.Y);
            this.mImage.RenderTransform = new MatrixTransform(transform);
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e) {
            try {
                // The handler is detached so Window_StateChanged cannot force the state back while
                // this toggle changes it. It is reattached in finally even if setting the state
                // throws.
                this.StateChanged -= new System.EventHandler(this.Window_StateChanged);
                if (this.WindowState != System.Windows.WindowState.Maximized) {
                    this.WindowState = System.Windows.WindowState.Maximized;
                    fullscreenText.Text = Common.Language.PicturePreview_ExitFullScreen;
                } else {
                    this.WindowState = System.Windows.WindowState.Normal;
                    fullscreenText.Text = Common.Language.PicturePreview_FullScreen;
                }
            } finally {
                this.StateChanged += new System.EventHandler(this.Window_StateChanged);
            }
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e) {
            try {
                // The index is decremented only after the source, transform and center are
                // updated, so an exception on the way leaves it pointing at the picture that was
                // shown before.
                if (mPicIndex > 0 && mPicIndex - 1 < mlstBitmap.Count) {
                    mPictureVM.PictureSource = mlstBitmap[mPicIndex - 1];
                    btnRatio_Click(sender, null);
                    InitCenterPoint();
                    mPicIndex--;
                }
            } catch (Exception ex) {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e) {
            try {
                // At the last bitmap, for example index 2 of 3, the test 3 < 3 fails and nothing
                // changes.
                if (mPicIndex + 1 < mlstBitmap.Count) {
                    mPictureVM.PictureSource = mlstBitmap[mPicIndex + 1];
                    btnRatio_Click(sender, null);
                    InitCenterPoint();
                    mPicIndex++;
                }
            } catch (Exception ex) {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        #endregion

        /// <summary>
        /// Adds half the view model's image size to the window offset. For example, an offset of
        /// (0,0) with an 800×600 image gives (400,300). This must run after each picture change
        /// because the size differs per image.
        /// </summary>
        private void InitCenterPoint() {
            var point = this.GetWindowOffset(this);
            mPicCenterPoint.X = point.X + this.mPictureVM.ImageWidth / 2;
            mPicCenterPoint.Y = point.Y + this.mPictureVM.ImageHeight / 2;
        }

        private Point GetWindowOffset(Visual reference) {
            // Maps the top-left corner of the reference into this window's coordinate space.
            return reference.TransformToAncestor(this).Transform(new Point(0, 0));
        }

        //写这样的事件确保不出现死循环
        private void Window_StateChanged(object sender, EventArgs e) {
            try {
                this.StateChanged -= new System.EventHandler(this.Window_StateChanged);
                // Forces the window state from the view model: Maximized when
                // FullScreenNormalImage equals the localized full-screen string, otherwise Normal.
                if (this.mPictureVM.FullScreenNormalImage == Common.Language.PicturePreview_FullScreenNormalImage) {
                    this.WindowState = System.Windows.WindowState.Maximized;
                } else {
                    this.WindowState = System.Windows.WindowState.Normal;
                }
            } finally {
                this.StateChanged += new System.EventHandler(this.Window_StateChanged);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Escape closes the window and marks the key handled so it does not reach other
            // handlers.
            if (e.Key == Key.Escape) {
                this.Close();
                e.Handled = true;
            }
        }
    }
}
