using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Common.Package;
using lantevan.sdk.reader.Lesson.Extensions;
using lantevan.sdk.utility.Package;
using Ionic.Zip;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.Utilities;
using Xunit;

namespace lantevan.sdk.reader.Tests.Packages
{
    /// <summary>The two exports: a chapter's courseware package and a book's course package.</summary>
    [Collection("reader store")]
    public class PackageExportTests
    {
        private readonly PackagesFixture mStore;

        public PackageExportTests(PackagesFixture store)
        {
            mStore = store;
        }

        private static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        [Fact]
        public void ACoursewarePackageHoldsThePasswordZipBehindItsKeyHeadAndImportsBack()
        {
            mStore.SetText("/textbook/tById.json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"ex_rely\":\"0\"}}");
            // The book where the reader keeps and opens its books.
            Write(Path.Combine(LantevanPathHelper.GetAesEncPath("ThirdReferences", "xp-book"), "xp-book" + SdkConstants.PDF_SUFFIX), "pdf");
            Write(Path.Combine(LantevanPathHelper.GetDataFolderPath("10", "xp-book"), "1001.jpg"), "cover");
            Write(Path.Combine(LantevanPathHelper.GetDataCommonDir("20"), "search.js"), "dict");
            var data = new CoursewareMainData
            {
                Id = "xp", Title = "lesson", TextbookId = "xp-book", ChapterId = "c1",
                CourseWareResources = new System.Collections.ObjectModel.ObservableCollection<CoursewarePageGroup>
                {
                    new CoursewarePageGroup { Id = "g", GroupName = "exported", Pages = new System.Collections.ObjectModel.ObservableCollection<CoursewarePageData>() }
                }
            };
            var package = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xze");

            Assert.True(data.Export(package));

            var bytes = File.ReadAllBytes(package);
            var keyLength = Array.IndexOf(bytes, (byte)0);
            Assert.True(keyLength > 0 && keyLength < 4096);
            Assert.True(bytes.Skip(keyLength).Take(4096 - keyLength).All(b => b == 0));
            var password = new EncryptorHelper().StringDecrypt(Encoding.UTF8.GetString(bytes, 0, keyLength));
            Assert.Equal("u1--xlp100&&PACKAGE_PASSWORD_SALT", password);
            using (var zip = ZipFile.Read(new MemoryStream(bytes, 4096, bytes.Length - 4096)))
            {
                Assert.True(zip.Entries.Single(e => e.FileName.EndsWith("xlp100.xc")).UsesEncryption);
                Assert.Contains(zip.Entries, e => e.FileName.EndsWith("xp-book" + SdkConstants.PDF_SUFFIX));
            }

            Directory.Delete(LantevanPathHelper.GetAesEncPath("ThirdReferences", "xp-book"), true);
            var imported = PackageImportExtensions.Import(package, "u1");
            Assert.Equal("exported", imported.CourseWareResources.Single().GroupName);
            Assert.Equal("pdf", File.ReadAllText(Path.Combine(LantevanPathHelper.GetAesEncPath("ThirdReferences", "xp-book"), "xp-book" + SdkConstants.PDF_SUFFIX)));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ABooksCoursePackageStartsWithItsMetaAndCarriesTheChaptersData(bool longerTempFileLeftOver)
        {
            mStore.SetText("/textbook/tById.json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"ex_rely\":\"0\"}}");
            SQLiteHelper.SqliteConn.InsertOrReplace(new ChaptersModel { ID = "lc-c1", TbId = "lc-book", Name = "one" });
            SQLiteHelper.SqliteConn.InsertOrReplace(new TransferTextbookModel { ID = "lc-book", TextBookId = "lc-book", UserID = "u1", Name = "book" });
            Write(Path.Combine(LantevanPathHelper.GetAesEncPath("ThirdReferences", "lc-book"), "lc-book" + SdkConstants.PDF_SUFFIX), "pdf");
            var package = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + PackageMeta.Ext);
            if (longerTempFileLeftOver)
                File.WriteAllBytes(package + ".tmppkg", Enumerable.Repeat((byte)0xFF, 1 << 20).ToArray());
            var states = new List<ActionStatus>();
            var done = new ManualResetEventSlim();
            var export = new ExportContext
            {
                OnStateChange = s => { states.Add(s); if (s.State != ActionState.InProgress) done.Set(); }
            };

            export.ExportAsync("lc-book", new List<string> { "lc-c1" }, package,
                new ExportContextParas { NeedSyncFavorites = false, NeedSyncTopics = false, NeedCheckUserData = false }, CancellationToken.None);

            Assert.True(done.Wait(30000));
            Assert.Equal(ActionState.Completed, states.Last().State);
            Assert.True(new FileInfo(package).Length < 1 << 20);
            using (var stream = new PackageStream(File.OpenRead(package)))
            {
                Assert.Equal("lc-book", stream.Meta.BookId);
                Assert.Equal("lc-c1", stream.Meta.ChapterId);
                Assert.Equal("u1", stream.Meta.UserId);
                var unpacked = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                DotZipHelper.Decompression(stream, unpacked, true, null, string.Empty);
                Assert.Equal("pdf", File.ReadAllText(Path.Combine(unpacked, "Data", "AESENC", "pub_cloud", "ThirdReferences", "lc-book", "lc-book" + SdkConstants.PDF_SUFFIX)));
                var tables = Path.Combine(unpacked, "Temp", "CourseExport", stream.Meta.PkgId);
                Assert.Contains("lc-c1", File.ReadAllText(Path.Combine(tables, "chapters.json")));
            }
            Assert.False(File.Exists(package + ".tmppkg"));
        }
    }
}
