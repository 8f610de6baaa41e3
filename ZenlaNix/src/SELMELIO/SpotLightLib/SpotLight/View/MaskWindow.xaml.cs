/*
 * Shows a full-window overlay where the user marks up a selected region: rectangles, ellipses,
 * arrows, text boxes and freehand ink are placed on canvas.rectangleFill, and the selection itself
 * can be dragged, zoomed to full screen or restored. Window-level preview mouse handlers choose,
 * on each press, between starting a new shape (according to rectangleFill.UserOperate) and
 * starting a drag of the selection. The move handler then resizes the current shape or shifts the
 * selection corners, and the release handler ends both. Each new shape is recorded in
 * visualObjectModels, which the toolbar's undo action pops from. Toolbar and color selector events
 * are hooked up only after the window has loaded, and the toolbar is moved to follow the
 * selection's bottom-right corner after every mouse move.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;
using Brushes = System.Windows.Media.Brushes;
using Cursors = System.Windows.Input.Cursors;
using DrawingAttributes = System.Windows.Ink.DrawingAttributes;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using SELMELIO.Enums;
using SELMELIO.SpotLightLib.SpotLight.UserControls;

namespace SELMELIO.SpotLightLib.SpotLight.View
{
    /// <summary>
    /// Interaction logic for MaskWindow.xaml
    /// </summary>
    public partial class MaskWindow : Window, IDisposable
    {
        /// <summary>
        /// Raised by the full-screen path with the selection's two corners, so the owner can
        /// compute a zoom and call SetFullScreen back.
        /// </summary>
        public EventHandler<FullScreenEventArgs> WhenUserClickFullScreenHandler;
        /// <summary>
        /// Raised when leaving full screen, before the saved selection corners are put back on the
        /// canvas.
        /// </summary>
        public EventHandler<FullScreenEventArgs> WhenUserClickNormalScreenHandler;
        /// <summary>
        /// Forwarded unchanged from the toolbar's pencil event.
        /// </summary>
        public EventHandler SpotPencilHandler;
        /// <summary>
        /// Raised when undo is pressed with nothing drawn, after this window has been disposed and
        /// closed.
        /// </summary>
        public EventHandler ReOpenMaskWindowHandler;
        /// <summary>
        /// The shape currently being sized by a drag. It is set on a left press that starts a
        /// shape, and cleared when the button is released over rectangleFill or when a move arrives
        /// without the button pressed.
        /// </summary>
        VisualObjectModel visualObjectModel = null;
        public int InitZoomLevel { get; set; }
        /// <summary>
        /// Copies of the canvas selection corners taken on entering full screen and restored on
        /// leaving it; (-1, -1) until the first full-screen switch.
        /// </summary>
        Point MouseStartMovePoint { get; set; } = new Point(-1, -1);
        Point MouseMovePoint { get; set; } = new Point(-1, -1);
        /// <summary>
        /// the color and LineWidth value
        /// </summary>
        public Brush SelectedColor { get; set; } = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// Base text size for new text boxes; the box's actual font size is this times
        /// rectangleFill.Scale.
        /// </summary>
        public int FontSize { get; set; } = 12;
        /// <summary>
        /// Stroke thickness for new rectangles and ellipses and the ink width for freehand drawing.
        /// </summary>
        public float LineWidth { get; set; } = 1;
        /// <summary>
        /// save the draw object
        /// </summary>
        private readonly List<VisualObjectModel> visualObjectModels = new List<VisualObjectModel>();

        /// <summary>
        /// Handlers use the Preview events so the window sees presses and moves before the child
        /// controls under the pointer do.
        /// </summary>
        public MaskWindow()
        {
            InitializeComponent();
            Loaded += MaskWindow_Loaded;

            PreviewMouseLeftButtonDown += RectangleFill_MouseLeftButtonDown;
            PreviewMouseMove += MaskWindow_PreviewMouseMove;
            PreviewMouseLeftButtonUp += MaskWindow_PreviewMouseLeftButtonUp;
            // The SizeChanged hook is attached only once the canvas has loaded, because
            // rectangleFill is reached through the canvas.
            canvas.Loaded += Canvas_Loaded;
            PreviewKeyDown += MaskWindow_PreviewKeyDown;
        }

        private void MaskWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Escape)
            {
                Close();
            }
        }

        private void Canvas_Loaded(object sender, RoutedEventArgs e)
        {
            canvas.rectangleFill.SizeChanged += RectangleFill_SizeChanged;
        }

        /// <summary>
        /// Queues the color selector update on the dispatcher so it runs after the current size
        /// change has been handled, using the toolbar's current position and size.
        /// </summary>
        private void RectangleFill_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                canvas.ShowColorSelector(Canvas.GetLeft(toolBar), Canvas.GetTop(toolBar), toolBar.ActualHeight, toolBar.ActualWidth);
            }));
        }

        /// <summary>
        /// Starts a new shape when the press lands strictly inside maskRectFill and a drawing tool
        /// is active. Otherwise, if the press is on a Rectangle while the canvas allows drag moves,
        /// it starts moving the selection.
        /// </summary>
        private void RectangleFill_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point mousePoint = e.GetPosition(canvas.rectangleFill.maskRectFill);
            if (mousePoint.X > 0 && mousePoint.X < canvas.rectangleFill.maskRectFill.ActualWidth && mousePoint.Y > 0 && mousePoint.Y < canvas.rectangleFill.maskRectFill.ActualHeight)
            {
                // A point one pixel right and down of the press, so each new shape starts with a
                // nonzero extent. With a press at (40, 30) this gives (41, 31), and the Top/Left
                // minimum below resolves to (40, 30).
                Point mouseMovePoint = new Point(mousePoint.X + 1, mousePoint.Y + 1);
                // Clears any shape left over from an earlier press before one of the cases creates
                // a new one.
                visualObjectModel = null;
                bool isStop = false;
                switch (canvas.rectangleFill.UserOperate)
                {
                    case UserDrawOpreateType.Rect:
                        {
                            // Each shape model records the current scale and full-screen flags, so
                            // its geometry can later be related to the zoom level at which it was
                            // drawn.
                            visualObjectModel = new VisualObjectModel();
                            visualObjectModel.Scale = canvas.rectangleFill.Scale;
                            visualObjectModel.IsFullScreen = canvas.rectangleFill.IsFullScreen;
                            visualObjectModel.IsWidth = canvas.rectangleFill.IsWidth;
                            visualObjectModel.UserOperate = UserDrawOpreateType.Rect;
                            var rect = new System.Windows.Shapes.Rectangle();
                            rect.Width = 1;
                            rect.Height = 1;
                            rect.Opacity = 1;
                            // A transparent fill makes only the outline visible, drawn in the
                            // current color and line width.
                            rect.Fill = new SolidColorBrush(Colors.Transparent);
                            rect.StrokeThickness = LineWidth;
                            rect.Stroke = SelectedColor;
                            canvas.rectangleFill.Children.Add(rect);
                            rect.SetValue(InkCanvas.TopProperty, mousePoint.Y > mouseMovePoint.Y ? mouseMovePoint.Y : mousePoint.Y);
                            rect.SetValue(InkCanvas.LeftProperty, mousePoint.X > mouseMovePoint.X ? mouseMovePoint.X : mousePoint.X);
                            visualObjectModel.VisualObject = rect;
                            visualObjectModel.MouseStartPoint = mousePoint;
                            // The model is stored both in rectangleFill.UserPaintObjects and in
                            // this window's list; undo reads the latter to find the newest shape.
                            canvas.rectangleFill.UserPaintObjects.Add(visualObjectModel);
                            visualObjectModels.Add(visualObjectModel);

                            // Setting isStop returns before the drag-move branch, so a press that
                            // starts a shape never also starts a selection drag.
                            isStop = true;
                            break;
                        }

                    case UserDrawOpreateType.Ellipse:
                        {
                            visualObjectModel = new VisualObjectModel();
                            visualObjectModel.Scale = canvas.rectangleFill.Scale;
                            visualObjectModel.IsFullScreen = canvas.rectangleFill.IsFullScreen;
                            visualObjectModel.IsWidth = canvas.rectangleFill.IsWidth;
                            visualObjectModel.UserOperate = UserDrawOpreateType.Rect;
                            var ellipse = new System.Windows.Shapes.Ellipse();
                            ellipse.Width = 1;
                            ellipse.Height = 1;
                            ellipse.Opacity = 1;
                            ellipse.Fill = new SolidColorBrush(Colors.Transparent);
                            ellipse.Stroke = SelectedColor;
                            ellipse.StrokeThickness = LineWidth;
                            canvas.rectangleFill.Children.Add(ellipse);

                            ellipse.SetValue(InkCanvas.TopProperty, mousePoint.Y > mouseMovePoint.Y ? mouseMovePoint.Y : mousePoint.Y);
                            ellipse.SetValue(InkCanvas.LeftProperty, mousePoint.X > mouseMovePoint.X ? mouseMovePoint.X : mousePoint.X);
                            visualObjectModel.VisualObject = ellipse;
                            visualObjectModel.MouseStartPoint = mousePoint;
                            canvas.rectangleFill.UserPaintObjects.Add(visualObjectModel);
                            visualObjectModels.Add(visualObjectModel);
                            isStop = true;
                            break;
                        }

                    case UserDrawOpreateType.Arrow:
                        {
                            visualObjectModel = new VisualObjectModel();
                            visualObjectModel.Scale = canvas.rectangleFill.Scale;
                            visualObjectModel.IsFullScreen = canvas.rectangleFill.IsFullScreen;
                            visualObjectModel.IsWidth = canvas.rectangleFill.IsWidth;
                            visualObjectModel.UserOperate = UserDrawOpreateType.Arrow;
                            // Arrows are Path elements whose geometry comes from
                            // rectangleFill.DrawArrow; the arguments PI/12 and 20 are passed again
                            // unchanged on every move so the arrow keeps a consistent shape.
                            var path = new System.Windows.Shapes.Path();
                            visualObjectModel.MouseStartPoint = mousePoint;
                            path.Fill = SelectedColor;
                            path.Stroke = SelectedColor;
                            visualObjectModel.Brush = SelectedColor;

                            path.Data = canvas.rectangleFill.DrawArrow(mousePoint, mouseMovePoint, Math.PI / 12, 20);
                            path.IsManipulationEnabled = true;
                            // Gives the path a name built from the current time down to
                            // milliseconds.
                            path.Name = "P" + DateTime.Now.ToString("yyyyMMddhhmmssfff");
                            visualObjectModel.VisualObject = path;
                            canvas.rectangleFill.Children.Add(path);
                            canvas.rectangleFill.UserPaintObjects.Add(visualObjectModel);
                            visualObjectModels.Add(visualObjectModel);
                            isStop = true;
                            break;
                        }
                    case UserDrawOpreateType.Word:
                        {
                            visualObjectModel = new VisualObjectModel();
                            visualObjectModel.Scale = canvas.rectangleFill.Scale;
                            visualObjectModel.IsFullScreen = canvas.rectangleFill.IsFullScreen;
                            visualObjectModel.IsWidth = canvas.rectangleFill.IsWidth;
                            visualObjectModel.UserOperate = UserDrawOpreateType.Word;
                            var textBox = new TextBox();
                            // Limits the text box so it cannot extend past the right or bottom
                            // edge of maskRectFill from the press point.
                            textBox.MaxWidth = canvas.rectangleFill.maskRectFill.ActualWidth - mousePoint.X;
                            textBox.MaxHeight = canvas.rectangleFill.maskRectFill.ActualHeight - mousePoint.Y;
                            textBox.TextChanged += TextBox_TextChanged;
                            textBox.LostFocus += TextBox_LostFocus;
                            textBox.MinWidth = (100);
                            textBox.MinHeight = (20);
                            double ww = 100;
                            double hh = 20;
                            // In full screen the 100 x 20 minimum is scaled while keeping its 5:1
                            // ratio. With Scale 2, the IsWidth branch gives height 40 and width
                            // 200, and the other branch gives width 200 and height 40.
                            if (canvas.rectangleFill.IsFullScreen)
                            {
                                double rat = ww / hh;
                                double www = 0;
                                double hhh = 0;
                                if (canvas.rectangleFill.IsWidth)
                                {
                                    hhh = hh * canvas.rectangleFill.Scale;
                                    www = hhh * rat;
                                }
                                else
                                {
                                    www = ww * canvas.rectangleFill.Scale;
                                    hhh = www / rat;
                                }
                                textBox.MinWidth = (www);
                                textBox.MinHeight = (hhh);
                            }
                            textBox.TextWrapping = TextWrapping.Wrap;
                            // The on-screen font is scaled by the zoom, but the model stores the
                            // unscaled FontSize.
                            textBox.FontSize = FontSize * canvas.rectangleFill.Scale;
                            visualObjectModel.TextSize = FontSize;
                            textBox.Foreground = SelectedColor;
                            textBox.Background = new SolidColorBrush(Colors.Transparent);
                            textBox.BorderBrush = new SolidColorBrush(Colors.SkyBlue);
                            textBox.BorderThickness = new Thickness(1);
                            textBox.AcceptsReturn = true;
                            textBox.SetValue(InkCanvas.TopProperty, mousePoint.Y > mouseMovePoint.Y ? mouseMovePoint.Y : mousePoint.Y);
                            textBox.SetValue(InkCanvas.LeftProperty, mousePoint.X > mouseMovePoint.X ? mouseMovePoint.X : mousePoint.X);
                            visualObjectModel.VisualObject = textBox;
                            visualObjectModel.MouseStartPoint = mousePoint;
                            canvas.rectangleFill.Children.Add(textBox);
                            canvas.rectangleFill.UserPaintObjects.Add(visualObjectModel);
                            visualObjectModels.Add(visualObjectModel);
                            // Text placement is one-shot: the tool is switched back to None, so a
                            // second press does not create another box until the toolbar selects
                            // Word again.
                            canvas.rectangleFill.UserOperate = UserDrawOpreateType.None;
                            isStop = true;
                            break;
                        }
                    case UserDrawOpreateType.Draw:
                        {
                            // For freehand ink the InkCanvas creates the stroke itself; only a
                            // marker model is recorded, so undo knows to remove the last ink
                            // stroke.
                            VisualObjectModel visualObjectModel = new VisualObjectModel();
                            visualObjectModel.UserOperate = UserDrawOpreateType.Draw;
                            visualObjectModels.Add(visualObjectModel);
                            isStop = true;
                            break;
                        }
                }
                if (isStop)
                {
                    return;
                }
            }
            // The mask is hidden and the fill made almost transparent white while dragging. The
            // drag starts from the window-relative press point, which the move handler turns into
            // deltas.
            if (e.Source is System.Windows.Shapes.Rectangle && canvas.isCanDragMove && e.ButtonState == MouseButtonState.Pressed)
            {
                canvas.rectangleFill.Background = new SolidColorBrush(Colors.White);
                canvas.rectangleFill.Opacity = 0.01;
                canvas.HideColorSelector();
                canvas.rectangleFill.maskRectFill.Visibility = Visibility.Hidden;
                var point = e.GetPosition(this);
                canvas.vectorStart = new Vector(point.X, point.Y);
                canvas.IsUserDrag = true;

                this.Cursor = Cursors.SizeAll;
                canvas.Cursor = Cursors.SizeAll;
                canvas.rectangleFill.Cursor = Cursors.SizeAll;
                canvas.rectangleFill.maskRectFill.Cursor = Cursors.SizeAll;
                canvas.IsUserDragUpdate = true;
            }
        }

        /// <summary>
        /// Resizes a text box to fit its content as the user types. The width comes from the text
        /// measured with line breaks removed plus 10; the height is one measured line times
        /// LineCount plus 10.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = (sender as TextBox);
                if (textBox == null) return;
                FormattedText fortText = new FormattedText(textBox.Text.Replace("\r\n", ""), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(textBox.FontFamily, textBox.FontStyle, textBox.FontWeight, textBox.FontStretch), textBox.FontSize, textBox.Foreground);
                textBox.Width = fortText.WidthIncludingTrailingWhitespace + 10;
                textBox.Height = (fortText.Height) * textBox.LineCount + 10;
                double left = (double)textBox.GetValue(InkCanvas.LeftProperty);
                double top = (double)textBox.GetValue(InkCanvas.TopProperty);
                // Moves the box back inside rectangleFill when it would run past the right or
                // bottom edge and freezes the maximum size at the current one. For example, with
                // Left 700, ActualWidth 150 and a fill 800 wide, Left becomes 650.
                if (left + textBox.ActualWidth > canvas.rectangleFill.ActualWidth)
                {
                    left = canvas.rectangleFill.ActualWidth - textBox.ActualWidth;
                    textBox.MaxWidth = (textBox.Width);
                }
                if (top + textBox.Height > canvas.rectangleFill.ActualHeight)
                {
                    top = canvas.rectangleFill.ActualHeight - textBox.Height;
                    textBox.MaxHeight = (textBox.Height);
                }
                textBox.SetValue(InkCanvas.TopProperty, top);
                textBox.SetValue(InkCanvas.LeftProperty, left);
            }
        }

        /// <summary>
        /// When a text box loses focus it is finalized: the border is removed, it becomes read-only
        /// and the drawing tool is reset to None.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = (sender as TextBox);
                if (textBox == null) return;
                textBox.BorderBrush = new SolidColorBrush(Colors.Transparent);
                textBox.BorderThickness = new Thickness(0);
                textBox.IsReadOnly = true;
                canvas.rectangleFill.UserOperate = UserDrawOpreateType.None;
            }
        }

        /// <summary>
        /// Takes the selector's line width; while the ink tool is active, the ink attributes are
        /// rebuilt so the next stroke uses it.
        /// </summary>
        private void ColorSelector_OnPointChange(object sender, EventArgs e)
        {
            LineWidth = canvas.colorSelector.LineWidth;
            if (canvas.rectangleFill.UserOperate == UserDrawOpreateType.Draw)
            {
                SetDrawingAttributes();
            }
        }

        /// <summary>
        /// Only affects text boxes created after this change, because FontSize is read when a box
        /// is created.
        /// </summary>
        private void ColorSelector_OnFontSizeChange(object sender, EventArgs e)
        {
            FontSize = canvas.colorSelector.FontSize;

        }

        /// <summary>
        /// New shapes pick up the color when they are created; ink needs its DrawingAttributes
        /// rebuilt to see the change.
        /// </summary>
        private void ColorSelector_OnColorChange(object sender, EventArgs e)
        {
            SelectedColor = canvas.colorSelector.SelectedColor;

            if (canvas.rectangleFill.UserOperate == UserDrawOpreateType.Draw)
            {
                SetDrawingAttributes();
            }
        }

        /// <summary>
        /// Capturing and releasing the toolbar, then releasing any capture held by rectangleFill,
        /// lets the toolbar receive mouse input after a drag on the fill captured the mouse.
        /// </summary>
        private void ToolBar_MouseEnter(object sender, MouseEventArgs e)
        {
            toolBar.CaptureMouse();
            toolBar.ReleaseMouseCapture();
            canvas.rectangleFill.ReleaseMouseCapture();

        }

        /// <summary>
        /// Disposes the canvas and clears the shape history before closing the window.
        /// </summary>
        private void ToolBar_Exit(object sender, EventArgs e)
        {
            canvas?.Dispose();
            visualObjectModels.Clear();
            this.Close();
        }

        private void canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RefreshTooBarPosion();
        }

        /// <summary>
        /// Ends shape sizing when the release reaches rectangleFill. If a selection drag was in
        /// progress, it restores the arrow cursors and mask visibility and shows the color selector
        /// again beside the toolbar.
        /// </summary>
        private void MaskWindow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Source.Equals(canvas.rectangleFill))
            {
                visualObjectModel = null;
            }

            if (canvas.IsUserDrag)
            {
                canvas.ShowColorSelector(Canvas.GetLeft(toolBar), Canvas.GetTop(toolBar), toolBar.ActualHeight, toolBar.ActualWidth);
                this.Cursor = Cursors.Arrow;
                canvas.Cursor = Cursors.Arrow;
                canvas.rectangleFill.Cursor = Cursors.Arrow;
                canvas.rectangleFill.maskRectFill.Cursor = Cursors.Arrow;
                canvas.IsUserDrag = false;

                canvas.rectangleFill.maskRectFill.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Handles three independent jobs in order: sizing the current shape, redrawing the
        /// selection while the canvas is in its start-draw state, and moving the selection during a
        /// drag. The toolbar is repositioned afterwards in every case.
        /// </summary>
        private void MaskWindow_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (visualObjectModel != null)
            {
                // For arrows the start point is replaced below by the path's current Left/Top,
                // because the path's box is laid out differently from the arrow's own endpoints.
                Point mouseStartPoint = visualObjectModel.UserOperate == UserDrawOpreateType.Arrow ? new Point() : visualObjectModel.MouseStartPoint;
                var mousePoint = e.GetPosition(canvas.rectangleFill.maskRectFill);
                // Moves outside maskRectFill are ignored, so a shape cannot be sized past the mask
                // edges.
                if (mousePoint.X >= 0 &&
                    mousePoint.X <= canvas.rectangleFill.maskRectFill.ActualWidth &&
                    mousePoint.Y >= 0 &&
                    mousePoint.Y < canvas.rectangleFill.maskRectFill.ActualHeight)
                {
                    // Sizing continues only while the left button is held and ink mode is off; any
                    // other move ends the current shape by clearing visualObjectModel.
                    if (e.LeftButton == MouseButtonState.Pressed && canvas.rectangleFill.EditingMode == InkCanvasEditingMode.None)
                    {
                        if (visualObjectModel == null)
                        {
                            visualObjectModel = canvas.rectangleFill.UserPaintObjects.LastOrDefault();
                        }
                        if (visualObjectModel == null) return;
                        double left = (double)visualObjectModel.VisualObject.GetValue(InkCanvas.LeftProperty);
                        double top = (double)visualObjectModel.VisualObject.GetValue(InkCanvas.TopProperty);
                        if (visualObjectModel.UserOperate == UserDrawOpreateType.Arrow)
                            mouseStartPoint = new Point(left, top);
                        if (visualObjectModel != null && visualObjectModel.VisualObject != null)
                        {
                            // The shape's box spans from the start point to the pointer in any
                            // direction. Starting at (50, 50) with the pointer at (20, 80), width
                            // and height are 30 and Top/Left become 50 and 20.
                            visualObjectModel.VisualObject.Width = Math.Abs(mouseStartPoint.X - mousePoint.X);
                            visualObjectModel.VisualObject.Height = Math.Abs(mouseStartPoint.Y - mousePoint.Y);
                            visualObjectModel.VisualObject.SetValue(InkCanvas.TopProperty, mouseStartPoint.Y > mousePoint.Y ? mousePoint.Y : mouseStartPoint.Y);
                            visualObjectModel.VisualObject.SetValue(InkCanvas.LeftProperty, mouseStartPoint.X > mousePoint.X ? mousePoint.X : mouseStartPoint.X);
                            if (visualObjectModel.UserOperate == UserDrawOpreateType.Arrow)
                            {
                                System.Windows.Shapes.Path path = visualObjectModel.VisualObject as System.Windows.Shapes.Path;
                                if (path == null)
                                {
                                    return;
                                }
                                visualObjectModel.MouseMovePoint = mousePoint;
                                // The arrow geometry is always drawn from the original press point
                                // to the pointer, independent of the box set just above.
                                path.Data = canvas.rectangleFill.DrawArrow(visualObjectModel.MouseStartPoint, mousePoint, Math.PI / 12, 20);
                                path.Fill = SelectedColor;
                            }
                        }
                    }
                    else
                    {
                        visualObjectModel = null;
                    }
                }
            }
            if (canvas.isStartDraw)
            {
                canvas.MouseMovePoint = e.GetPosition(canvas);
                canvas.InvalidateVisual();
            }
            // During a selection drag the pointer's movement since the last event is added to both
            // selection corners. Moving from (100, 100) to (104, 97) shifts each corner by (4,
            // -3).
            if (canvas.isCanDragMove && canvas.IsUserDrag)
            {
                var point = e.GetPosition(this);
                var translatePoint = this.TranslatePoint(point, canvas.rectangleFill);
                var vector = new Vector(point.X, point.Y);
                Vector delta = Vector.Subtract(vector, canvas.vectorStart);
                // vectorStart is advanced to the current point so each event applies only its own
                // delta.
                canvas.vectorStart = vector;
                canvas.MouseStartMovePoint = new Point(canvas.MouseStartMovePoint.X + delta.X, canvas.MouseStartMovePoint.Y + delta.Y);
                canvas.MouseMovePoint = new Point(canvas.MouseMovePoint.X + delta.X, canvas.MouseMovePoint.Y + delta.Y);
                canvas.InvalidateVisual();
            }

            RefreshTooBarPosion();
        }


        /// <summary>
        /// Toolbar and selector events are subscribed here, so none of their handlers can run
        /// before the window has loaded.
        /// </summary>
        private void MaskWindow_Loaded(object sender, RoutedEventArgs e)
        {
            canvas.HideColorSelector();
            toolBar.Exit += ToolBar_Exit;
            toolBar.LightOn += ToolBar_LightOn;
            toolBar.LightOff += ToolBar_LightOff;
            toolBar.FullScreen += ToolBar_FullScreen;
            toolBar.NormaoScreen += ToolBar_NormaoScreen;
            toolBar.PencilModel += ToolBar_PencilModel;
            toolBar.OperateTypeHandler += ToolBar_OperateTypeHandler;
            toolBar.MouseEnter += ToolBar_MouseEnter;
            canvas.colorSelector.OnColorChange += ColorSelector_OnColorChange;
            canvas.colorSelector.OnFontSizeChange += ColorSelector_OnFontSizeChange;
            canvas.colorSelector.OnPointChange += ColorSelector_OnPointChange;
        }

        /// <summary>
        /// Maps the toolbar's numeric operate type to a tool: 0 rectangle, 1 ellipse, 2 arrow, 3
        /// freehand ink, 4 text, 5 undo. Any choice turns off dragging of the selection.
        /// </summary>
        private void ToolBar_OperateTypeHandler(object sender, OperateTypeEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                canvas.isCanDragMove = false;
                switch (e.OperateType)
                {
                    case 0:
                        canvas.rectangleFill.Cursor = Cursors.Cross;
                        canvas.rectangleFill.EditingMode = InkCanvasEditingMode.None;
                        canvas.rectangleFill.UserOperate = UserDrawOpreateType.Rect;
                        break;
                    case 1:
                        canvas.rectangleFill.Cursor = Cursors.Cross;
                        canvas.rectangleFill.EditingMode = InkCanvasEditingMode.None;
                        canvas.rectangleFill.UserOperate = UserDrawOpreateType.Ellipse;
                        break;
                    case 2:
                        canvas.rectangleFill.Cursor = Cursors.Arrow;
                        canvas.rectangleFill.EditingMode = InkCanvasEditingMode.None;
                        canvas.rectangleFill.UserOperate = UserDrawOpreateType.Arrow;
                        break;
                    case 3:
                        {
                            canvas.rectangleFill.UserOperate = UserDrawOpreateType.Draw;
                            // Ink mode hands pointer input to the InkCanvas; the shape-sizing code
                            // in the move handler runs only when EditingMode is None.
                            canvas.rectangleFill.EditingMode = InkCanvasEditingMode.Ink;
                            canvas.rectangleFill.Cursor = Cursors.Pen;
                            canvas.rectangleFill.ForceCursor = true;
                            SetDrawingAttributes();
                            break;
                        }

                    case 4:
                        canvas.rectangleFill.Cursor = Cursors.Arrow;
                        canvas.rectangleFill.EditingMode = InkCanvasEditingMode.None;
                        canvas.rectangleFill.UserOperate = UserDrawOpreateType.Word;
                        break;
                    case 5:
                        {
                            // Undo with an empty history disposes and closes this window and asks
                            // the owner to open a new one.
                            if (visualObjectModels.Count == 0)
                            {
                                this.Dispose();
                                this.Close();
                                ReOpenMaskWindowHandler?.Invoke(null, null);
                                break;
                            }
                            var visualObjectModel = visualObjectModels.LastOrDefault();
                            if (visualObjectModel == null) return;
                            // An ink marker undoes the newest ink stroke. Any other shape is
                            // looked up in UserPaintObjects, and its element is removed from
                            // rectangleFill's children.
                            if (visualObjectModel.UserOperate == UserDrawOpreateType.Draw)
                            {
                                if (canvas.rectangleFill.Strokes.Count > 0)
                                    canvas.rectangleFill.Strokes.RemoveAt(canvas.rectangleFill.Strokes.Count - 1);
                                visualObjectModels.Remove(visualObjectModel);
                            }
                            else
                            {
                                foreach (var model in canvas.rectangleFill.UserPaintObjects)
                                {
                                    if (model.Equals(visualObjectModel))
                                    {
                                        canvas.rectangleFill.Children.Remove(model.VisualObject);
                                        visualObjectModels.Remove(visualObjectModel);
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                }
                // After any tool change the color selector is shown again next to the toolbar.
                canvas.ShowColorSelector(Canvas.GetLeft(toolBar), Canvas.GetTop(toolBar), toolBar.ActualHeight, toolBar.ActualWidth);

            }));
        }

        /// <summary>
        /// Builds ink attributes from the current width and color. A brush that is not a
        /// SolidColorBrush gives black ink, and pressure is ignored so strokes keep a constant
        /// width.
        /// </summary>
        private void SetDrawingAttributes()
        {
            DrawingAttributes drawingAttributes = new DrawingAttributes
            {
                Width = LineWidth,
                Height = LineWidth,
                IsHighlighter = false,
                IgnorePressure = true,
                Color = (SelectedColor as SolidColorBrush)?.Color ?? Colors.Black
            };
            canvas.rectangleFill.DefaultDrawingAttributes = drawingAttributes;
            canvas.rectangleFill.Cursor = Cursors.Pen;
        }

        private void ToolBar_PencilModel(object sender, EventArgs e)
        {
            SpotPencilHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Only acts in full screen. It restores the selection corners saved by ToolBar_FullScreen,
        /// shows the resize handles again and resets the scale to 1.
        /// </summary>
        private void ToolBar_NormaoScreen(object sender, EventArgs e)
        {
            if (!canvas.rectangleFill.IsFullScreen) return;
            canvas.rectangleFill.Cursor = Cursors.Arrow;
            WhenUserClickNormalScreenHandler?.Invoke(this, null);
            canvas.MouseMovePoint = MouseMovePoint;
            canvas.MouseStartMovePoint = MouseStartMovePoint;
            canvas.rectangleFill.IsFullScreen = false;
            canvas.ReShowNormal();
            canvas.ShowOrHidePointControl(Visibility.Visible);
            canvas.rectangleFill.UpdateUI(false);
            canvas.InvalidateVisual();
            RefreshTooBarPosion();
            canvas.HideColorSelector();
            canvas.rectangleFill.Scale = 1;
        }

        /// <summary>
        /// Does nothing until the canvas reports the selection finished. It saves the corners for
        /// the later return to normal size and passes them to the owner, which is expected to
        /// answer through SetFullScreen.
        /// </summary>
        private void ToolBar_FullScreen(object sender, EventArgs e)
        {
            if (canvas.isDrawCompleted == false) return;
            canvas.isCanDragMove = false;
            canvas.HideColorSelector();
            MouseMovePoint = canvas.MouseMovePoint;
            MouseStartMovePoint = canvas.MouseStartMovePoint;
            WhenUserClickFullScreenHandler?.Invoke(sender, new FullScreenEventArgs(MouseStartMovePoint, MouseMovePoint));

        }

        private void ToolBar_LightOff(object sender, EventArgs e)
        {
            canvas.SetLightOnOrOff(false);
        }

        private void ToolBar_LightOn(object sender, EventArgs e)
        {
            canvas.SetLightOnOrOff(true);
        }

        /// <summary>
        /// Places the toolbar at the bottom edge of the selection. It is raised by 35 when within
        /// 50 of the canvas bottom, and placed 360 left of the right edge unless that edge is no
        /// wider than the toolbar, in which case it sits at 30. For example, maxX 800 with a
        /// toolbar 300 wide gives Left 440.
        /// </summary>
        private void RefreshTooBarPosion()
        {
            var minX = Math.Min(canvas.MouseMovePoint.X, canvas.MouseStartMovePoint.X);
            var minY = Math.Min(canvas.MouseMovePoint.Y, canvas.MouseStartMovePoint.Y);
            var maxX = Math.Max(canvas.MouseMovePoint.X, canvas.MouseStartMovePoint.X);
            var maxY = Math.Max(canvas.MouseMovePoint.Y, canvas.MouseStartMovePoint.Y);
            toolBar.Visibility = Visibility.Visible;
            toolBar.Opacity = 1;
            //计算工具条的坐标点
            if (canvas.ActualHeight - maxY <= 50)
            {
                toolBar.SetValue(Canvas.TopProperty, maxY - 35);
            }
            else
            {
                toolBar.SetValue(Canvas.TopProperty, maxY);
            }
            var left = maxX;
            if ((left - toolBar.ActualWidth) <= 0)
            {
                left = 30;
            }
            else
            {
                left = left - 360;
            }

            toolBar.SetValue(Canvas.LeftProperty, left);
            // A very high Z-index keeps the toolbar above the drawn shapes and the mask.
            toolBar.SetValue(Panel.ZIndexProperty, 9999);
        }


        /// <summary>
        /// Switches the overlay to full-screen zoom with the given corners, fill direction and
        /// scale, hiding the resize handles and zooming the image.
        /// </summary>
        public void SetFullScreen(Point leftTopPoint, Point rightBottomPoint, bool isWidthScal, double scale)
        {
            canvas.rectangleFill.Cursor = Cursors.Arrow;
            canvas.rectangleFill.Scale = scale;
            canvas.rectangleFill.IsWidth = isWidthScal;
            canvas.rectangleFill.IsFullScreen = true;
            canvas.isUpdate = true;
            canvas.MouseMovePoint = rightBottomPoint;
            canvas.MouseStartMovePoint = leftTopPoint;

            // Orders the corners so the start point is the one nearer the origin. Start (500, 400)
            // with move (100, 50) compares 12500 with 410000, so the two are swapped.
            if (((canvas.MouseMovePoint.X * canvas.MouseMovePoint.X) + (canvas.MouseMovePoint.Y * canvas.MouseMovePoint.Y)) <
                (canvas.MouseStartMovePoint.X * canvas.MouseStartMovePoint.X) + (canvas.MouseStartMovePoint.Y * canvas.MouseStartMovePoint.Y))
            {
                var temppoint = canvas.MouseMovePoint;
                canvas.MouseMovePoint = canvas.MouseStartMovePoint;
                canvas.MouseStartMovePoint = temppoint;
            }
            canvas.InvalidateVisual();
            canvas.rectangleFill.UpdateUI(true);
            RefreshTooBarPosion();
            canvas.ShowOrHidePointControl(Visibility.Hidden);
            canvas.ZoomInImage(isWidthScal, scale);
        }

        /// <summary>
        /// The finalizer passes false, so it only marks the object as disposed and never touches
        /// the canvas or the list.
        /// </summary>
        ~MaskWindow()
        {
            Dispose(false);
        }

        /// <summary>
        /// Any exception during disposal is written to the console and not rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);//释放对象资源 ，否则无法释放外部资源
                System.GC.SuppressFinalize(this); //通知垃圾回收器不调用默认的destruct
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message);
            }
        }

        private bool _disposed = false;
        /// <summary>
        /// The _disposed flag makes repeated calls return early, so the canvas is disposed and the
        /// list cleared only once.
        /// </summary>
        protected virtual void Dispose(bool disposeManageResourse)
        {
            if (_disposed)
            {
                return; // 如果已经被回收，就中断执行 
            }
            if (disposeManageResourse)
            {
                try
                {

                    canvas?.Dispose();
                    visualObjectModels.Clear();

                }
                catch (Exception ex)
                {
                    Console.WriteLine("error:" + ex.Message);
                }
            }
            _disposed = true;//重新标记
        }
    }
}
