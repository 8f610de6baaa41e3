namespace SELMELIO.Controls.Enums
{
    /// <summary>What the drawing tools draw: free lines, straight lines, rectangles, ellipses, or erase (Retract).</summary>
    public enum SelectType
    {
        Free,
        Line,
        Rectangular,
        Ellipse,
        Retract
    }
}
