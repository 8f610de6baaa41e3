using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SELMELIO.Enums;
using SELMELIO.Models;

namespace SELMELIO.Controls.Adorners
{
    /// <summary>
    /// One drawn object (mask, shape, text, image or ink stroke) placed on an ink canvas. It shows
    /// its order number, moves itself when dragged while editable, and keeps its own undo history:
    /// AddHistory stores the present state and reports the item's ID through WhenAddHistoryHandler,
    /// RevertAction goes back one stored state.
    /// </summary>
    public class InkCanvasChildItem : ContentControl
    {
        public static readonly DependencyProperty OrderProperty = DependencyProperty.Register(
            nameof(Order), typeof(int), typeof(InkCanvasChildItem), new PropertyMetadata(0));

        public static readonly DependencyProperty OrderVisibilityProperty = DependencyProperty.Register(
            nameof(OrderVisibility), typeof(Visibility), typeof(InkCanvasChildItem), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            nameof(IsSelected), typeof(bool), typeof(InkCanvasChildItem), new PropertyMetadata(false));

        public static readonly DependencyProperty IsShowResizeControlProperty = DependencyProperty.Register(
            nameof(IsShowResizeControl), typeof(bool), typeof(InkCanvasChildItem), new PropertyMetadata(true));

        /// <summary>
        /// (target id, order, isSelf): on undo of an order swap the partner (TargetId) gets its
        /// order back (isSelf false); on undo of a removal the item takes its order again and the
        /// others make room (isSelf true).
        /// </summary>
        public event Action<string, int, bool> RestoreTargetVisualOrderHandler;

        /// <summary>
        /// Raised with the item's ID each time a state is stored for undo.
        /// </summary>
        public event Action<string> WhenAddHistoryHandler;

        /// <summary>
        /// Raised with the item's ID when a drag has moved the item.
        /// </summary>
        public event Action<string> WhenDragCompletedHandler;

        private readonly Stack<HistoryEntity> history = new Stack<HistoryEntity>();
        private Point dragStart;
        private bool isDragging;
        private bool isDragMoved;

        static InkCanvasChildItem()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            grid.AppendChild(content);

