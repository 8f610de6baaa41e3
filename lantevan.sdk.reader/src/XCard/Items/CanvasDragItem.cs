using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using lantevan.sdk.enums.LessonData;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.models.LessonData.Card.Animations;

namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// One element on a card: placed on the card's canvas at X, Y (Z stacks it), sized, turned by
    /// Angle, with its animations. In the editor it is moved by its frame, sized by the corner
    /// handle and turned by the handle above it; in the player (IsPlayer) it only shows. A kind of
    /// element shows its own Element and saves its own content (SaveContent/LoadContent).
    /// </summary>
    public abstract class CanvasDragItem : ContentControl, IDisposable
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(CanvasDragItem), new PropertyMetadata(false, (d, e) => ((CanvasDragItem)d).UpdateChrome()));

        public static readonly DependencyProperty SelectedAnimationOptionProperty =
            DependencyProperty.Register("SelectedAnimationOption", typeof(EventType), typeof(CanvasDragItem), new PropertyMetadata(EventType.None));

        private const double MinSize = 20;

        private readonly Border _frame = new Border { BorderThickness = new Thickness(6), BorderBrush = Brushes.Transparent };
        private readonly Thumb _resizeThumb = new Thumb { Width = 12, Height = 12, Cursor = Cursors.SizeNWSE, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Bottom };
        private readonly Thumb _rotateThumb = new Thumb { Width = 12, Height = 12, Cursor = Cursors.Hand, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, -24, 0, 0) };
        private readonly TextBlock _sortBadge = new TextBlock { Background = Brushes.Orange, Foreground = Brushes.White, Padding = new Thickness(3, 0, 3, 0), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, IsHitTestVisible = false };
        private readonly RotateTransform _rotate = new RotateTransform();
        private Point? _dragStart;
        private bool _isPlayer;
        private int _enterSort;
        private int _leaveSort;

        protected CanvasDragItem(ElementType type)
        {
            Type = type;
            Id = Guid.NewGuid().ToString("n");
            Width = 200;
            Height = 120;
            X = 40;
            Y = 40;
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = _rotate;
            AnimationSettingList = new ObservableCollection<AnimationSettings>();

            var root = new Grid();
            root.Children.Add(_frame);
            root.Children.Add(_resizeThumb);
            root.Children.Add(_rotateThumb);
            root.Children.Add(_sortBadge);
            base.Content = root;
            _resizeThumb.DragDelta += ResizeThumb_DragDelta;
            _rotateThumb.DragDelta += RotateThumb_DragDelta;
            UpdateChrome();
        }

        #region Data

        public ElementType Type { get; protected set; }

        public string Id { get; set; }

        /// <summary>Order the element was made in (copies take the next number).</summary>
        public int Sort { get; set; }

        public double X
        {
            get { var x = Canvas.GetLeft(this); return double.IsNaN(x) ? 0 : x; }
            set { Canvas.SetLeft(this, value); }
        }

        public double Y
        {
            get { var y = Canvas.GetTop(this); return double.IsNaN(y) ? 0 : y; }
            set { Canvas.SetTop(this, value); }
        }

        public int Z
        {
            get { return Panel.GetZIndex(this); }
            set { Panel.SetZIndex(this, value); }
        }

        public double Angle
        {
            get { return _rotate.Angle; }
            set { _rotate.Angle = value; }
        }

        /// <summary>The element's step in the play order at which it enters (0: none).</summary>
        public int EnterSort
        {
            get { return _enterSort; }
            set { _enterSort = value; UpdateChrome(); }
        }

        /// <summary>The element's step in the play order at which it leaves (0: none).</summary>
        public int LeaveSort
        {
            get { return _leaveSort; }
            set { _leaveSort = value; UpdateChrome(); }
        }

        public ObservableCollection<AnimationSettings> AnimationSettingList { get; set; }

        public bool HasEnterAnimation
        {
            get { return AnimationSettingList.Any(p => p.Event != EventType.PageOut); }
        }

        public bool HasLeaveAnimation
        {
            get { return AnimationSettingList.Any(p => p.Event == EventType.PageOut); }
        }

        /// <summary>Which of the element's animations the editor's order and remove buttons act on.</summary>
        public EventType SelectedAnimationOption
        {
            get { return (EventType)GetValue(SelectedAnimationOptionProperty); }
            set { SetValue(SelectedAnimationOptionProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>In the player an element only shows: no frame, handles or editing.</summary>
        public bool IsPlayer
        {
            get { return _isPlayer; }
            set { _isPlayer = value; OnIsPlayerChanged(); UpdateChrome(); }
        }

        /// <summary>What the element shows inside its frame.</summary>
        protected UIElement Element
        {
            get { return _frame.Child; }
            set { _frame.Child = value; }
        }

        /// <summary>The element's content as saved (EditorItem.Content).</summary>
        protected abstract string SaveContent();

        /// <summary>Shows saved content (EditorItem.Content).</summary>
        protected abstract void LoadContent(string content);

        /// <summary>The element's mark as saved (EditorItem.Mark): by default what was loaded.</summary>
        protected virtual string SaveMark()
        {
            return Mark;
        }

        protected string Mark { get; set; }

        protected virtual void OnIsPlayerChanged()
        {
        }

        /// <summary>
        /// The element as saved in a card.
        /// </summary>
        public EditorItem Save()
        {
            return new EditorItem
            {
                X = X,
                Y = Y,
                Z = Z,
                Type = Type,
                Sort = Sort,
                EnterSort = EnterSort,
                LeaveSort = LeaveSort,
                Width = Width,
                Height = Height,
                Angle = Angle,
                Content = SaveContent(),
                Mark = SaveMark(),
                Id = Id,
                AnimationSettingList = new ObservableCollection<AnimationSettings>(AnimationSettingList)
            };
        }

        /// <summary>
        /// Takes a saved element's place, size, order, animations and content.
        /// </summary>
        public void Load(EditorItem item)
        {
            Type = item.Type;
            X = item.X;
            Y = item.Y;
            Z = item.Z;
            Sort = item.Sort;
            EnterSort = item.EnterSort;
            LeaveSort = item.LeaveSort;
            if (item.Width > 0) Width = item.Width;
            if (item.Height > 0) Height = item.Height;
            Angle = item.Angle;
            Mark = item.Mark;
            if (!string.IsNullOrEmpty(item.Id)) Id = item.Id;
            AnimationSettingList = new ObservableCollection<AnimationSettings>(item.AnimationSettingList ?? Enumerable.Empty<AnimationSettings>());
            LoadContent(item.Content);
        }

        #endregion

        #region Animations

        /// <summary>
        /// Puts the element in the state before its animation of the given kind (an element that
        /// enters is hidden, one that leaves is shown). Only a reset acts; a later entry of the same
        /// element leaves the state its first entry set.
        /// </summary>
        public void AnimationInit(EventType eType, bool reset)
        {
            if (!reset) return;
            var setting = AnimationSettingList.FirstOrDefault(p => p.Event == eType);
            BeginAnimation(OpacityProperty, null);
            Opacity = setting?.SourceOpacity ?? 1;
        }

        /// <summary>
        /// Plays one animation: the element fades from SourceOpacity to Opacity over Duration
        /// seconds after Delay seconds, and stays there.
        /// </summary>
        public void PlayAnimation(AnimationSettings settings)
        {
            var animation = new DoubleAnimation(settings.SourceOpacity, settings.Opacity,
                new Duration(TimeSpan.FromSeconds(Math.Max(0, settings.Duration))))
            {
                BeginTime = TimeSpan.FromSeconds(Math.Max(0, settings.Delay))
            };
            BeginAnimation(OpacityProperty, animation);
        }

        #endregion

        #region Editing

        private void UpdateChrome()
        {
            bool editing = !_isPlayer;
            _frame.BorderBrush = editing && IsSelected ? Brushes.DodgerBlue : Brushes.Transparent;
            _resizeThumb.Visibility = editing && IsSelected ? Visibility.Visible : Visibility.Collapsed;
            _rotateThumb.Visibility = _resizeThumb.Visibility;
            var sorts = new[] { _enterSort, _leaveSort }.Where(p => p > 0).ToList();
            _sortBadge.Text = string.Join("/", sorts);
            _sortBadge.Visibility = editing && sorts.Any() ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var canvas = VisualTreeHelper.GetParent(this) as UIElement;
            if (_isPlayer || e.Handled || e.ClickCount > 1 || canvas == null) return;
            _dragStart = e.GetPosition(canvas);
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragStart == null || !IsMouseCaptured) return;
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                // The button went up where this element did not see it (a dialog opened).
                _dragStart = null;
                ReleaseMouseCapture();
                return;
            }
            var now = e.GetPosition(VisualTreeHelper.GetParent(this) as UIElement);
            X += now.X - _dragStart.Value.X;
            Y += now.Y - _dragStart.Value.Y;
            _dragStart = now;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_dragStart == null) return;
            _dragStart = null;
            ReleaseMouseCapture();
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Width = Math.Max(MinSize, Width + e.HorizontalChange);
            Height = Math.Max(MinSize, Height + e.VerticalChange);
        }

        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var canvas = VisualTreeHelper.GetParent(this) as UIElement;
            if (canvas == null) return;
            var mouse = Mouse.GetPosition(canvas);
            var center = new Point(X + ActualWidth / 2, Y + ActualHeight / 2);
            Angle = Math.Round(Math.Atan2(mouse.Y - center.Y, mouse.X - center.X) * 180 / Math.PI + 90);
        }

        #endregion

        /// <summary>
        /// Stops the element's animations; kinds that hold players or files release them.
        /// </summary>
        public virtual void Dispose()
        {
            BeginAnimation(OpacityProperty, null);
        }
    }
}
