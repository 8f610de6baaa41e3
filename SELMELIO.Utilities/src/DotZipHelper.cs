using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// Zip packing and unpacking over DotNetZip, with an optional password (AES-256 when set).
    /// </summary>
    public static class DotZipHelper
    {
        /// <summary>
        /// Packs files and folders into <paramref name="zipFile"/>: a folder goes in with its contents
        /// at the archive root, a file by its name. With <paramref name="isCopy"/> the sources are
        /// left in place; otherwise packed sources are deleted.
        /// </summary>
        public static void CompressMulti(List<string> paths, string zipFile, string password = "", bool isCopy = true)
        {
            using (var zip = NewZip(password))
            {
                foreach (var path in paths)
                {
                    if (Directory.Exists(path))
                    {
                        zip.AddDirectory(path, string.Empty);
                    }
                    else if (File.Exists(path))
                    {
                        zip.AddFile(path, string.Empty);
                    }
                }
                zip.Save(zipFile);
            }
            if (!isCopy)
            {
                foreach (var path in paths)
                {
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                    else if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
            }
        }

        /// <summary>Packs files and folders; the paths are kept when <paramref name="isCopy"/> is true.</summary>
        public static void CompressMulti(List<string> paths, string zipFile, bool isCopy)
        {
            CompressMulti(paths, zipFile, string.Empty, isCopy);
        }

        /// <summary>
        /// Packs each (path, folder in the archive) pair into <paramref name="output"/>: a file goes
        /// into its folder, a folder's contents under it. The stream is left open.
        /// </summary>
        public static void CompressMulti(List<Tuple<string, string>> files, Stream output, string password = "")
        {
            using (var zip = NewZip(password))
            {
                foreach (var item in files)
                {
                    if (Directory.Exists(item.Item1))
                    {
                        zip.AddDirectory(item.Item1, item.Item2 ?? string.Empty);
                    }
                    else if (File.Exists(item.Item1))
                    {
                        zip.AddFile(item.Item1, item.Item2 ?? string.Empty);
                    }
                }
                zip.Save(output);
            }
        }

        /// <summary>Unpacks a zip file into <paramref name="targetDir"/>, overwriting or keeping existing files.</summary>
        public static void Decompression(string zipFile, string targetDir, bool overwrite, string password = "")
        {
            using (var stream = File.OpenRead(zipFile))
            {
                Decompression(stream, targetDir, overwrite, null, password);
            }
        }

        /// <summary>
        /// Unpacks a zip stream into <paramref name="targetDir"/>; <paramref name="progress"/> gets the
        /// share done (0-100) after each entry.
        /// </summary>
        public static void Decompression(Stream zipStream, string targetDir, bool overwrite, Action<int> progress, string password)
        {
            Extract(zipStream, targetDir, null, password, overwrite, progress);
        }

        /// <summary>Unpacks a zip stream into <paramref name="targetDir"/>, overwriting or keeping existing files.</summary>
        public static void Decompression(Stream zipStream, string targetDir, bool overwrite = true, string password = null)
        {
            Extract(zipStream, targetDir, null, password, overwrite, null);
        }

        /// <summary>
        /// Unpacks only the entries under <paramref name="entryFolder"/> (e.g. "cartTool/"), without
        /// that prefix, into <paramref name="targetDir"/>, overwriting existing files.
        /// </summary>
        public static void Decompression(Stream zipStream, string targetDir, string entryFolder, string password, Action<int> progress = null)
        {
            Extract(zipStream, targetDir, entryFolder, password, true, progress);
        }

        private static ZipFile NewZip(string password)
        {
            var zip = new ZipFile(System.Text.Encoding.UTF8) { UseZip64WhenSaving = Zip64Option.AsNecessary };
            if (!string.IsNullOrEmpty(password))
            {
                zip.Password = password;
                zip.Encryption = EncryptionAlgorithm.WinZipAes256;
            }
            return zip;
        }

        private static void Extract(Stream zipStream, string targetDir, string entryFolder, string password, bool overwrite, Action<int> progress)
        {
            string root = Path.GetFullPath(targetDir);
            Directory.CreateDirectory(root);
            using (var zip = ZipFile.Read(zipStream, new ReadOptions { Encoding = System.Text.Encoding.UTF8 }))
            {
                int done = 0;
                foreach (var entry in zip.Entries)
                {
                    done++;
                    string name = entry.FileName.Replace('\\', '/');
                    if (!string.IsNullOrEmpty(entryFolder))
                    {
                        if (!name.StartsWith(entryFolder, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        name = name.Substring(entryFolder.Length);
                    }
                    if (name.Length == 0)
                    {
                        continue;
                    }
                    string dest = Path.GetFullPath(Path.Combine(root, name));
                    if (!dest.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new IOException("Zip entry outside the target folder: " + entry.FileName);
                    }
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(dest);
                    }
                    else if (overwrite || !File.Exists(dest))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(dest));
                        using (var output = File.Create(dest))
                        {
                            if (string.IsNullOrEmpty(password))
                            {
                                entry.Extract(output);
                            }
                            else
                            {
                                entry.ExtractWithPassword(output, password);
                            }
                        }
                    }
                    progress?.Invoke(done * 100 / Math.Max(1, zip.Entries.Count));
                }
            }
        }
    }
}
