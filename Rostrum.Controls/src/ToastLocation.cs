namespace Rostrum.Controls
{
    /// <summary>
    /// Where a Toast shows over its owner.
    /// </summary>
    public enum ToastLocation
    {
        Center,
        Top,
        Bottom
    }
}
