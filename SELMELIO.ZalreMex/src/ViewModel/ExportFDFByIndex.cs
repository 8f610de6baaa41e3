/*
 * Callback that takes an int page index and a file path string, and returns a bool.
 */
namespace SELMELIO.ZalreMex.ViewModel
{
    public delegate bool ExportFDFByIndex(int nPageIndex, string strFilePath);
}
