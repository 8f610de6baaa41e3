using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using SELMELIO.Utilities;
using Xunit;

namespace SELMELIO.Utilities.Tests
{
    public class ZipHelperTests
    {
        /// <summary>
        /// Each call makes a new, randomly named folder under the temp path, so tests never share
        /// files. Nothing deletes these folders.
        /// </summary>
        internal static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ut_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ZipsAFolderAndUnzipsItWithProgress()
        {
            // The archive goes in a folder of its own, outside src, so zipping src cannot pick up
            // the archive being written.
            string src = NewDir(), dest = NewDir(), zip = Path.Combine(NewDir(), "a.zip");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "beta");
            File.WriteAllText(Path.Combine(src, "c.log"), "gamma");

            var helper = new ZipHelper();
            var zipped = new List<int>();
            var unzipped = new List<long>();
            // The zip callback counts files from 1 to n. Here n is 3: a.txt, c.log and sub/b.txt.
            helper.ZipProgressEvent += (i, n) => { zipped.Add(i); Assert.Equal(3, n); };
            // The unzip total is the archive's length in bytes, not the number of entries.
            helper.UnZipProgressEvent += (cur, sum) => { unzipped.Add(cur); Assert.Equal(new FileInfo(zip).Length, sum); };

            helper.CreateZipFile(src, zip, true);
            Assert.Equal(new[] { 1, 2, 3 }, zipped);
            // Entry names use '/' as the separator whatever the platform.
            Assert.Contains("sub/b.txt", helper.GetZipFiles(zip));

            helper.UnZipFile(zip, dest);
            Assert.Equal("beta", File.ReadAllText(Path.Combine(dest, "sub", "b.txt")));
            // One unzip progress call per entry, three in all.
            Assert.Equal(3, unzipped.Count);

            // A format filter and a flat (top folder only) search.
            helper.CreateZipFileAsFormat(src, zip, "*.txt");
            // The second zip replaces the archive at the same path. c.log fails the filter and
            // sub/b.txt sits below the top folder, so only a.txt is left.
            Assert.Equal(new List<string> { "a.txt" }, helper.GetZipFiles(zip));
        }

        [Fact]
        public void PasswordZipUnzipsWithItsPasswordOnly()
        {
            string src = NewDir(), dest = NewDir(), wrong = NewDir(), zip = Path.Combine(NewDir(), "p.zip");
            File.WriteAllText(Path.Combine(src, "a.txt"), "secret");
            var helper = new ZipHelper();

            helper.CreateZipFile(src, zip, "pw");
            // A wrong password writes nothing and raises no exception out of UnZipFile.
            helper.UnZipFile(zip, wrong, "bad");
            helper.UnZipFile(zip, dest, "pw");

            Assert.False(File.Exists(Path.Combine(wrong, "a.txt")));
            Assert.Equal("secret", File.ReadAllText(Path.Combine(dest, "a.txt")));
        }

        [Fact]
        public void UnzipStopsAtAnEntryThatLeavesTheTargetFolder()
        {
            string root = NewDir(), dest = Path.Combine(root, "out"), zip = Path.Combine(root, "slip.zip");
            // The archive is written by hand because ZipHelper would not produce an entry named
            // "../evil.txt", which resolves outside dest.
            using (var s = new ZipOutputStream(File.Create(zip)))
            {
                foreach (string name in new[] { "../evil.txt", "ok.txt" })
                {
                    s.PutNextEntry(new ZipEntry(name));
                    s.Write(new byte[] { 65 }, 0, 1);
                }
            }

            new ZipHelper().UnZipFile(zip, dest);

            Assert.False(File.Exists(Path.Combine(root, "evil.txt")));
            // ok.txt comes after the bad entry. Its absence shows the extraction stops there
            // instead of skipping the entry.
            Assert.False(File.Exists(Path.Combine(dest, "ok.txt")));
        }

        [Fact]
        public void GZipTextRoundTrips()
        {
            var helper = new ZipHelper();
            Assert.Equal("电子课本 text", helper.UnGZipText(helper.GZipText("电子课本 text")));
            // Bytes that are not gzip give an empty string rather than an exception.
            Assert.Equal(string.Empty, helper.UnGZipText(new byte[] { 1, 2, 3 }));
        }
    }
}
