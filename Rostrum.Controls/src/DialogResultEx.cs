namespace Rostrum.Controls
{
    /// <summary>
    /// The button a MessageBoxWindow was closed with; Yes is 0, as callers compare it. The box has
    /// one affirmative button, on the left, and one negative: callers name the same answer Yes, OK
    /// or Left after the box's mode, so those names share a value, as No and Cancel do.
    /// </summary>
    public enum DialogResultEx
    {
        Yes,
        No,
        OK = Yes,
        Cancel = No,
        Left = Yes
    }
}
