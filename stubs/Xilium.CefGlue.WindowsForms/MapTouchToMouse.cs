// Stand-in for Xilium.CefGlue.WindowsForms (see CefWebBrowser.cs): the question the browser asks
// of a page's address.
namespace Xilium.CefGlue.WindowsForms
{
    /// <summary>Whether touches on the page at url are turned into mouse events.</summary>
    public delegate bool MapTouchToMouse(string url);
}
