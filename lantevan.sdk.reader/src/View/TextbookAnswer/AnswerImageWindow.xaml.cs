/*
 * Shows one answer image in a draggable window sized to the picture but kept within the primary
 * screen. The constructor trims the usable screen size, loads the image through Init, and stores
 * whether loading worked; if it failed, the Loaded handler closes the window. Setting
 * PictureSource also updates the bound ImageWidth and ImageHeight, clamped to the same limits.
 */
using SELMELIO.Logs;
using SELMELIO.Utilities;
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    /// <summary>
    /// AnswerImageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AnswerImageWindow : Window
    {
        #region 依赖属性
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(AnswerImageWindow), new PropertyMetadata(0.0));
        /// <summary>
        /// 图片宽
        /// </summary>
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(AnswerImageWindow), new PropertyMetadata(0.0));
        /// <summary>
        /// 图片高
        /// </summary>
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public static readonly DependencyProperty PictureSourceProperty =
            DependencyProperty.Register("PictureSource", typeof(BitmapImage), typeof(AnswerImageWindow), new PropertyMetadata(null));
        /// <summary>
        /// 显示图片
        /// </summary>
        public BitmapImage PictureSource
        {
            get { return (BitmapImage)GetValue(PictureSourceProperty); }
            set
            {
                SetValue(PictureSourceProperty, value);
                if (value != null)
                {
                    // Each dimension is capped separately, so the aspect ratio is not kept. For
                    // example, a 3000x800 image on a 1920x1080 screen gives 1900x800.
                    ImageWidth = value.PixelWidth > mScreenWidth ? mScreenWidth : value.PixelWidth;
                    ImageHeight = value.PixelHeight > mScreenHeight ? mScreenHeight : value.PixelHeight;
                }
            }
        }
        #endregion

        #region 成员变量
        private bool mInitFlg;
        /// <summary>
        /// These start as the full primary screen size, and the constructor trims them before any
        /// image is loaded.
        /// </summary>
        private double mScreenWidth = SystemParameters.PrimaryScreenWidth;
        private double mScreenHeight = SystemParameters.PrimaryScreenHeight;
        #endregion

        #region 构造函数
        public AnswerImageWindow(string imagePath)
        {
            InitializeComponent();
            //高度要减去标题栏的高度，标题栏高度为30；宽度分别距离两边各10px
            mScreenHeight -= 30;
            mScreenWidth -= 20;
            // Init runs after the trim so that both the window size and the image size use the
            // reduced limits. Its result is kept so the Loaded handler can close the window once
            // it is shown.
            mInitFlg = Init(imagePath);
            Loaded += AnswerImageWindow_Loaded;
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 窗体呈现
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AnswerImageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // When Init failed, the window closes as soon as it has loaded, leaving nothing on
            // screen.
            if (!mInitFlg) this.Close();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 初始化图片
        /// </summary>
        /// <param name="imagePath"></param>
        /// <returns></returns>
        private bool Init(string imagePath)
        {
            try
            {
                // A missing file, a null bitmap or any exception each logs an error and returns
                // false. Only a fully loaded image returns true.
                if (!File.Exists(imagePath))
                {
                    LogHelper.Instance.Error($"页面作答查看图片答案，答案路径:[{imagePath}]不存在。");
                    return false;
                }
                var image = ImageHelper.CreateBitmapImage(imagePath);
                if (image == null)
                {
                    LogHelper.Instance.Error($"页面作答查看图片答案，答案路径:[{imagePath}]转换BitmapImage失败。");
                    return false;
                }

                PictureSource = image;
                // The window width is clamped like ImageWidth, while the height adds 50 before
                // clamping. For example, a 600x400 image gives a 600x450 window, and an image 1040
                // tall on a 1080 screen gives 1050.
                this.Width = PictureSource.PixelWidth > mScreenWidth ? mScreenWidth : PictureSource.PixelWidth;
                //高度留出标题栏的空间
                this.Height = PictureSource.PixelHeight + 50 > mScreenHeight ? mScreenHeight : PictureSource.PixelHeight + 50;
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error($"页面作答打开图片答案失败，失败原因:[{e}]。");
                return false;
            }
        }

        #endregion

        #region 界面事件
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The button check matters because DragMove throws unless the left mouse button is
            // pressed.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from Close is logged rather than passed to the caller.
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error(exception.ToString());
            }
        }
        #endregion
    }
}
