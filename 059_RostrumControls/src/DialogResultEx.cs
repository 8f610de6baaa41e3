namespace Rostrum.Controls
{
    /// <summary>
    /// The button a MessageBoxWindow was closed with; Yes is 0, as callers compare it.
    /// </summary>
    public enum DialogResultEx
    {
        Yes,
        No,
        OK,
        Cancel
    }
}
