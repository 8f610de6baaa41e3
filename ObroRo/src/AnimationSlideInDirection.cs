/*
 * Names the four edges a sliding animation can start from.
 */
namespace ObroRo
{
    public enum AnimationSlideInDirection
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
