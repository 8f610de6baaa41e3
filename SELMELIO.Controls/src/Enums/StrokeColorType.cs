namespace SELMELIO.Controls.Enums
{
    /// <summary>The pen colours of the drawing tools.</summary>
    public enum StrokeColorType
    {
        Black,
        Red,
        Green,
        Blue,
        Yellow,
        Purple,
        Orange
    }
}
