// Stand-in for the Windows API Code Pack's CommonSaveFileDialog (not served by any registry
// here): the members the callers use, shown with WinForms' SaveFileDialog.
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonSaveFileDialog
    {
        public string Title { get; set; }
        public string DefaultDirectory { get; set; }
        public string DefaultFileName { get; set; }
        /// <summary>The extension given to a name typed without one (".zip" or "zip").</summary>
        public string DefaultExtension { get; set; }
        public bool AlwaysAppendDefaultExtension { get; set; }
        public Collection<CommonFileDialogFilter> Filters { get; } = new Collection<CommonFileDialogFilter>();
        /// <summary>The chosen file after Ok.</summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.SaveFileDialog())
            {
                dialog.Title = Title;
                dialog.InitialDirectory = DefaultDirectory;
                dialog.FileName = DefaultFileName;
                dialog.DefaultExt = DefaultExtension?.TrimStart('.');
                dialog.AddExtension = AlwaysAppendDefaultExtension;
                dialog.Filter = string.Join("|", Filters.Select(f => f.DisplayName + "|" + f.Extensions));
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.FileName;
                if (AlwaysAppendDefaultExtension && !string.IsNullOrEmpty(DefaultExtension)
                    && !FileName.EndsWith("." + DefaultExtension.TrimStart('.'), System.StringComparison.OrdinalIgnoreCase))
                {
                    FileName = Path.ChangeExtension(FileName, DefaultExtension.TrimStart('.'));
                }
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
