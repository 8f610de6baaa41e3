namespace Rostrum.Controls
{
    /// <summary>
    /// How a MessageBoxWindow looks: YesNo and OKCancel name its buttons, Semitransparence dims the
    /// screen behind it, OnlyCloseButton shows a close button and no caption, Warning shows the
    /// caption "提示".
    /// </summary>
    public enum DialogMode
    {
        YesNo,
        OKCancel,
        Semitransparence,
        OnlyCloseButton,
        Warning
    }
}
