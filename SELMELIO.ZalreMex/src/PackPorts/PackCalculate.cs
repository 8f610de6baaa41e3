/*
 * Computes byte totals of the folders that go into a textbook export, so the size can be known
 * before packing. Each getter measures one folder with ExplorerHelper.CalculateDirSize.
 */
namespace SELMELIO.ZalreMex.PackPorts
{
    using SELMELIO.ZalreMex.Common;
    using System.Runtime.CompilerServices;
    using SELMELIO.ZaldeNix;

    public class PackCalculate
    {
        private PackHelper mPackOper;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PackCalculate()
        {
            this.mPackOper = new PackHelper();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetCommonsResesSize()
        {
            // The commons folder takes no textbook id, so the same total is added to every book's
            // export size.
            return ExplorerHelper.CalculateDirSize(UtilityHelper.GetDataFolderPath(TextBookManager.TEXTBOOK_COMMONSFOLDER));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetEmbeddedResesSize(string tbId)
        {
            return ExplorerHelper.CalculateDirSize(UtilityHelper.GetAesEncPath(TextBookManager.TEXTBOOK_EMBEDDEDRESFOLDER, tbId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetExportedSize(string destDataPath)
        {
            return ExplorerHelper.CalculateDirSize(destDataPath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetExportTbSumSize(string tbId)
        {
            // Sums the textbook files, thumbnails, shared commons and embedded resources for one
            // book; the exported output folder is measured separately by GetExportedSize.
            return (((this.GetTextbookFileSize(tbId) + this.GetTbThumbSize(tbId)) + this.GetCommonsResesSize()) + this.GetEmbeddedResesSize(tbId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetTbThumbSize(string tbId)
        {
            return ExplorerHelper.CalculateDirSize(UtilityHelper.GetDataFolderPath(TextBookManager.TATAGTHUMB_FOLDER, tbId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetTextbookFileSize(string tbId)
        {
            return ExplorerHelper.CalculateDirSize(UtilityHelper.GetAesEncPath(TextBookManager.TEXTBOOK_TEXTBOOKFOLDER, tbId));
        }
    }
}