            var border = new FrameworkElementFactory(typeof(Rectangle));
            border.SetValue(Shape.StrokeProperty, Brushes.DeepSkyBlue);
            border.SetValue(Shape.StrokeDashArrayProperty, new DoubleCollection { 2, 2 });
            border.SetValue(UIElement.IsHitTestVisibleProperty, false);
            border.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding(nameof(IsSelected))
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter()
            });
            grid.AppendChild(border);

            var badge = new FrameworkElementFactory(typeof(Border));
            badge.SetValue(Border.BackgroundProperty, Brushes.OrangeRed);
            badge.SetValue(Border.CornerRadiusProperty, new CornerRadius(9));
            badge.SetValue(FrameworkElement.MinWidthProperty, 18d);
            badge.SetValue(FrameworkElement.HeightProperty, 18d);
            badge.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            badge.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
            badge.SetValue(UIElement.IsHitTestVisibleProperty, false);
            badge.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding(nameof(OrderVisibility))
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent
            });
            var number = new FrameworkElementFactory(typeof(TextBlock));
            number.SetValue(TextBlock.ForegroundProperty, Brushes.White);
            number.SetValue(TextBlock.FontSizeProperty, 12d);
            number.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            number.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            number.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(nameof(Order))
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent
            });
            badge.AppendChild(number);
            grid.AppendChild(badge);

            TemplateProperty.OverrideMetadata(typeof(InkCanvasChildItem),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(InkCanvasChildItem)) { VisualTree = grid }));
        }

        public InkCanvasChildItem()
        {
        }

        /// <summary>
        /// An item of a given size; isEditable says whether the user may move it.
        /// </summary>
        public InkCanvasChildItem(double width, double height, bool isEditable) : this()
        {
            Width = width;
            Height = height;
            IsEditable = isEditable;
        }

        public string ID { get; set; }

        /// <summary>
        /// The id of the asset (a template image) the item shows.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The item whose order this one was last swapped with.
        /// </summary>
        public string TargetId { get; set; }

        /// <summary>
        /// Ink strokes drawn in one press-to-release gesture share this id.
        /// </summary>
        public string GroupId { get; set; }

        public UserDrawOpreateType UserOperate { get; set; }

        /// <summary>
        /// The kind the item was made as, kept when UserOperate changes.
        /// </summary>
        public UserDrawOpreateType OriUserOperate { get; set; }

        public UserHistoryOperateEnum UserHistoryOperate { get; set; }

        public int Order
        {
            get { return (int)GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }

        public Visibility OrderVisibility
        {
            get { return (Visibility)GetValue(OrderVisibilityProperty); }
            set { SetValue(OrderVisibilityProperty, value); }
        }

        /// <summary>
        /// Selected by the window (shows the selection outline).
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Chosen by the user for the order, colour and delete commands.
        /// </summary>
        public bool IsUserSelected { get; set; }

        /// <summary>
        /// False for items reshaped through their own vertex handles (polygons), which have no
        /// outline when selected.
        /// </summary>
        public bool IsShowResizeControl
        {
            get { return (bool)GetValue(IsShowResizeControlProperty); }
            set { SetValue(IsShowResizeControlProperty, value); }
        }

        /// <summary>
        /// The user may drag the item.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Taken off by the user; kept for undo.
        /// </summary>
        public bool IsRemoved { get; set; }

        public bool IsShowRect { get; set; }

        public bool IsUseFillBrush { get; set; } = true;

        public bool IsTempModel { get; set; }

        public bool IsVisivile { get; set; }

        public bool IsStroke { get; set; }

        public bool IsAddStroke { get; set; }

        public bool IsPagePointHasValue { get; set; }

        public Stroke Stroke { get; set; }

        public StrokeCollection Strokes { get; set; }

        public Point Start { get; set; }

        public Point End { get; set; }

        public Brush Brush { get; set; }

        public Brush StrokeBrush { get; set; }

        public double LineWidth { get; set; }

        public string Text { get; set; }

        public double TextSize { get; set; }

        public FontFamily TextFamily { get; set; }

        /// <summary>
        /// The path markup of a polygon, relative to the item's top-left corner.
        /// </summary>
        public string PathGeometryData { get; set; }

        /// <summary>
        /// The polygon's points, with their page positions.
        /// </summary>
        public List<PolygonPointModel> PagePoint { get; set; }

        /// <summary>
        /// The item's corners on the document pages (a selection may span two pages).
        /// </summary>
        public double PageLeftPointX { get; set; }

        public double PageLeftPointY { get; set; }

        public double PageRightPointX { get; set; }

        public double PageRightPointY { get; set; }

        public int CurrentPageIndex { get; set; }

        public int RightPageIndex { get; set; }

        /// <summary>
        /// Rotation in degrees.
        /// </summary>
        public double Angle { get; set; }

        public double TempModelLeft { get; set; }

        public double TempModelTop { get; set; }

        /// <summary>
        /// Stores the present state for undo and reports the item's ID. isRemoved says the item
        /// has just been taken off, so the stored state is the one before that.
        /// </summary>
        public void AddHistory(bool isRemoved = false)
        {
            var left = InkCanvas.GetLeft(this);
            var top = InkCanvas.GetTop(this);
            history.Push(new HistoryEntity
            {
                Left = double.IsNaN(left) ? 0 : left,
                Top = double.IsNaN(top) ? 0 : top,
                Width = Width,
                Height = Height,
                IsRemoved = !isRemoved && IsRemoved,
                Brush = Brush,
                StrokeBrush = StrokeBrush,
                LineWidth = LineWidth,
                Order = Order,
                TargetId = TargetId,
                Text = Text,
                TextSize = TextSize,
                TextFamily = TextFamily
            });
            WhenAddHistoryHandler?.Invoke(ID);
        }

        /// <summary>
        /// Goes back to the last stored state; false when there is none (the item was made after
        /// the last state, so undo takes it away).
        /// </summary>
        public bool RevertAction()
        {
            if (history.Count == 0)
                return false;
            var entity = history.Pop();

            if (!string.IsNullOrEmpty(entity.TargetId) && entity.Order != Order)
                RestoreTargetVisualOrderHandler?.Invoke(entity.TargetId, Order, false);
            if (IsRemoved && !entity.IsRemoved && IsShowRect)
                RestoreTargetVisualOrderHandler?.Invoke(ID, entity.Order, true);

            Order = entity.Order;
            TargetId = entity.TargetId;
            IsRemoved = entity.IsRemoved;
            Visibility = IsRemoved ? Visibility.Collapsed : Visibility.Visible;
            var left = InkCanvas.GetLeft(this);
            var top = InkCanvas.GetTop(this);
            var offset = new Vector(entity.Left - (double.IsNaN(left) ? 0 : left), entity.Top - (double.IsNaN(top) ? 0 : top));
            InkCanvas.SetLeft(this, entity.Left);
            InkCanvas.SetTop(this, entity.Top);
            Start += offset;
            End += offset;
            Width = entity.Width;
            Height = entity.Height;
            Brush = entity.Brush;
            StrokeBrush = entity.StrokeBrush;
            LineWidth = entity.LineWidth;
            Text = entity.Text;
            TextSize = entity.TextSize;
            TextFamily = entity.TextFamily;
            ApplyToContent();
            return true;
        }

        /// <summary>
        /// Puts the item's brushes, line width and text onto the shape or text it shows.
        /// </summary>
        private void ApplyToContent()
        {
            if (Content is Shape shape)
            {
                if (IsUseFillBrush && !(shape is Line) && Brush != null)
                    shape.Fill = Brush;
                if (StrokeBrush != null)
                    shape.Stroke = StrokeBrush;
                shape.StrokeThickness = LineWidth;
                if (!double.IsNaN(Width))
                    shape.Width = Width;
                if (!double.IsNaN(Height))
                    shape.Height = Height;
            }
            else if (Content is TextBox textBox)
            {
                textBox.Text = Text;
                if (TextSize > 0)
                    textBox.FontSize = TextSize;
                if (TextFamily != null)
                    textBox.FontFamily = TextFamily;
                if (Brush != null)
                    textBox.Foreground = Brush;
            }
            else if (Content is TextBlock textBlock)
            {
                textBlock.Text = Text;
                if (TextSize > 0)
                    textBlock.FontSize = TextSize;
                if (TextFamily != null)
                    textBlock.FontFamily = TextFamily;
                if (Brush != null)
                    textBlock.Foreground = Brush;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!IsEditable || IsRemoved || !(Parent is Canvas))
                return;
            dragStart = e.GetPosition((IInputElement)Parent);
            isDragging = true;
            isDragMoved = false;
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!isDragging || e.LeftButton != MouseButtonState.Pressed)
                return;
            var point = e.GetPosition((IInputElement)Parent);
            var offset = point - dragStart;
            if (offset.Length < 1)
                return;
            if (!isDragMoved)
            {
                isDragMoved = true;
                AddHistory();
            }
            dragStart = point;
            var left = InkCanvas.GetLeft(this);
            var top = InkCanvas.GetTop(this);
            InkCanvas.SetLeft(this, (double.IsNaN(left) ? 0 : left) + offset.X);
            InkCanvas.SetTop(this, (double.IsNaN(top) ? 0 : top) + offset.Y);
            Start += offset;
            End += offset;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!isDragging)
                return;
            isDragging = false;
            ReleaseMouseCapture();
            if (isDragMoved)
                WhenDragCompletedHandler?.Invoke(ID);
        }

        /// <summary>
        /// The kind of stamp (a stamp's path data type) the item draws.
        /// </summary>
        public int PathDataType { get; set; }

        /// <summary>
        /// Whether the item has been put on its canvas.
        /// </summary>
        public bool IsAdded { get; set; }
    }
}
