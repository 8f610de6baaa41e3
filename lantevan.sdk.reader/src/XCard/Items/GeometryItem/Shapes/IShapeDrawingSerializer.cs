/*
 * An internal contract in which Save produces ShapeData and Load restores from that same data.
 */
namespace lantevan.sdk.reader.XCard.Items.GeometryItem.Shapes
{
    internal interface IShapeDrawingSerializer
    {
        ShapeData Save();
        void Load(ShapeData data);
    }
}
