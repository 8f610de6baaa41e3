/*
 * An internal list of hit areas: none, body, four corners and four edges.
 */
namespace lantevan.sdk.reader.View
{
    internal enum MouseHitType
    {
        None,
        Body,
        UpperLeft,
        UpperRight,
        LowerRight,
        LowerLeft,
        Top,
        Bottom,
        Left,
        Right
    }
}
