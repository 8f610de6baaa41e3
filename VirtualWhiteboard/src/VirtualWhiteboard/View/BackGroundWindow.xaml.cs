using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MyMessageHub;
using VirtualWhiteboard.Model;
using VirtualWhiteboard.ViewModels;

namespace VirtualWhiteboard.View
{
    /// <summary>
    /// The desktop overlay ("BackGroundboard"): ink, shapes and pinned screenshots over the
    /// desktop. Click-through while the view model is penetrable, drawing otherwise.
    /// </summary>
    public partial class BackGroundWindow : Window
    {
        /// <summary>
        /// The shared view model; the overlay uses its unprefixed and BG members.
        /// </summary>
        public ViewModel ViewModel = WBDataContext.viewModel;

        /// <summary>
        /// Set by the canvas StrokesChanged handler and cleared once the strokes are pushed onto
        /// BackGroundHistory.
        /// </summary>
        private bool IsStrokesChange = false;
        /// <summary>
        /// Set during Undo so its own Clear and Add are not taken as new strokes.
        /// </summary>
        private bool IsStrokesChangeForundo = false;
        /// <summary>
        /// Shape drawing is allowed only after a shape mode has been set through SetDrawModeForBG.
        /// </summary>
        private bool enable = false;
        /// <summary>
        /// True between the press and release of a shape drag.
        /// </summary>
        private bool drawerIsMove = false;
        private DrawMode mode = DrawMode.Pen;

        public BackGroundWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;
            ViewModel.Load();
            // Settings arrive by name through MessageHub. Each handler returns true even when it
            // ignores or fails on its arguments.
            MessageHub.Register("EraserSizeSetForBR", EraserSizeSetForBR);
            MessageHub.Register("SetDrawModeForBG", SetDrawModeForBG);
            MessageHub.Register("SetEraserShapeMouseForBG", SetEraserShapeMouseForBG);
            MessageHub.Register("SetPenMouseForBG", SetPenMouseForBG);
            MessageHub.Register("MouseLeftButtonUpHBForBG", MouseLeftButtonUpHBForBG);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            BoardCanvas.EraserShape = ViewModel.EraserShape;
            BoardCanvas.MouseLeftButtonUp += BoardCanvas_MouseLeftButtonUp;
            BoardCanvas.Strokes.StrokesChanged += Strokes_StrokesChanged;
            BoardCanvas.MouseLeftButtonDown += BoardCanvas_MouseLeftButtonDown;
            BoardCanvas.MouseMove += BoardCanvas_MouseMove;
            // An empty board at the bottom of the history, so the first stroke can be undone.
            ViewModel.BackGroundHistory.Push(ViewModel.StrokeValue.Clone());
            WBDataContext.helperMethod.HideAltTab(this);
        }

