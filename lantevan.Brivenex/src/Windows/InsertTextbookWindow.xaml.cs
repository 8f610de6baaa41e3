/*
 * Shows textbook pages with a chapter popup and lets the user pan the page image by dragging.
 * BookId and ChapterId are copied into an InsertTextbookViewModel when the window loads, so they
 * must be set before it is shown. The chapter control shares its view model with it and moves
 * between pages through GotoPageCallBack. The three image mouse handlers form a capture-based drag
 * that scrolls viewImg.
 */
using SELMELIO.Controls;
using SELMELIO.Windows;
using lantevan.Brivenex.ViewModels;
using lantevan.sdk.reader.View;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.Brivenex.Windows
{
    /// <summary>
    /// Interaction logic for InsertTextbookWindow.xaml
    /// </summary>
    public partial class InsertTextbookWindow : Window
    {
        private Point _startImgMove;
        private Point _originImgMove;
        private InsertTextbookViewModel _insertTextbookVm;
        public string BookId { get; set; } = string.Empty;
        public string ChapterId { get; set; } = string.Empty;

        public InsertTextbookWindow()
        {
            InitializeComponent();
            ucChapter.BorderArrow.Visibility = Visibility.Hidden;
            Loaded += InsertTextbookWindow_Loaded;
        }

        /// <summary>
        /// 窗口加载后初始化数据
        /// </summary>
        private void InsertTextbookWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooked on the first run, so the view model is built only once.
            Loaded -= InsertTextbookWindow_Loaded;
            TitleTb.Text = this.Title;
            // The owner is read here, so it must be set before the window is shown.
            _insertTextbookVm = new InsertTextbookViewModel(this.Owner)
            {
                BookId = BookId,
                ChapterId = ChapterId
            };
            ucChapter.InitData(_insertTextbookVm.BookId);
            // Taken after ucChapter.InitData, so the chapter control is set up before its view
            // model is handed over.
            _insertTextbookVm.TextBookVm = ucChapter.TextBookChapterVM;
            ucChapter.GotoPageCallBack = (int pageNUm) =>
            {
                // The popup closes before navigation.
                popChapter.IsOpen = false;
                _insertTextbookVm.GotoPageByPageNum(pageNUm);
            };
            _insertTextbookVm.InitData();
            // Assigned last, so bindings first read the view model after InitData has run.
            DataContext = _insertTextbookVm;
        }


        private void ImageMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = (Image)sender;
            item.ReleaseMouseCapture();
        }

        private void ImageMouseMove(object sender, MouseEventArgs e)
        {
            var item = (Image)sender;
            if (!item.IsMouseCaptured)
            {
                return;
            }
            // Measured against viewImg rather than the moving image, so scrolling doesn't shift
            // the reference point. Dragging 30 px right from offset 100 scrolls to 70, and the
            // content follows the pointer.
            var tt = e.GetPosition(viewImg) - _startImgMove;
            viewImg.ScrollToHorizontalOffset(_originImgMove.X - tt.X);
            viewImg.ScrollToVerticalOffset(_originImgMove.Y - tt.Y);
        }

        private void ImageMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = (Image)sender;
            item.CaptureMouse();
            // Records where the drag starts and the scroll offsets at that moment. Each move is
            // computed from these values, not from the previous move.
            _startImgMove = e.GetPosition(viewImg);
            _originImgMove = new Point(viewImg.HorizontalOffset, viewImg.VerticalOffset);
        }
        private void ImgBtnBookMenu_Click(object sender, RoutedEventArgs e)
        {
            popChapter.IsOpen = !popChapter.IsOpen;
        }

        /// <summary>
        /// 父窗体拖动
        /// </summary>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

    }
}
