/*
 * Shows the images of a folder as a two-page spread that turns like a book, using four Image
 * elements (odd and even, top and bottom) whose rotate, translate and clip transforms are declared
 * in XAML. InitPages gathers image paths into ImgList and calls LoadPages, which decodes the
 * images for the current spread into those elements. Their Loaded handlers record the page size
 * from the odd pages and set up rotations and clips; pageWidth and pageHeight are shared by all of
 * them. During a turn UpdatePageOddTurning maps angle to referenceX and moves the transforms, and
 * AnimFinishPageTurn settles angle and currentPage when the animation ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.IO;
using System.Collections.ObjectModel;

namespace SELMELIO.ZalreMex.View.PDFPageTurn
{
    /// <summary>
    /// BookTurn.xaml 的交互逻辑
    /// </summary>
    public partial class BookTurn : UserControl
    {
        /// <summary>
        /// Index in ImgList of the right-hand (odd top) page; 0 is the first spread, which has no
        /// left page, and turns move it in steps of two.
        /// </summary>
        public int currentPage;

        /// <summary>
        /// Starts at 600 and is overwritten with ActualWidth whenever an odd page raises Loaded.
        /// </summary>
        double pageWidth;
        /// <summary>
        /// Stays 0 until an odd page raises Loaded, so even-page sizing before that gives zero
        /// height.
        /// </summary>
        double pageHeight;

        /// <summary>
        /// Turn angle in degrees; 45 puts referenceX at pageWidth, where the turning offsets in
        /// UpdatePageOddTurning are zero.
        /// </summary>
        public double angle;
        double referenceX;
        private ObservableCollection<string> imgList;

        public ObservableCollection<string> ImgList
        {
            get { return imgList; }
            set { imgList = value; }
        }

        public BookTurn()
        {
            // angle starts at the resting 45 before any page is shown.
            InitializeComponent();
            angle = 45;
            pageWidth = 600;
            imgList = new ObservableCollection<string>();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        public void InitPages(String imgPath)
        {
            // Clearing first makes a new folder replace the previous list; a missing folder leaves
            // it empty and LoadPages then returns at once.
            ImgList.Clear();
            //加入目录下的所有文件
            if (System.IO.Directory.Exists(imgPath))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(imgPath);
                // Searches subfolders too; pages follow the order GetFiles returns.
                foreach (var file in directoryInfo.GetFiles("*", SearchOption.AllDirectories))
                {
                    if (IsImage(file))
                    {
                        ImgList.Add(file.FullName);
                    }
                }
            }
            LoadPages();
        }

        private bool IsImage(FileInfo file)
        {
            // Lower-casing makes ".PNG" match; only the three listed extensions count.
            var ext = file.Extension.ToLower();
            if (ext == ".jpg" || ext == ".png" || ext == ".gif")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置图片插入页面中
        /// </summary>
        public void LoadPages()
        {            
            if (ImgList.Count == 0)
                return;

            // The first spread has no left page, so the even top element is hidden rather than
            // given an image.
            if (currentPage == 0)
            {
                pageEvenTop.Opacity = 0;
                LoadOddTopPage(ImgList[currentPage]);

                // Both bottom pages read currentPage + 1 and currentPage + 2, so each is loaded
                // only when that index exists in ImgList.
                if (currentPage + 1 < ImgList.Count)
                    LoadEvenBottomPage(ImgList[currentPage + 1]);
                if (currentPage + 2 < ImgList.Count)
                    LoadOddBottomPage(ImgList[currentPage + 2]);
            }
            else
            {
                // The left page sits at currentPage - 1, so it is shown again once past the first
                // spread.
                pageEvenTop.Opacity = 1;
                LoadOddTopPage(ImgList[currentPage]);
                LoadEvenTopPage(ImgList[currentPage - 1]);

                LoadEvenBottomPage(ImgList[currentPage + 1]);
                LoadOddBottomPage(ImgList[currentPage + 2]);

                // Re-applies size and clip to the even top element directly instead of waiting on
                // its Loaded handler.
                InitPageEvenTop(pageEvenTop);
            }
        }

        public void LoadEvenBottomPage(string page)
        {
            // Reads the whole file into memory with FileShare.ReadWrite; File.Open sits outside
            // the try, so a failure to open propagates while read or decode errors are swallowed
            // and the old Source stays.
            using (BinaryReader reader = new BinaryReader(File.Open(page, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                try
                {
                    FileInfo file = new FileInfo(page);
                    var bytes = reader.ReadBytes((int)file.Length);
                    reader.Close();
                    BitmapImage bi = new BitmapImage();
                    // OnLoad makes EndInit decode the bytes at once, so the bitmap does not keep
                    // needing the MemoryStream.
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.BeginInit();
                    bi.StreamSource = new MemoryStream(bytes);
                    bi.EndInit();
                    this.pageEvenBottom.Source = bi;
                    this.pageEvenBottom.Loaded += new RoutedEventHandler(PageEvenBottom_Loaded);
                }
                catch
                {
                }
            }
        }

        public void LoadEvenTopPage(string page)
        {
            // Same load as LoadEvenBottomPage, but into pageEvenTop.
            using (BinaryReader reader = new BinaryReader(File.Open(page, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                try
                {
                    FileInfo file = new FileInfo(page);
                    var bytes = reader.ReadBytes((int)file.Length);
                    reader.Close();
                    BitmapImage bi = new BitmapImage();
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.BeginInit();
                    bi.StreamSource = new MemoryStream(bytes);
                    bi.EndInit();
                    this.pageEvenTop.Source = bi;
                    this.pageEvenTop.Loaded += new RoutedEventHandler(PageEvenTop_Loaded);
                }
                catch
                {
                }
            }            
        }

        public void LoadOddBottomPage(string page)
        {
            // Same load as LoadEvenBottomPage, but into pageOddBottom.
            using (BinaryReader reader = new BinaryReader(File.Open(page, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                try
                {
                    FileInfo file = new FileInfo(page);
                    var bytes = reader.ReadBytes((int)file.Length);
                    reader.Close();
                    BitmapImage bi = new BitmapImage();
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.BeginInit();
                    bi.StreamSource = new MemoryStream(bytes);
                    bi.EndInit();
                    this.pageOddBottom.Source = bi;
                    this.pageOddBottom.Loaded += new RoutedEventHandler(PageOddBottom_Loaded);
                }
                catch
                {
                }
            }
        }

        public void LoadOddTopPage(string page)
        {
            // Same load as LoadEvenBottomPage, but into pageOddTop.
            using (BinaryReader reader = new BinaryReader(File.Open(page, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                try
                {
                    FileInfo file = new FileInfo(page);
                    var bytes = reader.ReadBytes((int)file.Length);
                    reader.Close();
                    BitmapImage bi = new BitmapImage();
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    bi.BeginInit();
                    bi.StreamSource = new MemoryStream(bytes);
                    bi.EndInit();
                    this.pageOddTop.Source = bi;
                    this.pageOddTop.Loaded += new RoutedEventHandler(PageOddTop_Loaded);
                }
                catch
                {
                }
            }
        }

        #region 页面加载完成后执行

        /// <summary>
        /// 初始化偶数页下层变换
        /// </summary>
        void PageEvenBottom_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Width = pageWidth;
            (sender as FrameworkElement).Height = pageHeight;

            // Rotates about the bottom-left corner by twice angle; at the resting 45 that is 90
            // degrees.
            this.pageEvenBottomRotate.CenterX = 0;
            this.pageEvenBottomRotate.CenterY = pageHeight;
            this.pageEvenBottomRotate.Angle = angle * 2;

            this.pageEvenBottomTranslate.X = pageWidth * 2;

            this.clipEvenBottomRotate.CenterX = pageWidth;
            this.clipEvenBottomRotate.CenterY = pageHeight;
            // The clip angle is fixed at 45 here; UpdatePageOddTurning later sets it from angle.
            this.clipEvenBottomRotate.Angle = 45;

            // Equals referenceX at rest, the value UpdatePageOddTurning gives it.
            this.clipEvenBottomTranslate.X = pageWidth;

            UpdateClipArea("EvenBottom");
        }

        /// <summary>
        /// 初始化偶数页上层变换
        /// </summary>
        void PageEvenTop_Loaded(object sender, RoutedEventArgs e)
        {
            InitPageEvenTop(sender);
        }

        /// <summary>
        /// 初始化奇数页下层变换
        /// </summary>
        void PageOddBottom_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (sender as FrameworkElement);
            // The odd pages supply the size the even-page handlers and UpdateClipArea use.
            pageWidth = element.ActualWidth;
            pageHeight = element.ActualHeight;
            this.clipOddBottomRotate.CenterX = 0;
            this.clipOddBottomRotate.CenterY = pageHeight;
            this.clipOddBottomRotate.Angle = angle;

            this.clipOddBottomTranslate.X = pageWidth;

            UpdateClipArea("OddBottom");
        }


        /// <summary>
        /// 记录奇数页上层的大小
        /// </summary>
        void PageOddTop_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (sender as FrameworkElement);
            // Only records the size; the top odd page gets no transform.
            pageWidth = element.ActualWidth;
            pageHeight = element.ActualHeight;
        }

        #endregion

        #region 辅助子程序
        /// <summary>
        /// 初始化偶数页上层位置
        /// </summary>
        private void InitPageEvenTop(object sender)
        {
            (sender as FrameworkElement).Width = pageWidth;
            (sender as FrameworkElement).Height = pageHeight;
            // Top-level clip covers exactly one page, from the origin to (pageWidth, pageHeight).
            UpdateClipArea("EvenTop");
        }
        

        /// <summary>
        /// Runs on SizeChanged but rebuilds the clip from the stored pageWidth and pageHeight, not
        /// from the new size, and only for the odd bottom page.
        /// </summary>
        void OnUpdateClipArea(object sender, SizeChangedEventArgs e)
        {
            UpdateClipArea("OddBottom");
        }

        /// <summary>
        /// 根据页面的大小更新裁剪区域
        /// </summary>
        private void UpdateClipArea(string whichClip)
        {
            // Rect(Point, Point) spans the two corners; with width 600 and height 800 this gives
            // Rect(0, -800, 600, 1600), twice the page height. A name matching no branch changes
            // nothing.
            if (whichClip == "EvenBottom")
            {
                Point topleft = new Point(0, -pageHeight);
                Point downright = new Point(pageWidth, pageHeight);
                Rect clip = new Rect(topleft, downright);
                this.clipEvenBottom.Rect = clip;
            }
            else if (whichClip == "OddBottom")
            {
                Point topleft = new Point(0, -pageHeight);
                // Spans three page heights: from -800 to 1600 for an 800-high page.
                Point downright = new Point(pageWidth, pageHeight * 2);
                Rect clip = new Rect(topleft, downright);
                this.clipOddBottom.Rect = clip;
            }
            else if (whichClip == "EvenTop")
            {
                Point topleft = new Point(0, 0);
                Point downright = new Point(pageWidth, pageHeight);
                Rect clip = new Rect(topleft, downright);
                this.clipEvenTop.Rect = clip;
            }
        }
        #endregion

        /// <summary>
        /// 动画完成后向左翻页
        /// </summary>
        public void AnimFinishPageTurn()
        {
            // Below 15 degrees the page counts as turned; angle 0 lets GetNextPhotos advance.
            // Otherwise currentPage drops by two so GetNextPhotos lands back on the same spread:
            // with ten images and currentPage 0, angle 30 gives -2 then 0, while angle 10 gives 2.
            if (angle < 15)
            {
                angle = 0;
            }
            else
            {
                angle = 45;
                currentPage = currentPage - 2;
            }
            GetNextPhotos();
            UpdatePageOddTurning();
        }

        private void GetNextPhotos()
        {
            // Advances only while a spread remains after the current one.
            if (currentPage < imgList.Count - 2)
            {
                currentPage = currentPage + 2;
            }
            // Reloads only when currentPage + 2 is a valid index, which LoadPages reads. With ten
            // images, 6 becomes 8, 8 < 8 fails, and neither the pages nor angle are reset.
            if (currentPage < imgList.Count - 2)
            {
                LoadPages();
                angle = 45;
            }
        }

        /// <summary>
        /// 计算参考点X
        /// </summary>
        private void CalculatePositionX()
        {
            // Linear map of 0..45 degrees onto 0..pageWidth: width 600 and angle 15 give 33.3
            // percent and referenceX 200.
            double percentAngle = 100 * angle / 45;
            double x = pageWidth * percentAngle / 100;

            referenceX = x;
        }

        ///刷新右侧对称翻页
        public void UpdatePageOddTurning()
        {
            CalculatePositionX();

            this.clipOddBottomRotate.Angle = this.angle;
            // With width 600 and angle 15, centre and shift are both -400; at angle 45 both are 0.
            this.clipOddBottomRotate.CenterX = referenceX - pageWidth;
            this.clipOddBottomTranslateX.X = referenceX - pageWidth;

            // The even bottom page turns at twice the clip angle and shifts twice as far: 30
            // degrees and -800 for the same example.
            this.pageEvenBottomRotate.Angle = 2 * angle;
            this.pageEvenBottomRotate.CenterX = referenceX - pageWidth;
            this.pageEvenBottomTranslateX.X = 2 * referenceX - 2 * pageWidth;

            this.clipEvenBottomRotate.Angle = angle;
            // Equals pageWidth at rest, matching PageEvenBottom_Loaded.
            this.clipEvenBottomTranslate.X = referenceX;
        }
    }
}
