namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// The path shapes of the teaching toolbar's shape panel (the buttons' tags).
    /// </summary>
    public enum DrawPath
    {
        Triangle = 101,
        Trapezoid = 102,
        Trapezoid2 = 103,
        Diamond = 104,
        Star = 105,
        Arc = 106,
        AcuteTriangle = 107,
        Quadrilateral = 108,
        Pentagon = 109,
        RegularPentagon = 110,
        RegularHexagon = 111,
        RegularHeptagon = 112,
        RegularOctagon = 113
    }
}
