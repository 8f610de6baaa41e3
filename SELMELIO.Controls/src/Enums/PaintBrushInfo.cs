namespace SELMELIO.Controls.Enums
{
    /// <summary>The drawing tools' choice: brush, colour, shape and thickness, or leaving drawing (ExitEdite).</summary>
    public class PaintBrushInfo
    {
        public PaintBrushType PaintBrushType { get; set; } = PaintBrushType.Pen;

        public StrokeColorType PencilColorType { get; set; } = StrokeColorType.Red;

        public SelectType SelectType { get; set; } = SelectType.Free;

        public double Thickness { get; set; } = 2;

        public bool ExitEdite { get; set; }
    }
}
