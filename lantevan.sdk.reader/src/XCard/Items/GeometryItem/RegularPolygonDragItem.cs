using Newtonsoft.Json;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.XCard.Items.GeometryItem.Shapes;

namespace lantevan.sdk.reader.XCard.Items.GeometryItem
{
    /// <summary>
    /// A regular polygon on a card; its content is the shape (ShapeData as JSON).
    /// </summary>
    public class RegularPolygonDragItem : CanvasDragItem
    {
        private readonly RegularPolygonShape _shape = new RegularPolygonShape();

        public RegularPolygonDragItem()
            : base(ElementType.RegularPolygon)
        {
            Element = _shape;
            Width = 160;
            Height = 160;
            _shape.Load(new ShapeData());
        }

        /// <summary>
        /// Makes the polygon one of the given number of sides (at least 3).
        /// </summary>
        public void Insert(int sides)
        {
            _shape.Sides = sides;
        }

        protected override string SaveContent()
        {
            return JsonConvert.SerializeObject(_shape.Save());
        }

        protected override void LoadContent(string content)
        {
            _shape.Load(string.IsNullOrEmpty(content) ? new ShapeData() : JsonConvert.DeserializeObject<ShapeData>(content));
        }
    }
}
