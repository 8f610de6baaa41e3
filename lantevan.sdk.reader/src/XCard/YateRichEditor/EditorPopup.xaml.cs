using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using lantevan.sdk.reader.XCard.Items;
using lantevan.sdk.reader.XCard.YateRichEditor.Controls;

namespace lantevan.sdk.reader.XCard.YateRichEditor
{
    /// <summary>
    /// The text toolbar of the card editor: formats the selection of the selected element's
    /// rich-text editor (bold, italic, underline, size, colour, alignment) and edits the table
    /// the caret is in (rows, columns, borders). It shows only while an element with an editor
    /// is selected.
    /// </summary>
    public partial class EditorPopup : UserControl
    {
        /// <summary>
        /// A null Editor collapses the toolbar and any non-null editor shows it. Deselecting, or
        /// selecting an element without an editor, must therefore set this back to null.
        /// </summary>
        public static readonly DependencyProperty EditorProperty =
            DependencyProperty.Register("Editor", typeof(YATE.YATEditor), typeof(EditorPopup),
                new PropertyMetadata(null, (d, e) => ((EditorPopup)d).Visibility = e.NewValue == null ? Visibility.Collapsed : Visibility.Visible));

        public EditorPopup()
        {
            InitializeComponent();
        }

        public YATE.YATEditor Editor
        {
            get { return (YATE.YATEditor)GetValue(EditorProperty); }
            set { SetValue(EditorProperty, value); }
        }

        private void Bold_Click(object sender, RoutedEventArgs e)
        {
            if (Editor != null) EditingCommands.ToggleBold.Execute(null, Editor);
        }

        private void Italic_Click(object sender, RoutedEventArgs e)
        {
            if (Editor != null) EditingCommands.ToggleItalic.Execute(null, Editor);
        }

        private void Underline_Click(object sender, RoutedEventArgs e)
        {
            if (Editor != null) EditingCommands.ToggleUnderline.Execute(null, Editor);
        }

        private void Grow_Click(object sender, RoutedEventArgs e)
        {
            ScaleFont(1.25);
        }

        private void Shrink_Click(object sender, RoutedEventArgs e)
        {
            ScaleFont(0.8);
        }

        private void ScaleFont(double factor)
        {
            if (Editor == null) return;
            // When the selection mixes font sizes, GetPropertyValue returns
            // DependencyProperty.UnsetValue rather than a double. In that case the editor's own
            // FontSize is the base.
            var size = Editor.Selection.GetPropertyValue(TextElement.FontSizeProperty);
            var current = size is double ? (double)size : Editor.FontSize;
            // The result is rounded to whole points and never goes below 8. For example, 14 grown
            // gives 17.5, which rounds to 18, and 9 shrunk gives 7.2, which rounds to 7 and is
            // raised to 8.
            Apply(TextElement.FontSizeProperty, System.Math.Max(8, System.Math.Round(current * factor)));
        }

        private void Color_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold a colour string that ColorConverter can parse. An
            // unparsable Tag throws here.
            var color = (Color)ColorConverter.ConvertFromString((string)((Button)sender).Tag);
            Apply(TextElement.ForegroundProperty, new SolidColorBrush(color));
        }

