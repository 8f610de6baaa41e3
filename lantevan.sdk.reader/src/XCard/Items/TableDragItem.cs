using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using lantevan.sdk.models.LessonData;

namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// A table on a card, edited in its rich-text editor (the toolbar adds and removes rows and
    /// columns and sets the borders).
    /// </summary>
    public class TableDragItem : RichTextDragItem
    {
        public TableDragItem()
            : base(ElementType.Table)
        {
            element.FontSize = 18;
        }

        /// <summary>
        /// Fills the element with an empty table of the given size.
        /// </summary>
        public void Insert(int row, int col)
        {
            var table = new Table { CellSpacing = 0 };
            for (int i = 0; i < col; i++)
            {
                table.Columns.Add(new TableColumn());
            }
            var group = new TableRowGroup();
            for (int r = 0; r < row; r++)
            {
                group.Rows.Add(NewRow(col));
            }
            table.RowGroups.Add(group);
            element.Document = new FlowDocument(table);
            Width = 80 * col + 20;
            Height = 36 * row + 20;
        }

        /// <summary>
        /// A row of empty cells with a thin border.
        /// </summary>
        public static TableRow NewRow(int col)
        {
            var row = new TableRow();
            for (int c = 0; c < col; c++)
            {
                row.Cells.Add(NewCell());
            }
            return row;
        }

        public static TableCell NewCell()
        {
            return new TableCell(new Paragraph())
            {
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(1),
                Padding = new Thickness(4)
            };
        }
    }
}
