namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>The edge or corner a window is dragged at to resize it.</summary>
    public enum ResizeDirection
    {
        Left,
        Right,
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
