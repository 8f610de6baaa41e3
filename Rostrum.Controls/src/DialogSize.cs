namespace Rostrum.Controls
{
    /// <summary>
    /// The width of a MessageBoxWindow: Normal 520, Small 420, Smaller 360; Auto fits its content.
    /// </summary>
    public enum DialogSize
    {
        Normal,
        Small,
        Smaller,
        Auto
    }
}
