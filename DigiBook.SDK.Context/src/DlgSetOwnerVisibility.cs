using System.Windows;

namespace DigiBook.SDK.Context
{
    /// <summary>
    /// A reader tells its host to hide (Hidden, when it opens) or show (Visible, when it closes)
    /// the host's windows; window is the reader's own window when the SDK made it, else null.
    /// </summary>
    public delegate void DlgSetOwnerVisibility(Visibility state, Window window);
}
