/*
 * Callback that takes an int page index and a file path string, and returns a bool.
 */
namespace SELMELIO.ZalreMex.PackPorts
{
    public delegate bool ImportFDF(int nPageIndex, string strFilePath);
}
