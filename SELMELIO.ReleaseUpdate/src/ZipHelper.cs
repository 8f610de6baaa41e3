/*
 * Wraps SharpZipLib to gzip and ungzip UTF-8 text, pack a folder tree into a zip archive with or
 * without a password, and unpack such archives back onto disk. Every method first sets the
 * library-wide static ZipConstants.DefaultCodePage to UTF-8, so entry names written by
 * CreateZipFile are read back the same way by UnZipFile and GetZipFiles. Packing reports progress
 * per file through ZipProgressEvent, and unpacking reports byte counts through UnZipProgressEvent,
 * both raised on the calling thread. UnZipFile relies on the entry naming CreateZipFile produces
 * and passes every target path through IsUnderFolder before writing.
 */
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SELMELIO.ReleaseUpdate
{
    #region 定义压缩/解压进度处理类

    /// <summary>
    /// Raised once per packed file: currentIndex runs from 1 to sumCount, the number of files
    /// found, so the last call has both values equal.
    /// </summary>
    public delegate void ZipProgressHandle(int currentIndex, int sumCount);

    /// <summary>
    /// currentByte is a running total of uncompressed bytes written across all entries, while
    /// sumCountByte is the archive's size on disk, so for compressible data currentByte can grow
    /// past sumCountByte.
    /// </summary>
    public delegate void UnZipProgressHandle(long currentByte, long sumCountByte);

    #endregion

    public class ZipHelper
    {
        #region 定义压缩/解压进度处理事件

        /// <summary>
        /// Stays null when nobody subscribes; the null-conditional invoke makes progress reporting
        /// optional.
        /// </summary>
        public event ZipProgressHandle ZipProgressEvent;

        /// <summary>
        /// Optional subscriber for the byte counts raised by both UnZipFile overloads.
        /// </summary>
        public event UnZipProgressHandle UnZipProgressEvent;

        #endregion

        #region GZip压缩或解压文本内容

        /// <summary>
        /// Gzip压缩
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public byte[] GZipText(string text)
        {
            // Null or empty input yields null rather than an empty gzip stream, while UnGZipText
            // maps null or empty back to string.Empty, so "" round-trips to "".
            if (string.IsNullOrEmpty(text))
                return null;

            ZipConstants.DefaultCodePage = System.Text.Encoding.UTF8.CodePage;

            // UTF8Encoding(false) emits no byte order mark, so the compressed payload holds only
            // the text's own bytes.
            byte[] curBytes = new UTF8Encoding(false).GetBytes(text);

            // Not in a using block: closing the gzip stream also closes this MemoryStream, and
            // ToArray still returns its contents after it is closed.
            MemoryStream ms = new MemoryStream();
            using (GZipOutputStream z = new GZipOutputStream(ms))
            {
                z.Write(curBytes, 0, curBytes.Length);
                z.Flush();
                // Finish writes the remaining deflate data and the gzip trailer; the array
                // returned below is only complete once this has run.
                z.Finish();
                z.Close();

                return ms.ToArray();
            }
        }

        /// <summary>
        /// GZip解压缩
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public string UnGZipText(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return string.Empty;

            ZipConstants.DefaultCodePage = System.Text.Encoding.UTF8.CodePage;

            // StreamReader decodes as UTF-8 by default, matching the encoding GZipText writes.
            using (var ms = new MemoryStream(bytes))
            using (GZipInputStream gZipIn = new GZipInputStream(ms))
            using (var reader = new StreamReader(gZipIn))
                return reader.ReadToEnd();
        }

        #endregion

        #region 压缩指定文件夹下文件

        /// <summary>
        /// 将指定的文件夹进行压缩
        /// </summary>
        /// <param name="filesPath">要进行压缩的文件夹(如：D:\Files)</param>
        /// <param name="zipFilePath">压缩后文件保存路径(如:D:\ZipFiles\MyFiles.zip)</param>
        public void CreateZipFile(string filesPath, string zipFilePath, bool bContainDirFlg = false)
        {
            // Both this check and the empty-folder check throw FileNotFoundException, so callers
            // cannot tell the two cases apart by type.
            if (!Directory.Exists(filesPath))
                throw new FileNotFoundException("源文件夹不存在!");

            // Any existing archive is removed first, so a failure after this point leaves no old
            // archive behind.
            if (File.Exists(zipFilePath))
                File.Delete(zipFilePath);

            // Only files are listed, recursively; empty subfolders produce no entry and do not
            // appear in the archive.
            string[] filenames = Directory.GetFiles(filesPath, "*.*", SearchOption.AllDirectories);
            if (filenames.Length == 0)
                throw new FileNotFoundException("源文件夹下文件不存在!");

            ZipConstants.DefaultCodePage = System.Text.Encoding.UTF8.CodePage;

            //压缩文件为最高压缩率
            using (ZipOutputStream s = new ZipOutputStream(File.Create(zipFilePath)))
            {
                s.SetLevel(9);

                // Each file is streamed into the archive 4096 bytes at a time.
                byte[] buffer = new byte[4096];

                int sumCount = filenames.Length;
                int currentIndex = 0;

                foreach (string file in filenames)
                {
                    // The entry name is the file path with dirPath removed. With filesPath
                    // D:\Files and file D:\Files\a\b.txt, the flag off gives "\a\b.txt"; the flag
                    // on strips the parent D:\ and keeps the folder name, giving "Files\a\b.txt".
                    string dirPath;
                    if (bContainDirFlg)
                        dirPath = Path.GetDirectoryName(filesPath);
                    else
                        dirPath = filesPath;

                    //读取压缩文件(zip文件)，准备要进行压缩的文件  
                    ZipEntry entry = new ZipEntry(file.Replace(dirPath, ""));

                    // Every entry is stamped with the packing time, not the source file's last
                    // write time.
                    entry.DateTime = DateTime.Now;
                    // PutNextEntry closes the previous entry and starts this one, so the bytes
                    // written next belong to it.
                    s.PutNextEntry(entry);

                    using (FileStream fs = File.OpenRead(file))
                    {
                        int sourceBytes;
                        do
                        {
                            // The last Read returns 0, so the loop ends after writing a
                            // zero-length chunk, which adds nothing to the entry.
                            sourceBytes = fs.Read(buffer, 0, buffer.Length);
                            s.Write(buffer, 0, sourceBytes);
                        } while (sourceBytes > 0);
                    }

                    // Counted only after the file is fully written, so a handler sees completed
                    // files only.
                    currentIndex++;

                    //调用Zip压缩进度完成处理方法
                    ZipProgressEvent?.Invoke(currentIndex, sumCount);
                }

                //Finish/Complete the ZIP file creation
                s.Finish();
                // Close also closes the FileStream opened by File.Create, releasing the archive
                // file.
                s.Close();
            }
        }

        /// <summary>
        /// 将指定的文件夹用密码进行压缩
        /// </summary>
        /// <param name="filesPath">要进行压缩的文件夹(如：D:\Files)</param>
        /// <param name="zipFilePath">压缩后文件保存路径(如:D:\ZipFiles\MyFiles.zip)</param>
        /// <param name="password">压缩密码</param>
        public void CreateZipFile(string filesPath, string zipFilePath, string password, bool bContainDirFlg = false)
        {
            // Same flow as the overload without a password; only the password assignment differs.
            if (!Directory.Exists(filesPath))
                throw new FileNotFoundException("源文件夹不存在!");

            if (File.Exists(zipFilePath))
                File.Delete(zipFilePath);

            string[] filenames = Directory.GetFiles(filesPath, "*.*", SearchOption.AllDirectories);
            if (filenames.Length == 0)
                throw new FileNotFoundException("源文件夹下文件不存在!");

            ZipConstants.DefaultCodePage = System.Text.Encoding.UTF8.CodePage;

            using (ZipOutputStream s = new ZipOutputStream(File.Create(zipFilePath)))
            {
                s.SetLevel(9);
                // Set before the first PutNextEntry so that each entry added afterwards is
                // encrypted with this password.
                s.Password = password;

                byte[] buffer = new byte[4096];

                int sumCount = filenames.Length;
                int currentIndex = 0;

                foreach (string file in filenames)
                {
                    string dirPath;
                    if (bContainDirFlg)
                        dirPath = Path.GetDirectoryName(filesPath);
                    else
                        dirPath = filesPath;

                    //读取压缩文件(zip文件)，准备要进行压缩的文件  
                    ZipEntry entry = new ZipEntry(file.Replace(dirPath, ""));

                    entry.DateTime = DateTime.Now;
                    s.PutNextEntry(entry);

                    using (FileStream fs = File.OpenRead(file))
                    {
                        int sourceBytes;
                        do
                        {
                            sourceBytes = fs.Read(buffer, 0, buffer.Length);
                            s.Write(buffer, 0, sourceBytes);
                        } while (sourceBytes > 0);
                    }

                    currentIndex++;

                    //调用Zip压缩进度完成处理方法
                    ZipProgressEvent?.Invoke(currentIndex, sumCount);
                }

                //Finish/Complete the ZIP file creation
                s.Finish();
                s.Close();
            }
        }

        #endregion

        #region 解压缩文件

        /// <summary>
        /// 将压缩文件解压
        /// </summary>
        /// <param name="zipFilePath">zip压缩包的全路径</param>
        /// <param name="strDirPath">解压文件存放路径</param>
        public void UnZipFile(string zipFilePath, string strDirPath)
        {
            // A missing archive throws, while a missing destination folder is simply created.
            if (!File.Exists(zipFilePath))
                throw new FileNotFoundException(string.Format("压缩文件不存在!\r\n压缩文件:[{0}]", Path.GetFileName(zipFilePath)));

            if (!Directory.Exists(strDirPath))
                Directory.CreateDirectory(strDirPath);

            FileInfo fi = new FileInfo(zipFilePath);
            // maxValue is the compressed archive's length and is used only as the second argument
            // passed to UnZipProgressEvent.
            long maxValue = fi.Length;
            long curBytes = 0;

            ZipConstants.DefaultCodePage = System.Text.Encoding.UTF8.CodePage;

            using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                ZipEntry theEntry;

                // Entries are read in sequence from the stream; GetNextEntry returns null after
                // the last one.
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Strips the leading backslash that CreateZipFile leaves in names, so
                    // "\a\b.txt" gives directory "a"; a rooted second argument would make
                    // Path.Combine discard strDirPath.
                    string strDir = Path.GetDirectoryName(theEntry.Name).TrimStart(@"\".ToArray());
                    string strFilePath = strDirPath;
                    // Entries at the archive root have an empty directory and are written straight
                    // into strDirPath.
                    if (!string.IsNullOrEmpty(strDir))
                        strFilePath = Path.Combine(strDirPath, strDir);

                    string fileName = System.IO.Path.GetFileName(theEntry.Name);

                    // Directory entries have no file name and are skipped; folders are created
                    // only when a file needs them.
                    if (!string.IsNullOrWhiteSpace(fileName))
                    {
                        string strTargetPath = System.IO.Path.Combine(strFilePath, fileName);
                        // Entries that resolve outside strDirPath, for example through "..", are
                        // skipped without raising an error.
                        if (!IsUnderFolder(strDirPath, strTargetPath))
                            continue;

                        if (!Directory.Exists(strFilePath))
                            Directory.CreateDirectory(strFilePath);

                        // File.Create overwrites any existing file of the same name.
                        using (FileStream streamWriter = File.Create(strTargetPath))
                        {
                            // 2048 * 512 = 1,048,576 bytes, so each read copies up to 1 MiB of
                            // decompressed data.
                            int size = 2048 * 512;
                            byte[] data = new byte[size];

                            size = s.Read(data, 0, data.Length);

                            while (size > 0)
                            {
                                curBytes += size;

                                streamWriter.Write(data, 0, size);

                                // Progress is raised once per chunk written, after the following
                                // read, with curBytes already including that chunk.
                                size = s.Read(data, 0, data.Length);

                                //调用Zip解压进度完成处理方法
                                UnZipProgressEvent?.Invoke(curBytes, maxValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将带密码的压缩文件解压
        /// </summary>
        /// <param name="zipFilePath">zip压缩包的全路径</param>
        /// <param name="strDirPath">解压文件存放路径</param>
        /// <param name="password">解压密码</param>
        public void UnZipFile(string zipFilePath, string strDirPath, string password)
        {
            // Same flow as the overload without a password, except that the password is set on the
            // input stream.
            if (!File.Exists(zipFilePath))
                throw new FileNotFoundException(string.Format("压缩文件不存在!\r\n压缩文件:[{0}]", Path.GetFileName(zipFilePath)));

            if (!Directory.Exists(strDirPath))
                Directory.CreateDirectory(strDirPath);

            FileInfo fi = new FileInfo(zipFilePath);
            long maxValue = fi.Length;
            long curBytes = 0;

            ZipConstants.DefaultCodePage = System.Text.Encoding.UTF8.CodePage;

            using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                // Set once, before any entry is read, so it applies to every entry in the archive.
                s.Password = password;

                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string strDir = Path.GetDirectoryName(theEntry.Name).TrimStart(@"\".ToArray());
                    string strFilePath = strDirPath;
                    if (!string.IsNullOrEmpty(strDir))
                        strFilePath = Path.Combine(strDirPath, strDir);

                    string fileName = System.IO.Path.GetFileName(theEntry.Name);

                    if (!string.IsNullOrWhiteSpace(fileName))
                    {
                        string strTargetPath = System.IO.Path.Combine(strFilePath, fileName);
                        if (!IsUnderFolder(strDirPath, strTargetPath))
                            continue;

                        if (!Directory.Exists(strFilePath))
                            Directory.CreateDirectory(strFilePath);

                        using (FileStream streamWriter = File.Create(strTargetPath))
                        {
                            int size = 2048 * 512;
                            byte[] data = new byte[size];

                            size = s.Read(data, 0, data.Length);

                            while (size > 0)
                            {
                                curBytes += size;

                                streamWriter.Write(data, 0, size);

                                size = s.Read(data, 0, data.Length);

                                //调用Zip解压进度完成处理方法
                                UnZipProgressEvent?.Invoke(curBytes, maxValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when path resolves inside baseDir. With baseDir C:\out the root
        /// becomes "C:\out\": "C:\out\a\x.txt" passes, "C:\out\..\x.txt" resolves to "C:\x.txt" and
        /// fails, and "C:\outer\x.txt" fails because the root ends with a separator. Case is
        /// ignored.
        /// </summary>
        private static bool IsUnderFolder(string baseDir, string path)
        {
            // Trimming and then adding one separator makes root end with exactly one, whether or
            // not baseDir was given with a trailing slash.
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Extracts the archive named strFileName, located inside strDestPath, into strDestPath
        /// itself, and returns silently when either path is null or empty. strFileFormat is
        /// lowercased, so it must not be null; for ".images" and any other value the target stays
        /// strDestPath.
        /// </summary>
        public void UnZipTransFile(string strFileName, string strDestPath, string strFileFormat)
        {
            // The work runs on the calling thread, so a failed extraction throws to the caller and
            // the files are in place once this returns. Progress events are raised on that thread.
            new Action(() =>
            {
                if (string.IsNullOrEmpty(strDestPath) || string.IsNullOrEmpty(strFileName))
                    return;

                string strFilePath = Path.Combine(strDestPath, strFileName);

                string strNewFilePath = strDestPath;
                if (strFileFormat.ToLower() == ".images")
                    strNewFilePath = strDestPath;

                // Calls the overload without a password.
                this.UnZipFile(strFilePath, strNewFilePath);

            }).Invoke();
        }

        #endregion

        #region 获取文件名

        /// <summary>
        /// Returns the stored entry names in archive order, including directory entries, without
        /// extracting anything; names from CreateZipFile may start with a backslash.
        /// </summary>
        public List<string> GetZipFiles(string zipFile)
        {
            List<string> zipFiles = new List<string>();

            ZipConstants.DefaultCodePage = System.Text.Encoding.UTF8.CodePage;

            using (ZipInputStream s = new ZipInputStream(System.IO.File.OpenRead(zipFile)))
            {
                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    zipFiles.Add(theEntry.Name);
                }
            }

            return zipFiles;
        }

        /// <summary>
        /// Case-insensitive check: ".IMAGES" and ".images" both return true, and every other
        /// extension returns false.
        /// </summary>
        public bool IsUnZipFile(string fileExt)
        {
            bool bIsUnzip = false;

            // ToLower is called on the argument, so a null fileExt throws.
            fileExt = fileExt.ToLower();
            if (fileExt == ".images")
                bIsUnzip = true;

            return bIsUnzip;
        }

        #endregion
    }
}
