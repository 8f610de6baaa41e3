namespace Rostrum.Controls
{
    /// <summary>
    /// The buttons of a MessageBoxWindow: both plain, or Delete with the affirmative one in red.
    /// </summary>
    public enum DialogType
    {
        TwoButtonType,
        Delete
    }
}
