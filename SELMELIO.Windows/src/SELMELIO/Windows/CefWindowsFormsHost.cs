using System.Windows.Forms.Integration;

namespace SELMELIO.Windows
{
    /// <summary>
    /// 浏览器宿主: hosts the WinForms browser control in a WPF tree.
    /// </summary>
    public class CefWindowsFormsHost : WindowsFormsHost
    {
    }
}
