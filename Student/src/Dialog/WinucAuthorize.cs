using System.Windows;

namespace Student.Dialog
{
    /// <summary>
    /// The homework service's authorisation (ucAuthorize) as a dialog; result is the user's yes.
    /// </summary>
    public class WinucAuthorize : Window
    {
        public bool result;

        public WinucAuthorize()
        {
            Width = 600;
            Height = 400;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = MenuSingletons.ucAuthorizeInstance();
            // The view is kept for the next time, so it leaves this window when it closes.
            Closed += (s, e) => Content = null;
        }
    }
}