        private void Align_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag must be a TextAlignment member name in matching case, such as
            // Center or Justify. Any other value throws.
            var alignment = (TextAlignment)System.Enum.Parse(typeof(TextAlignment), (string)((Button)sender).Tag);
            Apply(Block.TextAlignmentProperty, alignment);
        }

        /// <summary>
        /// Sets a property on the selection, or on the whole text when nothing is selected.
        /// </summary>
        private void Apply(DependencyProperty property, object value)
        {
            if (Editor == null) return;
            // With an empty selection the property is applied to the whole document, not only at
            // the caret.
            var range = Editor.Selection.IsEmpty
                ? new TextRange(Editor.Document.ContentStart, Editor.Document.ContentEnd)
                : new TextRange(Editor.Selection.Start, Editor.Selection.End);
            range.ApplyPropertyValue(property, value);
        }

        private TableCell CurrentCell()
        {
            // This walks up from the selection start through TextElement parents. It stops at the
            // first TableCell, or yields null when the caret is outside a table, a parent is not a
            // TextElement, or Editor is null.
            DependencyObject element = Editor?.Selection.Start.Parent;
            while (element != null && !(element is TableCell))
            {
                element = (element as TextElement)?.Parent;
            }
            return element as TableCell;
        }

        private void RowButton_TableChange(object sender, RoutedEventArgs e)
        {
            var cell = CurrentCell();
            if (cell == null) return;
            // This relies on the flow-document nesting cell, row, row group, table. Any other
            // parent makes these casts throw.
            var row = (TableRow)cell.Parent;
            var group = (TableRowGroup)row.Parent;
            var table = (Table)group.Parent;
            var rowIndex = group.Rows.IndexOf(row);
            var cellIndex = row.Cells.IndexOf(cell);
            switch (RowButton.CurrentOperation)
            {
                case OperationTable.AppendRow:
                    // The new row goes directly below the current one, with as many cells as the
                    // current row.
                    group.Rows.Insert(rowIndex + 1, TableDragItem.NewRow(row.Cells.Count));
                    break;
                case OperationTable.AppendColumn:
                    table.Columns.Add(new TableColumn());
                    foreach (var each in group.Rows)
                    {
                        // Rows shorter than the current one get the new cell at their end instead
                        // of past it.
                        each.Cells.Insert(System.Math.Min(cellIndex + 1, each.Cells.Count), TableDragItem.NewCell());
                    }
                    break;
                case OperationTable.DeleteRow:
                    // The last remaining row is never removed.
                    if (group.Rows.Count > 1) group.Rows.Remove(row);
                    break;
                case OperationTable.DeleteColumn:
                    // A row is never left without a cell.
                    if (row.Cells.Count <= 1) break;
                    // The rows are copied with ToList before removal. Rows that have no cell at
                    // cellIndex are left untouched.
                    foreach (var each in group.Rows.Where(p => p.Cells.Count > cellIndex).ToList())
                    {
                        each.Cells.RemoveAt(cellIndex);
                    }
                    // Only the count of TableColumn objects follows the deletion: the last column
                    // definition is dropped whichever column was removed, and one is always kept.
                    if (table.Columns.Count > 1) table.Columns.RemoveAt(table.Columns.Count - 1);
                    break;
            }
        }

        private void BorderButton_BorderChange(object sender, RoutedEventArgs e)
        {
            var cell = CurrentCell();
            if (cell == null) return;
            var table = (Table)((TableRowGroup)((TableRow)cell.Parent).Parent).Parent;
            // All and Clear act on every cell of every row group. The side toggles below act only
            // on the current cell.
            var cells = table.RowGroups.SelectMany(g => g.Rows).SelectMany(r => r.Cells).ToList();
            // Thickness is a struct, so side is a copy. Changes take effect only when it is
            // assigned back at the end.
            var side = cell.BorderThickness;
            switch (BorderButton.CurrentBorder)
            {
                case BorderType.All:
                    cells.ForEach(p => p.BorderThickness = new Thickness(1));
                    return;
                case BorderType.Clear:
                    cells.ForEach(p => p.BorderThickness = new Thickness(0));
                    return;
                case BorderType.Left:
                    // Each side toggles: any non-zero width becomes 0, and 0 becomes 1.
                    side.Left = side.Left > 0 ? 0 : 1;
                    break;
                case BorderType.Right:
                    side.Right = side.Right > 0 ? 0 : 1;
                    break;
                case BorderType.Top:
                    side.Top = side.Top > 0 ? 0 : 1;
                    break;
                case BorderType.Bottom:
                    side.Bottom = side.Bottom > 0 ? 0 : 1;
                    break;
            }
            // The brush is set to black only for single-side toggles. All and Clear return earlier
            // and keep each cell's existing brush.
            cell.BorderBrush = Brushes.Black;
            cell.BorderThickness = side;
        }
    }
}
