using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using SELMELIO.ReleaseUpdate;
using Xunit;

namespace SELMELIO.ReleaseUpdate.Tests
{
    public class ZipHelperTests
    {
        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ru_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ZipsAFolderAndUnzipsItWithProgress()
        {
            string src = NewDir(), dest = NewDir(), zip = Path.Combine(NewDir(), "a.zip");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "beta");

            var helper = new ZipHelper();
            var zipped = new List<int>();
            long lastByte = 0;
            helper.ZipProgressEvent += (i, n) => { zipped.Add(i); Assert.Equal(2, n); };
            helper.UnZipProgressEvent += (cur, sum) => lastByte = cur;

            helper.CreateZipFile(src, zip);
            Assert.Equal(new[] { 1, 2 }, zipped);
            Assert.Equal(2, helper.GetZipFiles(zip).Count);

            helper.UnZipFile(zip, dest);
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(dest, "a.txt")));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(dest, "sub", "b.txt")));
            Assert.Equal(9, lastByte);
        }

        [Fact]
        public void PasswordZipNeedsItsPassword()
        {
            string src = NewDir(), dest = NewDir(), zip = Path.Combine(NewDir(), "p.zip");
            File.WriteAllText(Path.Combine(src, "a.txt"), "secret");
            var helper = new ZipHelper();

            helper.CreateZipFile(src, zip, "pw");
            // A wrong password passes the one-byte ZipCrypto check about once in 256 zips, and the
            // garbage then fails in the inflater with whatever exception it meets.
            Assert.ThrowsAny<Exception>(() => helper.UnZipFile(zip, NewDir(), "wrong"));
            helper.UnZipFile(zip, dest, "pw");
            Assert.Equal("secret", File.ReadAllText(Path.Combine(dest, "a.txt")));
        }

        [Fact]
        public void UnzipSkipsEntriesThatLeaveTheTargetFolder()
        {
            string root = NewDir(), dest = Path.Combine(root, "out"), zip = Path.Combine(root, "slip.zip");
            using (var s = new ZipOutputStream(File.Create(zip)))
            {
                foreach (string name in new[] { "../evil.txt", "ok.txt" })
                {
                    s.PutNextEntry(new ZipEntry(name));
                    s.Write(new byte[] { 65 }, 0, 1);
                }
            }

            new ZipHelper().UnZipFile(zip, dest);

            Assert.True(File.Exists(Path.Combine(dest, "ok.txt")));
            Assert.False(File.Exists(Path.Combine(root, "evil.txt")));
        }

        [Fact]
        public void UnZipTransFileHasTheFilesOutOrThrowsWhenItReturns()
        {
            string src = NewDir(), dest = NewDir();
            File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
            var helper = new ZipHelper();
            helper.CreateZipFile(src, Path.Combine(dest, "a.images"));

            Assert.Throws<FileNotFoundException>(() => helper.UnZipTransFile("none.images", dest, ".images"));
            helper.UnZipTransFile("a.images", dest, ".images");
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(dest, "a.txt")));
        }

        [Fact]
        public void GZipTextRoundTripsAndMapsEmptyInput()
        {
            var helper = new ZipHelper();
            Assert.Equal("电子课本 text", helper.UnGZipText(helper.GZipText("电子课本 text")));
            Assert.Null(helper.GZipText(""));
            Assert.Equal(string.Empty, helper.UnGZipText(null));
        }

        [Fact]
        public void CreateZipFileRefusesAnEmptyOrMissingFolder()
        {
            var helper = new ZipHelper();
            string zip = Path.Combine(NewDir(), "e.zip");
            Assert.Throws<FileNotFoundException>(() => helper.CreateZipFile(NewDir(), zip));
            Assert.Throws<FileNotFoundException>(() => helper.CreateZipFile(Path.Combine(NewDir(), "none"), zip));
        }
    }
}
