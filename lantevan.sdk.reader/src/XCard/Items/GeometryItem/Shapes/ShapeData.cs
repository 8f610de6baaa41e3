namespace lantevan.sdk.reader.XCard.Items.GeometryItem.Shapes
{
    /// <summary>
    /// A drawn shape as a card saves it: the number of sides of a regular polygon, its colours
    /// (#AARRGGBB) and its line width.
    /// </summary>
    public class ShapeData
    {
        public int Sides { get; set; } = 5;

        public string Fill { get; set; } = "#FF5B9BD5";

        public string Stroke { get; set; } = "#FF41719C";

        public double StrokeThickness { get; set; } = 2;
    }
}
