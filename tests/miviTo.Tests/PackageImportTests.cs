using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using lantevan.sdk.reader.Common.Package;
using lantevan.sdk.utility.Package;
using miviTo.View;
using SELMELIO.CalveNix;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.Utilities;
using Xunit;

namespace miviTo.Tests
{
    /// <summary>
    /// Course package import (ImportWin's work) on a temporary package laid out as the reader's
    /// export makes it: the header, then a zip of SdkDirectory-relative files and the tables.
    /// </summary>
    public class PackageImportTests : IDisposable
    {
        /// <summary>
        /// A fresh root per test instance, so tests never share package or database files.
        /// </summary>
        private readonly string mRoot = Path.Combine(Path.GetTempPath(), "mivito_" + Guid.NewGuid().ToString("N"));

        public PackageImportTests()
        {
            Directory.CreateDirectory(mRoot);
        }

        public void Dispose()
        {
            // Cleared first so no later test reuses a connection to the database file deleted
            // below.
            SQLiteHelper.SqliteConn = null;
            // A failed delete is ignored so cleanup never fails the test.
            try { Directory.Delete(mRoot, true); } catch { }
        }

        private string MakePackage(PackageMeta meta)
        {
            string source = Path.Combine(mRoot, "source");
            string pdf = Path.Combine(source, "Data", "AESENC", "pub_cloud", "41", meta.BookId, meta.BookId + ".pdf");
            Directory.CreateDirectory(Path.GetDirectoryName(pdf));
            File.WriteAllText(pdf, "pdf");
            // The tables go under Temp/CourseExport/<PkgId>; the import is expected to remove that
            // folder once loaded.
            string tableRel = Path.Combine("Temp", "CourseExport", meta.PkgId);
            var tables = new DirectoryInfo(Path.Combine(source, tableRel));
            tables.SaveTableData(new TextbookModel { ID = meta.BookId, Name = "语文" });
            tables.SaveTableData(new List<ChaptersModel>
            {
                new ChaptersModel { ID = "c1", TbId = meta.BookId, Name = "一", StartIndex = "3" },
                new ChaptersModel { ID = "c2", TbId = meta.BookId, Name = "二", StartIndex = "9" },
                new ChaptersModel { ID = "c3", TbId = meta.BookId, Name = "三", StartIndex = "15" }
            });
            string package = Path.Combine(mRoot, "course" + PackageMeta.Ext);
            // PackageStream carries the header and the zip follows through it; the file is only
            // complete once this block disposes it.
            using (var output = new PackageStream(File.OpenWrite(package), meta))
            {
                DotZipHelper.CompressMulti(new List<Tuple<string, string>>
                {
                    Tuple.Create(pdf, Path.GetDirectoryName(pdf).Substring(source.Length + 1)),
                    Tuple.Create(tables.FullName, tableRel)
                }, output);
            }
            return package;
        }

        [Fact]
        public void APackagesFilesAndChaptersAreImportedAndItsChaptersComeInItsOrder()
        {
            // ChapterId lists c2 before c1, unlike the table order; status.Chapters must follow
            // it, while all three chapters still reach the table.
            var meta = new PackageMeta { BookId = "bk1", ChapterId = "c2,c1", UserId = "u1", PkgId = Guid.NewGuid().ToString("N"), Version = 1 };
            string package = MakePackage(meta);
            string target = Path.Combine(mRoot, "client") + Path.DirectorySeparatorChar;
            SdkConstants.SdkDirectory = target;
            SQLiteHelper.SqliteConn = new SQLiteConnection(Path.Combine(mRoot, "client.s3db"));

            ImportStatus status = new ImportContext().Import(package);

            Assert.Equal(ActionState.Completed, status.State);
            Assert.Equal("bk1", status.Meta.BookId);
            Assert.Equal(new[] { "c2", "c1" }, status.Chapters.Select(c => c.ID));
            // c2's StartIndex "9" shows the first entry is the chapter named first in ChapterId.
            Assert.Equal("9", status.Chapters[0].StartIndex);
            Assert.True(File.Exists(Path.Combine(target, "Data", "AESENC", "pub_cloud", "41", "bk1", "bk1.pdf")));
            Assert.Equal(3, new ChaptersDataAccess().GetLstChaptersByTbId("bk1").Count);
            Assert.False(Directory.Exists(Path.Combine(target, "Temp", "CourseExport", meta.PkgId)));
        }

        [Fact]
        public void AFileThatIsNoPackageFails()
        {
            string file = Path.Combine(mRoot, "other" + PackageMeta.Ext);
            File.WriteAllText(file, "not a package");
            SdkConstants.SdkDirectory = Path.Combine(mRoot, "client") + Path.DirectorySeparatorChar;

            var status = new ImportContext().Import(file);

            Assert.Equal(ActionState.Failure, status.State);
            // A file with no valid header fails without any chapters.
            Assert.Null(status.Chapters);
        }
    }
}
