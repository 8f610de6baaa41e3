/*
 * Compresses and decompresses data in three ways: gzip of strings in memory, zip archives built
 * from a file or folder with SharpZipLib, and extraction with SharpZipLib or, for password
 * archives, with Ionic.Zip. Every extraction path resolves each entry through
 * GetEntryPathInDirectory, which throws when an entry would land outside the destination folder.
 * Archive creation and password-less extraction report progress through the two events, whose
 * handlers are kept in the instance fields zipHandle and unzipHandle. Most methods catch and log
 * failures through LogHelper instead of throwing, so a caller learns of an error only from the
 * log, UnZip's -1 or UnGZipText's empty result.
 */
using ICSharpCode.SharpZipLib.Zip;
using SELMELIO.Logs;
using SELMELIO.ReleaseUpdate;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;

namespace SELMELIO.Utilities
{
    public class ZipHelper
    {
        #region Instance

        static ZipHelper instance = new ZipHelper();

        #endregion

        #region Event

        //圧縮の件数通知
        ZipProgressHandle zipHandle;
        /// <summary>
        /// Raised once per file added by either archive-creation method, with the 1-based count
        /// done and the total, e.g. (1,3), (2,3), (3,3) for three files.
        /// </summary>
        public event ZipProgressHandle ZipProgressEvent
        {
            add
            {
                zipHandle += value;
            }
            remove
            {
                zipHandle -= value;
            }
        }

        //解凍の件数通知
        UnZipProgressHandle unzipHandle;
        /// <summary>
        /// Raised by the password-less UnZipFile after each file entry, with bytes read from the
        /// archive file so far and its total length.
        /// </summary>
        public event UnZipProgressHandle UnZipProgressEvent
        {
            add
            {
                unzipHandle += value;
            }
            remove
            {
                unzipHandle -= value;
            }
        }

        #endregion

        //字符列をzip圧縮
        public byte[] GZipText(string text)
        {
            // Gzips the text as UTF-8, because StreamWriter(Stream) defaults to UTF-8, and
            // UnGZipText decodes with that encoding.
            byte[] ReturnBytes = null;

            MemoryStream OutputStream = new System.IO.MemoryStream();
            GZipStream compressionStream = new GZipStream(OutputStream, CompressionMode.Compress);
            System.IO.StreamWriter writer = new System.IO.StreamWriter(compressionStream);

            writer.Write(text);
            // Closing the writer closes the gzip stream, which writes the gzip trailer, so ToArray
            // must come after this or the bytes would be incomplete; ToArray still works on the
            // closed MemoryStream.
            writer.Close();
            ReturnBytes = OutputStream.ToArray();
            OutputStream.Close();

            return ReturnBytes;
        }

