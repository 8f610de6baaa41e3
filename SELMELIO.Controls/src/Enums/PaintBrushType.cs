namespace SELMELIO.Controls.Enums
{
    /// <summary>The brush of the drawing tools: a pen, or a translucent highlighter.</summary>
    public enum PaintBrushType
    {
        Pen,
        Highlighter
    }
}
