using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using lantevan.sdk.reader.XCard.Helpers;
using lantevan.sdk.reader.XCard.Items;
using lantevan.sdk.reader.XCard.ViewModels;

namespace lantevan.sdk.reader.XCard.UserControls
{
    /// <summary>
    /// The editing surface of a card (its DataContext a DiagramMainViewModel): shows the
    /// elements on the card's background, selects the element clicked, and takes Delete, Ctrl+C
    /// and Ctrl+V for the selection.
    /// </summary>
    public partial class XEditor : UserControl
    {
        /// <summary>
        /// The element selected on this surface (the toolbar's commands act on it).
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(CanvasDragItem), typeof(XEditor), new PropertyMetadata(null));

        public CanvasDragItem SelectedItem
        {
            get { return (CanvasDragItem)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public XEditor()
        {
            InitializeComponent();
            DataContextChanged += XEditor_DataContextChanged;
        }

        private void XEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler moves to the new view model so the old one no longer reaches this
            // surface. The selection is dropped because it belonged to the old card.
            if (e.OldValue is DiagramMainViewModel old) old.Components.CollectionChanged -= Components_CollectionChanged;
            if (e.NewValue is DiagramMainViewModel vm) vm.Components.CollectionChanged += Components_CollectionChanged;
            SelectedItem = null;
        }

        /// <summary>
        /// An element that leaves the card (deleted) is no longer selected.
        /// </summary>
        private void Components_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var vm = ViewModel;
            // This also catches elements removed some other way than the Delete key.
            if (vm != null && SelectedItem != null && !vm.Components.Contains(SelectedItem))
            {
                Select(vm, null);
            }
        }

        private DiagramMainViewModel ViewModel
        {
            get { return DataContext as DiagramMainViewModel; }
        }

        private void CardItems_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var vm = ViewModel;
            if (vm == null || !vm.IsEditorMode) return;
            var source = e.OriginalSource as DependencyObject;
            // Walks up from the clicked part to its element. Content such as a Run is not a
            // Visual, so its logical parent is used.
            while (source != null && !(source is CanvasDragItem))
            {
                source = source is Visual ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
            }
            var item = source as CanvasDragItem;
            // A click on empty card area selects nothing.
            Select(vm, item);
            // Focus goes to the surface so its keys reach OnKeyDown, while a rich-text element
            // keeps focus for typing.
            if (item == null || !(item is RichTextDragItem))
            {
                Focus();
            }
        }

        private void Select(DiagramMainViewModel vm, CanvasDragItem item)
        {
            SelectedItem = item;
            foreach (var component in vm.Components)
            {
                // At most one element, the chosen one, carries IsSelected.
                component.IsSelected = component == item;
            }
            if (vm.SelectedComponent != item)
            {
                vm.SelectedComponent = item;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            var vm = ViewModel;
            // A key a child has already handled, such as typing in a text box, is left alone.
            if (vm == null || !vm.IsEditorMode || e.Handled) return;
            if (e.Key == Key.Delete && vm.SelectedComponent != null)
            {
                vm.DeleteCommand.Execute(vm.SelectedComponent);
                Select(vm, null);
                e.Handled = true;
            }
            else if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            {
                vm.CopyCommand.Execute(vm.SelectedComponent);
                e.Handled = true;
            }
            else if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
            {
                vm.PasteCommand.Execute(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A picture of the card as it shows (without the editing frames), kept with the book's
        /// card pictures (in its common folder when <paramref name="isCommonFolder"/>) and
        /// uploaded; returns its cloud path.
        /// </summary>
        public string CloudSnapShot(string bookId, bool isCommonFolder)
        {
            var vm = ViewModel;
            var selected = vm?.Components.Where(p => p.IsSelected).ToList();
            // Selection frames are turned off for the picture and turned back on after rendering.
            selected?.ForEach(p => p.IsSelected = false);
            // Applies the hidden frames and current sizes before drawing.
            UpdateLayout();
            // Before the first layout ActualWidth is 0, so the set Width is used.
            var width = CardItems.ActualWidth > 0 ? CardItems.ActualWidth : CardItems.Width;
            var height = CardItems.ActualHeight > 0 ? CardItems.ActualHeight : CardItems.Height;
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                var rect = new Rect(0, 0, width, height);
                context.DrawRectangle(CardBorder.Background ?? Brushes.White, null, rect);
                // Drawn at natural size from the top-left over the card background, or white when
                // there is none, so the picture matches the screen.
                context.DrawRectangle(new VisualBrush(CardItems) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top }, null, rect);
            }
            // At 96 DPI one pixel covers one device-independent unit. E.g. an 800×600 card gives
            // an 800×600 PNG, with fractional sizes cut down to whole pixels.
            var bitmap = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            selected?.ForEach(p => p.IsSelected = true);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                // Returns the cloud path that CardResourceHelper gives for the saved PNG.
                return CardResourceHelper.SaveImage(stream.ToArray(), ".png", bookId, isCommonFolder);
            }
        }
    }
}
