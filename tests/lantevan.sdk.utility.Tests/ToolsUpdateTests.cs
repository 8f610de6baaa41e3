using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using lantevan.sdk.models;
using lantevan.sdk.utility.Common;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;
using Xunit;

namespace lantevan.sdk.utility.Tests
{
    public class ToolsUpdateTests : IClassFixture<LocalServer>
    {
        private readonly LocalServer mServer;
        private readonly byte[] mPackage;
        private int mOldToolRequests;

        public ToolsUpdateTests(LocalServer server)
        {
            mServer = server;
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(root);
            // xUnit builds a new instance per test, so each test gets its own directory and
            // database.
            SdkConstants.SdkTool7DataDirectory = root;
            SQLiteHelper.SqliteConn = new SQLiteConnection(Path.Combine(root, "tools.s3db"));
            // These writes land in the writable collection TestConfigSystem installed when the
            // LocalServer fixture was built, which happens before this constructor.
            ConfigurationManager.AppSettings["WebServerUrl"] = mServer.Url;
            ConfigurationManager.AppSettings["ResServerUrl"] = mServer.Url;

            string content = Path.Combine(root, "pack");
            Directory.CreateDirectory(content);
            File.WriteAllText(Path.Combine(content, "card.html"), "<html>card</html>");
            new ZipHelper().CreateZipFile(content, Path.Combine(root, "package.zip"));
            mPackage = File.ReadAllBytes(Path.Combine(root, "package.zip"));

            // Book b1 depends on "CharacterCartTool.zip,0,GGB.tool"; any other id depends on "0".
            mServer.Handlers["/textbook/tById.json"] = c => LocalServer.Write(c,
                c.Request.QueryString["id"] == "b1"
                    ? "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"ex_rely\":\"CharacterCartTool.zip,0,GGB.tool\"}}"
                    : "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"ex_rely\":\"0\"}}");
            // Served paths match AppEntity.path below, under the resource server URL.
            mServer.Handlers["/pub/1003/CharacterCartTool.zip"] = c =>
            {
                c.Response.ContentLength64 = mPackage.Length;
                c.Response.OutputStream.Write(mPackage, 0, mPackage.Length);
            };
            // This handler only counts requests; the first test expects none, since tool 5 is
            // already current.
            mServer.Handlers["/pub/5/GGB.tool"] = c => Interlocked.Increment(ref mOldToolRequests);
        }

        [Fact]
        public void TheBooksComponentIsInstalledAndAnUpToDateOneIsLeftAlone()
        {
            // 1003 has version 2 against localVersion 0, so it must be installed; 5 is at 3 of 3,
            // so it is left alone.
            SQLiteHelper.SqliteConn.InsertOrReplace(new AppEntity { appId = "1003", version = 2, localVersion = 0, path = "pub/1003/CharacterCartTool.zip" });
            SQLiteHelper.SqliteConn.InsertOrReplace(new AppEntity { appId = "5", version = 3, localVersion = 3, path = "pub/5/GGB.tool" });
            Directory.CreateDirectory(LantevanPathHelper.GetAppToolPath("5"));
            File.WriteAllText(Path.Combine(LantevanPathHelper.GetAppToolPath("5"), "GGB.tool"), "installed");

            Assert.Equal("CharacterCartTool.zip,0,GGB.tool", ToolsUpdateHelper.GetResRelyComponents("b1"));
            ToolsUpdateHelper.CheckAppData("b1");

            // The package is unpacked into the tool path, the zip kept under the tool dir, and
            // localVersion raised to version.
            Assert.Equal("<html>card</html>", File.ReadAllText(Path.Combine(LantevanPathHelper.GetAppToolPath("1003"), "card.html")));
            Assert.True(File.Exists(Path.Combine(LantevanPathHelper.GetToolDir(), "1003", "CharacterCartTool.zip")));
            Assert.Equal(2, SQLiteHelper.SqliteConn.Table<AppEntity>().First(a => a.appId == "1003").localVersion);
            Assert.Equal(0, mOldToolRequests);
            Assert.Equal("installed", File.ReadAllText(Path.Combine(LantevanPathHelper.GetAppToolPath("5"), "GGB.tool")));
        }

        [Fact]
        public void AToolWhosePackageFailsKeepsItsOldVersion()
        {
            // No handler serves this path, so the server answers 404; localVersion must stay 1 and
            // no file may be left.
            SQLiteHelper.SqliteConn.InsertOrReplace(new AppEntity { appId = "9", version = 4, localVersion = 1, path = "pub/9/missing.zip" });

            ToolsUpdateHelper.UpdateApp("9", "missing.zip");

            Assert.Equal(1, SQLiteHelper.SqliteConn.Table<AppEntity>().First(a => a.appId == "9").localVersion);
            Assert.False(File.Exists(Path.Combine(LantevanPathHelper.GetAppToolPath("9"), "missing.zip")));
        }
    }
}
