namespace Rostrum.Controls
{
    /// <summary>
    /// The buttons a MessageBoxWindow offers.
    /// </summary>
    public enum DialogMode
    {
        YesNo,
        OKCancel
    }
}
