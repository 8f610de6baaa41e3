using System.Windows;

namespace Rostrum.Base
{
    /// <summary>
    /// Asks a toolbar to show (true) or hide its submenu popup with element as its content.
    /// </summary>
    public delegate void DlgShowSubMenu(bool bShow, FrameworkElement element = null);
}
