// Stand-in for the Windows Script Host object model's COM interop (IWshRuntimeLibrary), which no
// registry serves: plain interfaces with the members the shortcut helper calls. They are not COM
// interfaces, so the script host object that Windows creates does not take them and making a
// shortcut reports failure.
namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string pathLink);
    }
}
