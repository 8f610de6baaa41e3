using System.IO;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Checks the books kept on this machine.
    /// </summary>
    public class BookVerificationManage
    {
        /// <summary>
        /// Whether the book's folder (with files in it) or its zip is in the books' folder.
        /// </summary>
        public bool isBookExist(string bookId)
        {
            if (string.IsNullOrWhiteSpace(bookId))
                return false;
            string folder = Path.Combine(SystemDomains.ResourcesPath, Utilities.GetLantevanMainFolderPath().Trim());
            string bookFolder = Path.Combine(folder, bookId);
            return (Directory.Exists(bookFolder) && Directory.EnumerateFileSystemEntries(bookFolder).GetEnumerator().MoveNext())
                || File.Exists(Path.Combine(folder, bookId + ".zip"));
        }
    }
}
