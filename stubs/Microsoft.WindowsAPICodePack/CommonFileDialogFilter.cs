// Stand-in for the Windows API Code Pack's CommonFileDialogFilter: a name and its patterns
// ("*.zip", or several joined with ';').
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            Extensions = extensionList;
        }

        public string DisplayName { get; }
        public string Extensions { get; }
    }
}
