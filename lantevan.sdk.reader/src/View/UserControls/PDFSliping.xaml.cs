/*
 * Declares a WPF user control for page flipping whose members, as written, hold no behavior beyond
 * fixed results: properties return constants and discard assignments, the load, completion and
 * flip methods do nothing, and both turn methods report success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using SELMELIO.Player;
using SELMELIO.Reader.View.UserControls;
using System.Windows.Media;

namespace lantevan.sdk.reader.View.UserControls
{
    public partial class PDFSliping : UserControl
    {

        private static float factor = 1.0f;

        /// <summary>
        /// Registers PageLength with a default of 50.0, but the PageLength wrapper neither reads
        /// nor writes it, so GetValue yields 50.0 while the wrapper yields 0.
        /// </summary>
        public static readonly DependencyProperty PageLengthProperty = DependencyProperty.Register("PageLength", typeof(double), typeof(PDFSliping), new PropertyMetadata(50.0));

        public double PageLength
        {
            get
            {
                // Returns 0 whatever was assigned, since the setter keeps nothing.
                return 0;
            }
            set { }
        }

        private Storyboard Storyboard;

        private bool isGoToNext = false;

        private int yd;

        public SELMELIO.Reader.View.UserControls.Reader PageReader { get; set; }

        public int CurrentIndex
        {
            get
            {
                // Returns 0 for any assigned index.
                return 0;
            }
            set { }
        }
        
        public bool IsSingleModel
        {
            get
            {
                // Always reports single-page mode; assignments are ignored.
                return true;
            }
            set { }
        }

        // 构造函数  
        public PDFSliping()
        {
            // Builds the XAML-defined content, which must happen before any named element is
            // touched.
            InitializeComponent();
        }

        private bool ye = false;

        private void PDFSliping_Loaded(object sender, RoutedEventArgs e)
        {
        }

        void Storyboard_Completed(object sender, EventArgs e)
        {
         
        }

        private ImageSource setImageSource(string path)
        {
            // Returns null for any path.
            return null;
        }

        /// <summary>
        /// 翻转事件 
        /// </summary>
        /// <param name="isGoToNext">下一页</param>
        /// <param name="isAutoFlipPage">自动翻屏</param>
        public void ShowFlipPage(string tbid, bool isGoToNext = true,bool isAutoFlipPage = false)
        {
        }

        /// <summary>
        /// 向左翻页
        /// </summary>
        private bool TurnLeft(string tbid)
        {
            // Reports success for any tbid without changing state.
            return true;
        }

        /// <summary>
        /// 向右翻页
        /// </summary>
        private bool TurnRight(string tbid)
        {
            // Reports success for any tbid, as TurnLeft does.
            return true;
        }

        private void PageTurned()
        {
        }

    }
}
