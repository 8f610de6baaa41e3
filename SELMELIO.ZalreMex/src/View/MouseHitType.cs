/*
 * Internal enum of ten values: None (the default), Body, four corners and four edges.
 */
namespace SELMELIO.ZalreMex.View
{
    enum MouseHitType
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