        //字符列をunzip圧縮
        public string UnGZipText(byte[] bytes)
        {
            MemoryStream stream = null;
            GZipStream compressedStream = null;
            string Result = string.Empty;
            byte[] buffer = new byte[1024];

            try
            {
                int count = 0;
                stream = new System.IO.MemoryStream(bytes);
                compressedStream = new GZipStream(stream, CompressionMode.Decompress);

                using (MemoryStream resultStream = new MemoryStream())
                {
                    int size = 0;
                    // Reads the decompressed data in 1024-byte chunks until Read returns 0,
                    // counting the total bytes for the log line below.
                    while (true)
                    {
                        size = compressedStream.Read(buffer, 0, 1024);

                        if (size > 0)
                        {
                            count = count + size;
                            resultStream.Write(buffer, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }

                    Result = Encoding.UTF8.GetString(resultStream.ToArray());
                }

                LogHelper.Instance.Info("圧縮された文字列を取り出した件数は「" + count + "」");

            }
            catch (IOException e)
            {
                // Only IOException is caught, so Result stays empty and is returned; other
                // exceptions, e.g. from a null byte array, reach the caller after the finally
                // block.
                LogHelper.Instance.Error("圧縮された文字列を取り出す処理でエラーが発生しました。 : Msg has problem.  " + e.Message + System.Environment.NewLine + "StackTrace: " + e.StackTrace);
            }
            finally
            {
                if (compressedStream != null)
                {
                    compressedStream.Dispose();
                }

                if (stream != null)
                {
                    stream.Dispose();
                }
            }

            return Result;
        }

        //zipファイルを作成する
        public void CreateZipFile(string filesPath, string zipFilePath, bool bContainDirFlg = false)
        {
            // Passes "*.*" as the search pattern, so every file in the folder is included.
            CreateZipFileAsFormat(filesPath, zipFilePath, "*.*", bContainDirFlg);
        }

        //指定　形式　のファイルを圧縮
        public void CreateZipFileAsFormat(string filesPath, string zipFilePath, string fileFormat = "*.*", bool bContainDirFlg = false)
        {
            // A missing source is logged at Info level and the method returns without creating an
            // archive or throwing.
            if (!Directory.Exists(filesPath) && !File.Exists(filesPath))
            {
                LogHelper.Instance.Info(string.Format("「{0}」が存在しません。", filesPath));

                return;
            }

            try
            {
                string[] files;
                string basePath;

                if (Directory.Exists(filesPath))
                {
                    // fileFormat is a Directory.GetFiles search pattern such as "*.txt"; with
                    // bContainDirFlg the search descends into subfolders.
                    files = Directory.GetFiles(filesPath, fileFormat, bContainDirFlg ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    basePath = filesPath;
                }
                else
                {
                    files = new string[] { filesPath };
                    // GetDirectoryName returns null for a root path, so the empty string keeps the
                    // Substring below from failing.
                    basePath = Path.GetDirectoryName(filesPath) ?? string.Empty;
                }

                using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipFilePath)))
                {
                    // Level 6 on SharpZipLib's 0–9 scale balances size against speed.
                    zipStream.SetLevel(6);

                    byte[] buffer = new byte[4096];

                    for (int i = 0; i < files.Length; i++)
                    {
                        // Makes the entry name relative to basePath, e.g. basePath "C:\data" and
                        // file "C:\data\sub\a.txt" give "\sub\a.txt", trimmed to "sub\a.txt";
                        // CleanName then turns it into the zip form "sub/a.txt".
                        string entryName = files[i].Substring(basePath.Length).TrimStart('\\', '/');

                        ZipEntry entry = new ZipEntry(ZipEntry.CleanName(entryName));
                        // Stamps each entry with the time of archiving, not the source file's
                        // modification time.
                        entry.DateTime = DateTime.Now;
                        zipStream.PutNextEntry(entry);

                        using (FileStream fs = File.OpenRead(files[i]))
                        {
                            int size;
                            while ((size = fs.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                zipStream.Write(buffer, 0, size);
                            }
                        }

                        zipStream.CloseEntry();

                        if (zipHandle != null)
                        {
                            zipHandle(i + 1, files.Length);
                        }
                    }

                    // Finish writes the archive's central directory; leaving the using block then
                    // closes the file opened by File.Create, which replaced any existing archive.
                    zipStream.Finish();
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("アーカイブ「" + zipFilePath + "」を作成することは失敗しました。 : Msg has problem.  " + e.Message + System.Environment.NewLine + "StackTrace: " + e.StackTrace);
            }
        }

        //pass付きzipファイルを作成する
        public void CreateZipFile(string filesPath, string zipFilePath, string password, bool bContainDirFlg = false)
        {
            if (!Directory.Exists(filesPath) && !File.Exists(filesPath))
            {
                LogHelper.Instance.Info(string.Format("「{0}」が存在しません。", filesPath));

                return;
            }

            try
            {
                string[] files;
                string basePath;

                if (Directory.Exists(filesPath))
                {
                    files = Directory.GetFiles(filesPath, "*.*", bContainDirFlg ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    basePath = filesPath;
                }
                else
                {
                    files = new string[] { filesPath };
                    basePath = Path.GetDirectoryName(filesPath) ?? string.Empty;
                }

                using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipFilePath)))
                {
                    zipStream.SetLevel(6);
                    // Set before the first PutNextEntry so every entry added after this is
                    // encrypted with the password.
                    zipStream.Password = password;

                    byte[] buffer = new byte[4096];

                    for (int i = 0; i < files.Length; i++)
                    {
                        string entryName = files[i].Substring(basePath.Length).TrimStart('\\', '/');

                        ZipEntry entry = new ZipEntry(ZipEntry.CleanName(entryName));
                        entry.DateTime = DateTime.Now;
                        zipStream.PutNextEntry(entry);

                        using (FileStream fs = File.OpenRead(files[i]))
                        {
                            int size;
                            while ((size = fs.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                zipStream.Write(buffer, 0, size);
                            }
                        }

                        zipStream.CloseEntry();

                        if (zipHandle != null)
                        {
                            zipHandle(i + 1, files.Length);
                        }
                    }

                    zipStream.Finish();
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("アーカイブ「" + zipFilePath + "」を作成することは失敗しました。 : Msg has problem.  " + e.Message + System.Environment.NewLine + "StackTrace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Unzips the archive fileName in the folder path into destDir: 0 when done, -1 when the
        /// archive is missing or unreadable.
        /// </summary>
        public int UnZip(string path, string destDir, string fileName)
        {
            string zipFile = Path.Combine(path, fileName);
            try
            {
                // ZipFile reads the archive's central directory, so entries are enumerated from it
                // rather than read one after another.
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipFile))
                {
                    foreach (ZipEntry entry in zip)
                    {
                        // Resolved before the IsDirectory check so directory entries are also held
                        // inside destDir.
                        string entryPath = GetEntryPathInDirectory(destDir, entry.Name);
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(entryPath);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                        using (var input = zip.GetInputStream(entry))
                        using (var output = File.Create(entryPath))
                        {
                            // File.Create overwrites an existing file of the same name; this
                            // method raises no progress event.
                            input.CopyTo(output);
                        }
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("UnZip " + zipFile + ": " + e.Message);
                return -1;
            }
        }

        //解凍パスなしモード
        public void UnZipFile(string zipFilePath, string strDirPath)
        {
            ZipInputStream stream = null;

            // A blank destination is logged and skipped before the archive is opened.
            if (string.IsNullOrWhiteSpace(strDirPath))
            {
                LogHelper.Instance.Info(string.Format("解凍先パス「{0}」が", strDirPath));

                return;
            }

            try
            {
                // fileStream is kept so its Position can measure progress; it is released through
                // stream's Dispose in the finally block, since ZipInputStream owns its base stream
                // by default.
                FileStream fileStream = File.OpenRead(zipFilePath);
                stream = new ZipInputStream(fileStream);

                long sumCountByte = fileStream.Length;
                byte[] buffer = new byte[4096];

                ZipEntry entry;
                // GetNextEntry walks the archive sequentially by local headers, returning null
                // after the last entry.
                while ((entry = stream.GetNextEntry()) != null)
                {
                    string entryPath = GetEntryPathInDirectory(strDirPath, entry.Name);

                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(entryPath);
                        continue;
                    }

                    string dirPath = Path.GetDirectoryName(entryPath);
                    if (!string.IsNullOrEmpty(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    using (FileStream fs = File.Create(entryPath))
                    {
                        int size;
                        // Read returns only the current entry's data and yields 0 at its end, so
                        // each file gets exactly its own bytes.
                        while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fs.Write(buffer, 0, size);
                        }
                    }

                    if (unzipHandle != null)
                    {
                        // Position counts compressed bytes consumed from the archive file, so the
                        // event gives a byte ratio, not an entry count.
                        long currentByte = fileStream.Position;
                        unzipHandle(currentByte, sumCountByte);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("アーカイブ「" + zipFilePath + "」を解凍することは失敗しました。 : Msg has problem.  " + e.Message + System.Environment.NewLine + "StackTrace: " + e.StackTrace);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        //passありモード
        public void UnZipFile(string zipFilePath, string strDirPath, string password)
        {
            try
            {
                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zipFilePath))
                {
                    zip.Password = password;

                    foreach (var item in zip.Entries)
                    {
                        // The result is discarded: the call runs only for its check, throwing for
                        // any entry outside strDirPath before ExtractAll writes anything.
                        GetEntryPathInDirectory(strDirPath, item.FileName);
                    }

                    // Existing files in the destination are replaced without prompting.
                    zip.ExtractAll(strDirPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                }
            }
            catch (Ionic.Zip.BadPasswordException e)
            {
                // A wrong or missing password is logged with its own message and the method
                // returns; any other failure falls to the general handler below.
                LogHelper.Instance.Error("アーカイブ「" + zipFilePath + "」を解凍することは失敗しました。 : Msg has problem: " + e.Message + "　この場合、きっと「" + zipFilePath + "」はパス付き圧縮であるから、「" + strDirPath + "」の解凍が「埋め込みモード」しかできないので、処理が終了されました。");
                return;
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("アーカイブ「" + zipFilePath + "」を解凍することは失敗しました。 : Msg has problem.  " + e.Message + System.Environment.NewLine + "StackTrace: " + e.StackTrace);
            }
        }

        //エントリの展開先パスを取得（解凍先フォルダ内に限る）
        private static string GetEntryPathInDirectory(string strDirPath, string entryName)
        {
            // Normalizes the destination and appends a separator, e.g. "C:\out" becomes "C:\out\",
            // so "C:\outside\x" cannot pass the prefix test.
            string basePath = Path.GetFullPath(strDirPath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            // GetFullPath collapses ".." segments and Combine returns an absolute entryName
            // unchanged, e.g. "../x.txt" resolves to "C:\x.txt", which fails both tests, while
            // "a/b.txt" gives "C:\out\a\b.txt" and passes.
            string entryPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            // The second test admits an entry that resolves to the folder itself, such as "."
            // giving "C:\out", whose path plus a separator equals basePath.
            if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(entryPath + Path.DirectorySeparatorChar, basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException(string.Format("エントリ「{0}」は解凍先フォルダの外を指しています。", entryName));
            }

            return entryPath;
        }

        //解凍
        public void UnZipTransFile(string strFileName, string strDestPath, string strFileFormat)
        {
            try
            {
                System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Start();

                // Runs the password-less extraction; that method logs its own errors, so this
                // catch sees only failures from the timing and logging.
                UnZipFile(strFileName, strDestPath);

                stopWatch.Stop();

                System.TimeSpan ts = stopWatch.Elapsed;

                // Logs the Minutes, Seconds and Milliseconds components of the elapsed TimeSpan,
                // e.g. 1 h 2 min 3.5 s logs as 2分3秒500ミリ.
                LogHelper.Instance.Info(string.Format("    ====> stopWatch : 処理時間 :{0}分{1}秒{2}ミリ 秒",
                    ts.Minutes.ToString(),
                    ts.Seconds.ToString(),
                    ts.Milliseconds.ToString()));
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("アーカイブ「" + strFileName + "」を解凍することは失敗しました。 : Msg has problem.  " + e.Message + System.Environment.NewLine + "StackTrace: " + e.StackTrace);
            }
        }

        //解凍スレッド
        public void UnZipTransFileAsSync(string strFileName, string strDestPath, string strFileFormat)
        {
            // A new Thread is a foreground thread by default, so the process keeps running until
            // extraction ends; callers learn of progress only through UnZipProgressEvent and the
            // log.
            Thread thread = new Thread(() => UnZipTransFile(strFileName, strDestPath, strFileFormat));

            thread.Start();
        }

        public List<string> GetZipFiles(string zipFile)
        {
            List<string> lstFiles = new List<string>();

            // Unlike the other methods, errors reading the archive are not caught here and reach
            // the caller; directory entries are listed as well.
            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zipFile))
            {
                foreach (var item in zip.Entries)
                {
                    lstFiles.Add(item.FileName);
                }
            }

            return lstFiles;
        }

        public bool IsUnZipFile(string fileExt)
        {
            bool bFlag = false;

            // Matching uses exact, case-sensitive string comparison, so fileExt must include the
            // leading dot, and ".ZIP" returns false.
            var lst = new List<string>(){".zip", ".rar", ".7z", ".z", ".cbz",
						".arj", ".cab", ".lha", ".lzh", ".tar", ".dll",".gz",
						".cbr",
						".gz", ".tar", ".gzip", ".tarball"
					};

            if (lst.Contains(fileExt))
            {
                bFlag = true;
            }

            return bFlag;
        }
    }
}
