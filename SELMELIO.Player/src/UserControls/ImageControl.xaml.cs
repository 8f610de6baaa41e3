#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS1572
namespace SELMELIO.Player.Players.UserControls
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using SELMELIO.Logs;
    using SELMELIO.Utilities;
    using SELMELIO.Windows;

    /// <summary>
    /// ImageControl.xaml 的交互逻辑
    /// </summary>
    public partial class ImageControl : PlayerBaseControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 窗体的width
        /// </summary>
        private double mViewRectWidth;

        /// <summary>
        /// 窗体的lenth
        /// </summary>
        private double mViewRectHeight;

        /// <summary>
        /// 图片默认显示
        /// </summary>
        private System.Windows.Window mOwnerWin;

        /// <summary>
        /// 需要显示的图片
        /// </summary>
        private List<BitmapImage> mlstBitmap;

        /// <summary>
        /// 图片 index
        /// </summary>
        private int mPicIndex = 1;

        /// <summary>
        /// 图片位置
        /// </summary>
        private Point mPicCenterPoint;
        
        /// <summary>
        /// 记录图标是否隐藏
        /// </summary>
        private bool mShowToolFlg = false;

        /// <summary>
        /// 是否全屏
        /// </summary>
        private bool mIsFullScreen = false;

        /// <summary>
        /// 右侧图标展开
        /// </summary>
        private bool mIsRightExpanded = false;

        /// <summary>
        /// 左侧图标展开
        /// </summary>
        private bool mIsLeftExpanded = false;

        /// <summary>
        /// Bindings with ElementName=root read this registered value directly, not the CLR wrapper
        /// below, so ShowPrev must be changed through SetValue for btnPrev and btnPrev1 to react.
        /// The default of false keeps both previous buttons collapsed until it is set.
        /// </summary>
        public static readonly DependencyProperty ShowPrevProperty =
            DependencyProperty.Register(nameof(ShowPrev), typeof(bool), typeof(ImageControl), new PropertyMetadata(false));

        /// <summary>
        /// Same as ShowPrev: the default of false keeps btnNext and btnNext1 collapsed until this
        /// value is set.
        /// </summary>
        public static readonly DependencyProperty ShowNextProperty =
            DependencyProperty.Register(nameof(ShowNext), typeof(bool), typeof(ImageControl), new PropertyMetadata(false));

        /// <summary>
        /// This is bound to mImage.Width. With the default of 0d, the image is laid out with zero
        /// width and nothing is drawn.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register(nameof(ImageWidth), typeof(double), typeof(ImageControl), new PropertyMetadata(0d));

        /// <summary>
        /// This is bound to mImage.Height. With the default of 0d, the image gets zero height, just
        /// as with ImageWidth.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register(nameof(ImageHeight), typeof(double), typeof(ImageControl), new PropertyMetadata(0d));

        /// <summary>
        /// This is bound to mImage.Source. It has no change callback, so setting it only swaps the
        /// shown bitmap and runs no sizing or centring logic.
        /// </summary>
        public static readonly DependencyProperty PictureSourceProperty =
            DependencyProperty.Register(nameof(PictureSource), typeof(BitmapImage), typeof(ImageControl), new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// The default of true shows both close buttons, btnBarClose and btnBarClose1, through
        /// BoolToVisibility.
        /// </summary>
        public static readonly DependencyProperty ShowCloseProperty =
            DependencyProperty.Register(nameof(ShowClose), typeof(bool), typeof(ImageControl), new PropertyMetadata(true));

        /// <summary>
        /// The default of true shows btnMinimized, but only while the pop popup is open.
        /// </summary>
        public static readonly DependencyProperty ShowMinimizeProperty =
            DependencyProperty.Register(nameof(ShowMinimize), typeof(bool), typeof(ImageControl), new PropertyMetadata(true));

        /// <summary>
        /// 【上一个】按钮
        /// </summary>
        public bool ShowPrev
        {
            get { return (bool)GetValue(ShowPrevProperty); }
            set { SetValue(ShowPrevProperty, value); }
        }

        /// <summary>
        /// 【下一个】按钮
        /// </summary>
        public bool ShowNext
        {
            get { return (bool)GetValue(ShowNextProperty); }
            set { SetValue(ShowNextProperty, value); }
        }

        /// <summary>
        /// 显示图片的宽度
        /// </summary>
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        /// <summary>
        /// 显示图片的高度
        /// </summary>
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// 显示的图片
        /// </summary>
        public BitmapImage PictureSource
        {
            get { return (BitmapImage)GetValue(PictureSourceProperty); }
            set { SetValue(PictureSourceProperty, value); }
        }

        /// <summary>
        /// 左侧按钮展开
        /// </summary>
        public bool IsLeftExpanded
        {
            get { return mIsLeftExpanded; }
            set { mIsLeftExpanded = value; OnPropertyRaised(nameof(IsLeftExpanded)); }
        }

        /// <summary>
        /// 右侧按钮展开
        /// </summary>
        public bool IsRightExpanded
        {
            // The right-side StackPanel's Visibility binds to IsRightExpanded. No dependency
            // property is registered for it, so the binding relies on this CLR property and
            // PropertyChanged.
            get { return mIsRightExpanded; }
            set { mIsRightExpanded = value; OnPropertyRaised(nameof(IsRightExpanded)); }
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        public bool ShowClose
        {
            get { return (bool)GetValue(ShowCloseProperty); }
            set { SetValue(ShowCloseProperty, value); }
        }

        /// <summary>
        /// 最小化
        /// </summary>
        public bool ShowMinimize
        {
            get { return (bool)GetValue(ShowMinimizeProperty); }
            set { SetValue(ShowMinimizeProperty, value); }
        }

        /// <summary>
        /// Bindings on IsRightExpanded, which has no dependency property, update only when this
        /// event is raised.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the property change.
        /// </summary>
        /// <param name="propertyname">The propertyname.</param>
        private void OnPropertyRaised(string propertyname)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageControl"/> class.
        /// </summary>
        public ImageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Inits the tool bar.
        /// </summary>
        protected override void InitToolBar()
        {
            // The image viewer carries its own buttons; it has no player toolbar.
        }
        
        /// <summary>
        /// This handler is wired on the root element in XAML and runs each time the control leaves
        /// the visual tree, which can happen more than once.
        /// </summary>
        private void root_Unloaded(object sender, RoutedEventArgs e)
        {
            PictureSource = null;
            mlstBitmap?.Clear();
        }

        /// <summary>
        /// 【上一个】按钮
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            if (HasPrevious())
            {
                mPicIndex--;
                ShowPicture();
            }
        }

        /// <summary>
        /// This handler is shared by btnNext in the bottom bar and btnNext1 in the right strip, so
        /// both must stay in sync.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (HasNext())
            {
                mPicIndex++;
                ShowPicture();
            }
        }

        /// <summary>
        /// This handler is shared by btnMore and btnMore1. The pop popup uses StaysOpen="False", so
        /// any click outside it closes it.
        /// </summary>
        private void btnMore_Click(object sender, RoutedEventArgs e)
        {
            pop.PlacementTarget = sender as UIElement;
            pop.IsOpen = true;
        }

        /// <summary>
        /// This is attached to the ContentControl inside the ScrollViewer. Unless it sets Handled,
        /// the ScrollViewer will also scroll on the same wheel event.
        /// </summary>
        private void ContentControl_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            ChangImgSize(e.Delta > 0);
            e.Handled = true;
        }
        
        /// <summary>
        /// 【原始比例】按钮
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        public void btnRatio_Click(object sender, RoutedEventArgs e)
        {
            ChangeRatio();
        }

        /// <summary>
        /// 【放大】按钮
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnEnlarge_Click(object sender, RoutedEventArgs e)
        {
            ChangImgSize(true);
        }

        /// <summary>
        /// 【缩小】按钮
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnLessen_Click(object sender, RoutedEventArgs e)
        {
            ChangImgSize(false);
        }

        /// <summary>
        /// 【左转】按钮
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnLeftRotation_Click(object sender, RoutedEventArgs e)
        {
            Rotate(-90);
        }

        /// <summary>
        /// 【右转】按钮
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnRightRotation_Click(object sender, RoutedEventArgs e)
        {
            Rotate(90);
        }

        /// <summary>
        /// 【Close】按钮
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (CloseCallback != null)
            {
                CloseCallback();
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 【最小化】按钮
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void btnMinimized_Click(object sender, RoutedEventArgs e)
        {
            pop.IsOpen = false;
            mOwnerWin = mOwnerWin ?? System.Windows.Window.GetWindow(this);
            if (mOwnerWin != null)
            {
                mOwnerWin.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// 初始化图片显示中心点
        /// </summary>
        private void InitCenterPoint()
        {
            mPicCenterPoint = new Point(mViewRectWidth / 2, mViewRectHeight / 2);
        }

        /// <summary>
        /// 获取页面偏移位置( 调用 this 类型的 window 控件)
        /// </summary>
        /// <param name="reference">窗体 this </param>
        /// <returns>偏移量</returns>
        private Point GetWindowOffset(System.Windows.Media.Visual reference)
        {
            var window = System.Windows.Window.GetWindow(this);
            if (window == null || reference == null || !window.IsAncestorOf(reference))
            {
                return default(Point);
            }
            return reference.TransformToAncestor(window).Transform(new Point(0, 0));
        }

        /// <summary>
        /// 改变图片设定
        /// </summary>
        internal void ChangeRatio()
        {
            // The picture at its own size, or shrunk to fit the view when it is larger.
            var picture = PictureSource;
            if (picture == null)
            {
                return;
            }
            double scale = 1;
            if (mViewRectWidth > 0 && mViewRectHeight > 0)
            {
                scale = System.Math.Min(1, System.Math.Min(mViewRectWidth / picture.Width, mViewRectHeight / picture.Height));
            }
            ImageWidth = picture.Width * scale;
            ImageHeight = picture.Height * scale;
        }

        /// <summary>
        /// 改变图片大小
        /// </summary>
        /// <param name="big">if set to <c>true</c> [big].</param>
        private void ChangImgSize(bool big)
        {
            double factor = big ? 1.2 : 1 / 1.2;
            ImageWidth *= factor;
            ImageHeight *= factor;
        }

        /// <summary>
        /// 保存位置是否超出屏幕
        /// </summary>
        /// <returns>如果超出为true，其他返回false</returns>
        public bool CheckRenderIsOverScreen()
        {
            return ImageWidth > mViewRectWidth || ImageHeight > mViewRectHeight;
        }

        /// <summary>
        /// 添加图片到集合中
        /// </summary>
        /// <param name="lstPicPath">The LST pic path.</param>
        /// <returns>是否成功</returns>
        private bool AddBitmap(List<string> lstPicPath)
        {
            foreach (var path in lstPicPath ?? new List<string>())
            {
                if (!System.IO.File.Exists(path))
                {
                    LogHelper.Instance.Warn("图片不存在:" + path);
                    continue;
                }
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.UriSource = new System.Uri(System.IO.Path.GetFullPath(path));
                bitmap.EndInit();
                mlstBitmap.Add(bitmap);
            }
            return mlstBitmap.Count > 0;
        }

        /// <summary>
        /// Adds the online file.
        /// </summary>
        /// <param name="picUrls">The pic urls.</param>
        /// <returns>if add = true</returns>
        private bool AddOnlineFile(List<string> picUrls)
        {
            foreach (var url in picUrls ?? new List<string>())
            {
                System.Uri uri;
                if (System.Uri.TryCreate(url, System.UriKind.Absolute, out uri))
                {
                    mlstBitmap.Add(new BitmapImage(uri));
                }
            }
            return mlstBitmap.Count > 0;
        }

        /// <summary>
        /// 初始化Imager数据
        /// </summary>
        /// <param name="lstPicPath">The LST pic path.</param>
        /// <param name="isOnline">if [is online].</param>
        /// <param name="rectWidth">Width of the rect.</param>
        /// <param name="rectHeight">Height of the rect.</param>
        /// <param name="showCloseBtn">if [show close BTN].</param>
        /// <param name="showMinimizeBtn">if [show minimize BTN].</param>
        /// <returns>初始化是否成功</returns>
        public bool InitData(List<string> lstPicPath, bool isOnline, double rectWidth, double rectHeight, bool showCloseBtn = true,
            bool showMinimizeBtn = true)
        {
            mViewRectWidth = rectWidth;
            mViewRectHeight = rectHeight;
            ShowClose = showCloseBtn;
            ShowMinimize = showMinimizeBtn;
            mlstBitmap = new List<BitmapImage>();
            bool added = isOnline ? AddOnlineFile(lstPicPath) : AddBitmap(lstPicPath);
            if (!added)
            {
                return false;
            }
            mPicIndex = 1;
            InitCenterPoint();
            ShowPicture();
            return true;
        }

        /// <summary>
        /// 是否存在下一个
        /// </summary>
        /// <returns>是否存在下一个，存在返回true</returns>
        public bool HasNext()
        {
            return mlstBitmap != null && mPicIndex < mlstBitmap.Count;
        }

        /// <summary>
        /// 是否存在上一个
        /// </summary>
        /// <returns>是否存在上一个，存在返回true</returns>
        public bool HasPrevious()
        {
            return mlstBitmap != null && mPicIndex > 1;
        }

        /// <summary>
        /// Shows the picture at mPicIndex (1-based) at its fitted size, upright.
        /// </summary>
        private void ShowPicture()
        {
            PictureSource = mlstBitmap[mPicIndex - 1];
            mImage.RenderTransform = Transform.Identity;
            ChangeRatio();
            SetButtonState();
        }

        private void Rotate(double angle)
        {
            var rotate = mImage.RenderTransform as RotateTransform ?? new RotateTransform();
            rotate.Angle = (rotate.Angle + angle) % 360;
            mImage.RenderTransform = rotate;
        }

        /// <summary>
        /// 图片切换时，设置按钮的状态
        /// </summary>
        private void SetButtonState()
        {
            ShowPrev = HasPrevious();
            ShowNext = HasNext();
        }

        /// <summary>
        /// gridLeft has a Transparent background rather than none, which makes its empty area
        /// hit-testable, so this handler fires for clicks anywhere in the strip.
        /// </summary>
        private void gridLeft_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsLeftExpanded = !IsLeftExpanded;
        }

        /// <summary>
        /// gridRight has a Transparent background, so clicks on its empty area reach this handler.
        /// Clicks on its buttons raise Click first.
        /// </summary>
        private void gridRight_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsRightExpanded = !IsRightExpanded;
        }
    }
}
