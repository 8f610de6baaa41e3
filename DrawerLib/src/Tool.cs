namespace DrawerLib
{
    /// <summary>
    /// None is zero and the default. Reordering members changes every later numeric value.
    /// </summary>
    public enum Tool { None, Selection, Locater, Line, Ranging, Rectangle, RectanglePreserveSize, Ellipse, EllipsePreserveSize, TriangleRegular, TriangleIsosceles, TriangleRightAngled, Parallelogram, Polygon, Column, Cube, Cone }
}