        private void BoardCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Any left-button drag closes the submenu, even when no shape is being drawn.
            if (e.LeftButton == MouseButtonState.Pressed)
                MessageHub.Execute("CloseSubMenuH");
            if (!drawerIsMove)
                return;
            ViewModel.DrawGeometry(ViewModel.DrawingAttributes, e, mode, BoardCanvas);
        }

        private void BoardCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pen strokes are drawn by the InkCanvas itself; only shape modes start a drag here.
            if (!enable || mode == DrawMode.Pen || mode == DrawMode.None || e.LeftButton != MouseButtonState.Pressed || ViewModel.BGMouseMode == DrawMode.None)
                return;
            drawerIsMove = true;
            ViewModel.drawerIntPos = e.GetPosition(BoardCanvas);
            ViewModel.drawerLastStroke = null;
        }

        private void Strokes_StrokesChanged(object sender, StrokeCollectionChangedEventArgs e)
        {
            if (!IsStrokesChangeForundo)
                IsStrokesChange = true;
        }

        private void BoardCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            drawerIsMove = false;
            if (BoardCanvas.EditingMode == InkCanvasEditingMode.Ink || BoardCanvas.EditingMode == InkCanvasEditingMode.EraseByPoint || mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle)
                PushHistory();
        }

        private void PushHistory()
        {
            if (IsStrokesChange)
            {
                ViewModel.BackGroundHistory.Push(ViewModel.StrokeValue.Clone());
                IsStrokesChange = false;
            }
        }

        /// <summary>
        /// Drops the top of the history, the present strokes, and shows the entry below it.
        /// </summary>
        public void Undo()
        {
            try
            {
                if (ViewModel.BackGroundHistory.Count == 0)
                    return;
                // Example: with history [empty, A, B], Undo pops B and shows A. Popping the last
                // entry pushes a fresh empty collection, so the history is never left empty.
                IsStrokesChangeForundo = true;
                ViewModel.BackGroundHistory.Pop();
                ViewModel.StrokeValue.Clear();
                if (ViewModel.BackGroundHistory.Count > 0)
                    ViewModel.StrokeValue.Add(ViewModel.BackGroundHistory.Peek());
                else
                    ViewModel.BackGroundHistory.Push(new StrokeCollection());
            }
            catch (Exception)
            {
            }
            // Cleared outside the try, so it is reset even when Undo fails.
            IsStrokesChangeForundo = false;
        }

        private bool EraserSizeSetForBR(params object[] i)
        {
            try
            {
                if (i.Length != 0)
                {
                    ViewModel.EditingMode = InkCanvasEditingMode.Ink;
                    // i[0] must be a boxed double; any other type fails the cast and the call does
                    // nothing.
                    ViewModel.EraserShape = new EllipseStylusShape((double)i[0], (double)i[0], 0);
                    BoardCanvas.EraserShape = ViewModel.EraserShape;
                    // Leaving EraseByPoint and coming back makes the canvas apply the new
                    // EraserShape.
                    ViewModel.EditingMode = InkCanvasEditingMode.EraseByPoint;
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        private bool SetDrawModeForBG(params object[] i)
        {
            try
            {
                if (i.Length != 0)
                {
                    switch (i[0].ToString())
                    {
                        case "Pen":
                            mode = DrawMode.Pen;
                            ViewModel.EditingMode = InkCanvasEditingMode.Ink;
                            ViewModel.BGMode = mode;
                            // Pen returns early, leaving `enable` as it was.
                            return true;
                        case "Line":
                            mode = DrawMode.Line;
                            break;
                        case "Circle":
                            mode = DrawMode.Circle;
                            break;
                        case "Rectangle":
                            mode = DrawMode.Rectangle;
                            break;
                        default:
                            mode = DrawMode.Pen;
                            break;
                    }
                    ViewModel.BGMode = mode;
                    enable = true;
                    // In shape modes the canvas stops inking so that only DrawGeometry draws.
                    ViewModel.EditingMode = InkCanvasEditingMode.None;
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        private bool SetEraserShapeMouseForBG(params object[] i)
        {
            try
            {
                if (i.Length != 0)
                {
                    // The size arrives as a double and is truncated, e.g. 30.7 gives a 30-pixel
                    // cursor.
                    SetCursor("EraserShape.png", (int)(double)i[0]);
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        private bool SetPenMouseForBG(params object[] i)
        {
            try
            {
                SetCursor("Pen@2x.png", 79);
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// The canvas cursor from a picture of the resources at size × size.
        /// </summary>
        private void SetCursor(string picture, int size)
        {
            ViewModel.BGForceCursor = true;
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri("pack://application:,,,/VirtualWhiteboard;component/Resources/" + picture, UriKind.RelativeOrAbsolute);
            // Setting both decode sizes makes the cursor picture exactly size × size.
            image.DecodePixelHeight = size;
            image.DecodePixelWidth = size;
            image.EndInit();
            BoardCanvas.Cursor = BitmapCursor.CreateBmpCursor(BitmapCursor.BitmapSource2Bitmap(image));
            // Changing the cursor also ends any shape drag in progress.
            drawerIsMove = false;
        }

        /// <summary>
        /// A shape released over the toolbar still ends its drag and is recorded.
        /// </summary>
        private bool MouseLeftButtonUpHBForBG(params object[] i)
        {
            if ((mode == DrawMode.Circle || mode == DrawMode.Line || mode == DrawMode.Rectangle) && ViewModel.BGMouseMode == DrawMode.Pen && drawerIsMove)
            {
                drawerIsMove = false;
                PushHistory();
            }
            return true;
        }

        /// <summary>
        /// The menu of a pinned screenshot follows its selection.
        /// </summary>
        private void ImageCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            VBToolMenu.Visibility = SelectedImage() != null ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The pinned screenshot that is picked (its Tag is true).
        /// </summary>
        private ContentControl SelectedImage()
        {
            // Only the first picked screenshot is returned.
            return ImageCanvas.Children.OfType<ContentControl>().FirstOrDefault(p => p.Tag is bool && (bool)p.Tag);
        }

        /// <summary>
        /// Delete takes the picked screenshot off the desktop, Copy puts it on the clipboard and
        /// Save writes it to a file the user names.
        /// </summary>
        private void ToolMenu_BtnClickEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                var control = SelectedImage();
                var image = (control?.Content as Image)?.Source as BitmapSource;
                if (control == null || image == null)
                    return;
                // The clicked button's string form must be exactly "Delete", "Copy" or "Save";
                // anything else does nothing.
                switch (e.OriginalSource.ToString())
                {
                    case "Delete":
                        ImageCanvas.Children.Remove(control);
                        VBToolMenu.Visibility = Visibility.Collapsed;
                        break;
                    case "Copy":
                        Clipboard.SetImage(image);
                        break;
                    case "Save":
                        var dialog = new System.Windows.Forms.SaveFileDialog
                        {
                            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                            Filter = "png文件(*.png)|*.png",
                            FileName = "聚焦截图" + DateTime.Now.ToString("yyyyMMddHHmmss")
                        };
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // The encoder is chosen from the chosen file name.
                            var encoder = HelperMethod.GetBitmapEncoder(dialog.FileName);
                            encoder.Frames.Add(BitmapFrame.Create(image));
                            // FileMode.Create overwrites a file that already exists. Any failure
                            // is swallowed.
                            using (var stream = new FileStream(dialog.FileName, FileMode.Create))
                            {
                                encoder.Save(stream);
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
