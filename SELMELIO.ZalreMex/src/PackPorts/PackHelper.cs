/*
 * Names the entries of a textbook package and wraps the file encryption, zipping and JSON text I/O
 * used to build and open packages. The zip helper's progress events are subscribed once in the
 * constructor and passed on to this class's own events.
 */
namespace SELMELIO.ZalreMex.PackPorts
{
    using SELMELIO.Logs;
    using SELMELIO.Utilities;
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;

    public class PackHelper
    {
        /// <summary>
        /// These names have no extension and are joined directly with the package folder, for
        /// example Path.Combine(folder, BookStateJson).
        /// </summary>
        public readonly string BookJson;
        public readonly string BookStateJson;
        public readonly string ChaptersJson;
        public readonly string ChaptersStateJson;
        private EncryptorHelper mCryptorOper;
        private SELMELIO.ReleaseUpdate.ZipHelper mZipOper;
        public readonly string ResourcesJson;
        public readonly string TextbookCatalogAnnotsJson;
        public readonly string UserResourcesJson;

        public event SELMELIO.ReleaseUpdate.ZipProgressHandle ZipProgressEvent;

        public event SELMELIO.ReleaseUpdate.UnZipProgressHandle UnZipProgressEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PackHelper()
        {
            this.BookJson = "BOOK";
            this.BookStateJson = "BOOKSTATE";
            this.ChaptersJson = "CHAPTERS";
            this.ChaptersStateJson = "CHAPTERSSTATE";
            this.ResourcesJson = "RESOURCES";
            this.UserResourcesJson = "USERRESOURCES";
            this.TextbookCatalogAnnotsJson = "TEXTBOOKCATALOGANNOTS";
            this.mCryptorOper = new EncryptorHelper();
            this.mZipOper = new SELMELIO.ReleaseUpdate.ZipHelper();
            // Subscribing here lets callers listen on PackHelper without reaching the inner zip
            // helper.
            this.mZipOper.ZipProgressEvent += new SELMELIO.ReleaseUpdate.ZipProgressHandle(this.MZipOper_ZipProgressEvent);
            this.mZipOper.UnZipProgressEvent += new SELMELIO.ReleaseUpdate.UnZipProgressHandle(this.MZipOper_UnZipProgressEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CreatePackageName(string bookName, string ext = ".zip")
        {
            // The timestamp has one-second resolution, so two packages for the same book created
            // within the same second get the same name.
            return (bookName + "_ebook_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ext);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DecryptPackage(string srcPackage, string destPackage)
        {
            this.mCryptorOper.FileDecrypt(srcPackage, destPackage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EncryptPackage(string srcPackage, string destPackage)
        {
            this.mCryptorOper.FileEncrypt(srcPackage, destPackage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MZipOper_UnZipProgressEvent(long currentByte, long sumCountByte)
        {
            // When nobody has subscribed, the inner helper's progress is dropped.
            if (this.UnZipProgressEvent != null)
            {
                this.UnZipProgressEvent(currentByte, sumCountByte);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MZipOper_ZipProgressEvent(int currentIndex, int sumCount)
        {
            if (this.ZipProgressEvent != null)
            {
                this.ZipProgressEvent(currentIndex, sumCount);
            }
        }

        /// <summary>
        /// Returns an empty string both for a missing file and for a read error, so callers cannot
        /// tell these apart from an empty file; errors are logged, not thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadFile2Json(string fileFullName)
        {
            string str = string.Empty;
            try
            {
                FileInfo info = new FileInfo(fileFullName);
                if (info.Exists)
                {
                    StreamReader reader = info.OpenText();
                    str = reader.ReadToEnd();
                    reader.Close();
                }
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error("catch exception: " + exception.Message);
            }
            return str;
        }

        /// <summary>
        /// Deletes the existing file and creates any missing parent folder before writing. Unlike
        /// ReadFile2Json, exceptions propagate to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveJson2File(string json, string fileFullName)
        {
            FileInfo info = new FileInfo(fileFullName);
            if (info.Exists)
            {
                info.Delete();
            }
            DirectoryInfo directory = info.Directory;
            if (!directory.Exists)
            {
                directory.Create();
            }
            StreamWriter writer = info.CreateText();
            writer.Write(json);
            writer.Flush();
            writer.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnZipFile(string zipFullName, string dirPath)
        {
            this.mZipOper.UnZipFile(zipFullName, dirPath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ZipDirectory(string dirPath, string zipFullName)
        {
            // The package's zip helper (SELMELIO.ReleaseUpdate) takes every file under the folder,
            // sub-folders included; false keeps the entry names relative to the folder itself.
            this.mZipOper.CreateZipFile(dirPath, zipFullName, false);
        }
    }
}
