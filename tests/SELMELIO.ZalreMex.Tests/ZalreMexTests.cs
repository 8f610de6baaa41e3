using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.ZalreMex.PackPorts;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Transfer;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.ZaldeNix;
using Xunit;

namespace SELMELIO.ZalreMex.Tests
{
    /// <summary>
    /// The plain jobs of the client, each against a new SQLite file, temporary folders and a web
    /// server on 127.0.0.1 that WebServerUrl (App.config) is pointed at. One class: the settings,
    /// the device lists and the logged-in user are static.
    /// </summary>
    public class ZalreMexTests : IDisposable
    {
        private readonly string mDbPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".s3db");
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "zm_" + Guid.NewGuid().ToString("N"));
        private readonly SQLiteConnection mConn;
        private readonly LocalServer mServer = new LocalServer();

        public ZalreMexTests()
        {
            mConn = new SQLiteConnection(mDbPath);
            SQLiteHelper.SqliteConn = mConn;
            Directory.CreateDirectory(mDir);
            UtilityHelper.DataDirectory = Path.Combine(mDir, "Data");
        }

        public void Dispose()
        {
            mServer.Dispose();
            mConn.Close();
            SQLiteHelper.SqliteConn = null;
            File.Delete(mDbPath);
            Directory.Delete(mDir, true);
        }

        private static byte[] Bytes(int length, int seed)
        {
            var bytes = new byte[length];
            new Random(seed).NextBytes(bytes);
            return bytes;
        }

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
                Thread.Sleep(50);
            Assert.True(done());
        }

        [Fact]
        public void DownloadResumesAfterTheStoredBreakpointAndClearsIt()
        {
            byte[] content = Bytes(300000, 1);
            mServer.Files["/books/a.pdf"] = content;
            string url = mServer.Url + "books/a.pdf";
            // An earlier run stopped after 100000 bytes and kept the breakpoint.
            File.WriteAllBytes(Path.Combine(mDir, "a.pdf"), content.Take(100000).ToArray());
            var httpDA = new HttpDataAccess();
            httpDA.InsertDownFileDataInfo(url, url, mDir, content.Length, string.Empty, 100000);

            Assert.True(new HttpHelper().HttpDownFile(url, mDir));

            Assert.Equal(content, File.ReadAllBytes(Path.Combine(mDir, "a.pdf")));
            Assert.Equal(0, httpDA.SearchDownFileDataInfo(url, url, mDir, content.Length, string.Empty));
        }

        [Fact]
        public void BrokenDownloadIsRetriedInTheSameRun()
        {
            byte[] content = Bytes(300000, 4);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Two chunked replies on 127.0.0.1: the first breaks off after 100000 bytes, the second
            // is whole. (Mono reads a sized reply closed early as its end; a cut chunk it reports.)
            Task.Run(() =>
            {
                foreach (int sent in new[] { 100000, content.Length })
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        stream.Read(new byte[8192], 0, 8192);
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n" + content.Length.ToString("X") + "\r\n");
                        byte[] end = Encoding.ASCII.GetBytes(sent == content.Length ? "\r\n0\r\n\r\n" : string.Empty);
                        stream.Write(head, 0, head.Length);
                        stream.Write(content, 0, sent);
                        stream.Write(end, 0, end.Length);
                    }
                }
            });
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/b.pdf";
            var http = new HttpHelper();

            Assert.ThrowsAny<Exception>(() => http.HttpDownFile(url, mDir));
            Assert.True(http.HttpDownFile(url, mDir));

            listener.Stop();
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(mDir, "b.pdf")));
        }

        [Fact]
        public void ChunkedUploadSendsOnlyTheMissingPartsOnTheNextCall()
        {
            byte[] content = Bytes(2500, 2);
            string src = Path.Combine(mDir, "note.png");
            File.WriteAllBytes(src, content);
            var parts = new Dictionary<int, byte[]>();
            var sent = new List<int>();
            bool failPartOne = true;
            mServer.Upload = (request, body) =>
            {
                int num = int.Parse(request.Headers["FilePartNum"]);
                lock (parts)
                {
                    sent.Add(num);
                    Assert.Equal("3", request.Headers["FilePartCount"]);
                    Assert.Equal("note", request.Headers["FileName"]);
                    if (num == 1 && failPartOne)
                    {
                        failPartOne = false;
                        return "ERR";
                    }
                    parts[num] = body;
                }
                return "OK";
            };
            string url = mServer.Url + "upload";

            // 1 KB parts: the second is refused, so the upload is not done yet.
            Assert.False(new HttpHelper().HttpPostFile(url, src, "u1/res", string.Empty, 1));
            Assert.True(new HttpHelper().HttpPostFile(url, src, "u1/res", string.Empty, 1));

            Assert.Equal(new[] { 0, 1, 2, 1 }, sent.ToArray());
            Assert.Equal(content, parts.OrderBy(p => p.Key).SelectMany(p => p.Value).ToArray());
        }

        [Fact]
        public void MultipartUploadEndsTheFilePartWhereTheClosingBoundaryBegins()
        {
            byte[] content = Bytes(2000, 10);
            string src = Path.Combine(mDir, "up.png");
            File.WriteAllBytes(src, content);
            byte[] received = null;
            string contentType = null;
            mServer.Upload = (request, body) =>
            {
                contentType = request.ContentType;
                received = body;
                return "done";
            };

            Assert.Equal("done", new HttpHelper().HttpUploadFile(mServer.Url + "upload", src));

            // A reader takes the part's data as the bytes after its blank line up to CRLF "--" boundary.
            string text = Encoding.GetEncoding(28591).GetString(received);
            string boundary = contentType.Substring(contentType.IndexOf("boundary=") + 9);
            int start = text.IndexOf("\r\n\r\n") + 4;
            int end = text.IndexOf("\r\n--" + boundary + "--", start);
            Assert.True(end > 0);
            Assert.Equal(content, received.Skip(start).Take(end - start).ToArray());
        }

        [Fact]
        public void UserResourceTransferUsesTheWebServerDevice()
        {
            byte[] content = Bytes(5000, 5);
            mServer.Files["/res/u1/a.mp3"] = content;
            // service_type 0: the web server. (Uploads take the same EnumServiceType switch, but
            // UploadFileFunc reads CommonParamter, whose photo field is a WPF type Mono lacks.)
            RequestUrls.AppendWebDevice(DeviceFlags.UserResSrv,
                new DeviceModel { Host = "127.0.0.1", Port = mServer.Port, RootUrl = "/res", ServiceType = 0 });
            var file = new TransferFileModel { UrlPathName = "/u1/a.mp3", DestPath = mDir, DeviceFlag = DeviceFlags.UserResSrv, TransType = TransferType.Download, IsOverride = true };

            Assert.True(new TransferListHelper(1).DownloadFileFunc(file));
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(mDir, "a.mp3")));
        }

        [Fact]
        public void TextbookInfoIsAskedFromTheWebServer()
        {
            mServer.SetText("/api/v2/product_transfers/tb1/json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{}}");

            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                Assert.True(domain.Create<JobRunner>().HasTextbookInfo("tb1"));
            }
            Assert.Equal(new[] { "GET /api/v2/product_transfers/tb1/json" }, mServer.Requests.ToArray());
        }

        [Fact]
        public void ResourcesAfterOneWithoutAReadablePositionStillGetTheirBookAndPage()
        {
            var resources = new[] { new Model.YResourcesModel { OriTreePos = null }, new Model.YResourcesModel { OriTreePos = "a,x" }, new Model.YResourcesModel { OriTreePos = "a,012,0,0" } };

            new TransTBInfos().SetResourcesMoreInfos("tb1", resources);

            Assert.Equal(new[] { "tb1", "tb1", "tb1" }, resources.Select(r => r.TbId));
            Assert.Equal(new[] { 0, 0, 12 }, resources.Select(r => r.PageNum));
        }

        [Fact]
        public void TopicPicturesComeFromTheWebServerDevice()
        {
            mServer.Upload = (request, body) => "{\"errCode\":1,\"data\":{\"_APP_RESULT_LIST\":[{\"image_path\":\"/img/a.png\"}]}}";

            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                // service_type 0: the web server, as the login reply lists it.
                Assert.Equal(mServer.Url + "res/img/a.png", domain.Create<JobRunner>().TopicPicture("127.0.0.1", mServer.Port, 0));
            }
            Assert.Equal(new[] { "POST /page/topic.getListByPage.do" }, mServer.Requests.ToArray());
        }

        [Fact]
        public void CloudDeleteSendsTheSyncedResourcesOnly()
        {
            mServer.SetText("/resuser/remove.json", "\"200\"");
            var userResDA = new UserResourceDataAccess();
            // 3: uploaded or downloaded, so on both sides; 1: made here, never uploaded.
            userResDA.InsertUserResurce(new UserResourceModel { ID = "synced", Tbid = "tb1", Creator = "u1", PosType = 3 });
            userResDA.InsertUserResurce(new UserResourceModel { ID = "local-only", Tbid = "tb1", Creator = "u1", PosType = 1 });
            mConn.Close();

            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                domain.Create<JobRunner>().DeleteAllToCloud(mDbPath, "u1");
            }

            Assert.Equal(new[] { "GET /resuser/remove.json?id=synced" }, mServer.Requests.ToArray());
        }

        [Fact]
        public void DownloadEngineFetchesAQueuedFileFromTheBookServer()
        {
            byte[] content = Bytes(70000, 3);
            mServer.Files["/material/tb1/book.pdf"] = content;
            RequestUrls.AppendWebDevice(DeviceFlags.CentralMaterial,
                new DeviceModel { Host = "127.0.0.1", Port = mServer.Port, RootUrl = "/material", ServiceType = 0 });
            var file = new TransferFileModel
            {
                UrlPathName = "/tb1/book.pdf",
                DestPath = mDir,
                DeviceFlag = DeviceFlags.CentralMaterial,
                TransType = TransferType.Download,
                IsOverride = true
            };

            new TransFileList(1).StartTrans(file);

            WaitFor(() => file.TransState == TransferState.Completed || file.TransState == TransferState.Failed);
            Assert.Equal(TransferState.Completed, file.TransState);
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(mDir, "book.pdf")));
        }

        [Fact]
        public void DownloadEngineTriesAFailedFileASecondTime()
        {
            byte[] content = Bytes(5000, 8);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The first request is refused, the second answered.
            Task.Run(() =>
            {
                foreach (bool refuse in new[] { true, false })
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        stream.Read(new byte[8192], 0, 8192);
                        byte[] head = Encoding.ASCII.GetBytes((refuse ? "HTTP/1.1 500 Error\r\nContent-Length: 0" : "HTTP/1.1 200 OK\r\nContent-Length: " + content.Length) + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        if (!refuse)
                            stream.Write(content, 0, content.Length);
                    }
                }
            });
            RequestUrls.AppendWebDevice(DeviceFlags.CentralResources,
                new DeviceModel { Host = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, RootUrl = "/material", ServiceType = 0 });
            var file = new TransferFileModel { UrlPathName = "/tb1/c.pdf", DestPath = mDir, DeviceFlag = DeviceFlags.CentralResources, TransType = TransferType.Download, IsOverride = true };

            new TransFileList(1).StartTrans(file);

            WaitFor(() => (file.TransState == TransferState.Completed || file.TransState == TransferState.Failed) && file.DealFileThread == null);
            listener.Stop();
            Assert.Equal(TransferState.Completed, file.TransState);
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(mDir, "c.pdf")));
        }

        [Fact]
        public void DownloadEngineTakesAFileQueuedWhileItsLastWorkerLooksForMore()
        {
            byte[] content = Bytes(5000, 11);
            mServer.Files["/material/tb1/e.pdf"] = content;
            mServer.Files["/material/tb1/f.pdf"] = content;
            RequestUrls.AppendWebDevice(DeviceFlags.CentralMaterial,
                new DeviceModel { Host = "127.0.0.1", Port = mServer.Port, RootUrl = "/material", ServiceType = 0 });
            var list = new TransFileList(1);
            // A long list of finished files makes the worker's look for another waiting one last a while.
            var done = new TransferFileModel { TransState = TransferState.Completed };
            for (int i = 0; i < 1000000; i++)
                list.LstTransFiles.Add(done);
            var first = new TransferFileModel { UrlPathName = "/tb1/e.pdf", DestPath = mDir, DeviceFlag = DeviceFlags.CentralMaterial, TransType = TransferType.Download, IsOverride = true };
            var second = new TransferFileModel { UrlPathName = "/tb1/f.pdf", DestPath = mDir, DeviceFlag = DeviceFlags.CentralMaterial, TransType = TransferType.Download, IsOverride = true };
            list.StartTrans(first);
            Assert.True(SpinWait.SpinUntil(() => first.TransState == TransferState.Completed, 10000));
            Thread.Sleep(5);

            // The only worker is looking for a waiting file now and still holds its slot.
            list.StartTrans(second);

            WaitFor(() => second.TransState == TransferState.Completed || second.TransState == TransferState.Failed);
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(mDir, "f.pdf")));
        }

        [Fact]
        public void BookCoverIsKeptWhereTheShelfReadsIt()
        {
            byte[] content = Bytes(5000, 7);
            mServer.Files["/thumbs/tb7/cover.jpg"] = content;
            RequestUrls.AppendWebDevice(DeviceFlags.Lp | DeviceFlags.Thumb,
                new DeviceModel { Host = "127.0.0.1", Port = mServer.Port, RootUrl = "/thumbs", ServiceType = 0 });
            var download = new TBDownloadOperate(new TransferTextbookModel { ID = "tb7" }, null) { TbThumbPathName = "/tb7/cover.jpg" };

            Assert.True(download.DownLoadTextBookThumb("tb7"));

            // MyTextBookViewModel's reload shows Thumb\<id>\preview.png as the book's cover.
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(UtilityHelper.GetDataFolderPath("Thumb", "tb7"), "preview.png")));
        }

        [Fact]
        public void CloudSyncListsUploadLocalOnlyAndDownloadCloudResources()
        {
            string Res(string id) => "{\"id\":\"" + id + "\",\"tb_id\":\"tb1\",\"title\":\"" + id + "\",\"s_modify_time\":\"2021-01-01 00:00:00\"}";
            mServer.SetText("/data/userresources/appgetuserresources/u1/tb1/t",
                "{\"_APP_RESULT_OPT_CODE\":\"true\",\"resList\":[" + Res("placed-not-downloaded") + "," + Res("cloud-only") + "]}");
            mServer.SetText("/data/userresources/appgetuserresources/u1/tb1/s", "{\"_APP_RESULT_OPT_CODE\":\"true\",\"resList\":[]}");
            var userResDA = new UserResourceDataAccess();
            // Position 2: placed on the page, file still in the cloud; 3: its file is lost.
            // (A resource on both sides otherwise goes through the MD5 check, which reads the
            // logged-in user: a WPF-bound path.)
            userResDA.InsertUserResurce(new UserResourceModel { ID = "placed-not-downloaded", Tbid = "tb1", Creator = "u1", PosType = 2 });
            userResDA.InsertUserResurce(new UserResourceModel { ID = "local-only", Tbid = "tb1", Creator = "u1", PosType = 1 });
            userResDA.InsertUserResurce(new UserResourceModel { ID = "lost-file", Tbid = "tb1", Creator = "u1", PosType = 3 });
            mConn.Close();

            string[][] lists;
            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                lists = domain.Create<JobRunner>().CloudSyncLists(mDbPath, "u1", "tb1");
            }

            Assert.Equal(new[] { "local-only" }, lists[0]);
            Assert.Equal(new[] { "cloud-only", "placed-not-downloaded" }, lists[1]);
            Assert.Equal(new[] { "local-only", "placed-not-downloaded" }, lists[2]);
        }

        [Fact]
        public void MyResourcesOnlineReadTheCloudListAsTheSyncDoes()
        {
            // The reply of appgetuserresources in the form the cloud sync reads it ("true").
            mServer.SetText("/data/userresources/appgetuserresources/u1/tb1",
                "{\"_APP_RESULT_OPT_CODE\":\"true\",\"resList\":[{\"id\":\"cloud-only\",\"tb_id\":\"tb1\",\"title\":\"c\"}]}");
            new UserResourceDataAccess().InsertUserResurce(new UserResourceModel { ID = "local", Tbid = "tb1", Creator = "u1", PosType = 1 });
            mConn.Close();

            string[] ids;
            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                ids = domain.Create<JobRunner>().OnlineUserResIds(mDbPath, "u1", "tb1");
            }

            Assert.Equal(new[] { "cloud-only", "local" }, ids);
        }

        [Fact]
        public void ResourcePackageOfTheSameUserAndBookImportsItsPageAnnotations()
        {
            // A package as the export writes it: the book state, the page FDFs, zipped and
            // encrypted (the user-resource records need the logged-in user, a WPF-bound path).
            var pack = new PackHelper();
            string staging = Path.Combine(mDir, "tb1");
            pack.SaveJson2File("{\"user_id\":\"u1\",\"textbook_id\":\"tb1\"}", Path.Combine(staging, pack.BookStateJson));
            pack.SaveJson2File("fdf", Path.Combine(staging, ExplorerHelper.PackFdfDir, "3.fdf"));
            pack.SaveJson2File("fdf", Path.Combine(staging, ExplorerHelper.PackFdfDir, "notes.txt"));
            string zip = Path.Combine(mDir, "book.zip");
            pack.ZipDirectory(staging, zip);
            string package = Path.Combine(mDir, pack.CreatePackageName("语文", ".pru"));
            pack.EncryptPackage(zip, package);

            var importedPages = new List<int>();
            var progress = new List<int>();
            var importer = new ImportUserResesManager
            {
                DoWorkerArg = new DoWorkEventArgs(null),
                ImportFDFCallBack = (page, path) => { importedPages.Add(page); return File.ReadAllText(path) == "fdf"; },
                SetProcessValueCallBack = value => progress.Add(value)
            };
            importer.ImportBookUserRes(package, "tb1", "u1");

            Assert.Null(importer.DoWorkerArg.Result);
            Assert.Equal(new[] { 3 }, importedPages.ToArray());
            Assert.Equal(100, progress.Last());

            // The same package is refused for another user and for another book.
            importer = new ImportUserResesManager { DoWorkerArg = new DoWorkEventArgs(null) };
            importer.ImportBookUserRes(package, "tb1", "someone-else");
            Assert.Equal("错误代码:" + 0xff88, importer.DoWorkerArg.Result);
            importer = new ImportUserResesManager { DoWorkerArg = new DoWorkEventArgs(null) };
            importer.ImportBookUserRes(package, "tb2", "u1");
            Assert.Equal("错误代码:" + 0xffa6, importer.DoWorkerArg.Result);
        }

        [Fact]
        public void ResourcePackageNamedWithALeadingUnderscoreImportsAndLeavesTheDataFolder()
        {
            var pack = new PackHelper();
            string staging = Path.Combine(mDir, "tb1");
            pack.SaveJson2File("{\"user_id\":\"u1\",\"textbook_id\":\"tb1\"}", Path.Combine(staging, pack.BookStateJson));
            string zip = Path.Combine(mDir, "book.zip");
            pack.ZipDirectory(staging, zip);
            string package = Path.Combine(mDir, "_" + pack.CreatePackageName("语文", ".pru"));
            pack.EncryptPackage(zip, package);
            string cover = Path.Combine(UtilityHelper.GetDataFolderPath("Thumb", "tb7"), "preview.png");
            Directory.CreateDirectory(Path.GetDirectoryName(cover));
            File.WriteAllText(cover, "cover");

            var importer = new ImportUserResesManager { DoWorkerArg = new DoWorkEventArgs(null) };
            importer.ImportBookUserRes(package, "tb1", "u1");

            Assert.Null(importer.DoWorkerArg.Result);
            Assert.True(File.Exists(cover));
        }

        [Fact]
        public void ReferenceDataRefreshInsertsNewAndUpdatesChangedConstants()
        {
            var constants = new ConstantsDataAccess();
            constants.InsertLocalConstant(new List<ConstantsModel>
            {
                new ConstantsModel { ID = 1, Name = "xd", Content = "old", ModifyTime = "1", Update_Time = "1" },
                new ConstantsModel { ID = 2, Name = "xk", Content = "same", ModifyTime = "1", Update_Time = "1" },
            });
            mServer.SetText("/ResourcesManager/SYS_CONSTANTS_GET_XD_CASCADE_VERTION", "{\"_APP_RESULT_OPT_CODE\":120}");
            mServer.SetText("/ResourcesManager/SYS_CONSTANTS_GET_XD_CASCADE", "{\"_APP_RESULT_OPT_CODE\":120}");
            mServer.SetText("/ResourcesManager/SYS_CONSTANTS_GET_IDS",
                "{\"conList\":[{\"ID\":1,\"s_modify_time\":\"2\"},{\"ID\":2,\"s_modify_time\":\"1\"},{\"ID\":3,\"s_modify_time\":\"1\"}]}");
            mServer.SetText("/ResourcesManager/SYS_CONSTANTS_GET_LIST_BY_IDS",
                "{\"conList\":[{\"ID\":1,\"Name\":\"xd\",\"Content\":\"new\",\"s_modify_time\":\"2\",\"Update_Time\":\"2\"},"
                + "{\"ID\":3,\"Name\":\"zylx\",\"Content\":\"added\",\"s_modify_time\":\"1\",\"Update_Time\":\"1\"}]}");

            mConn.Close();

            string[] contents;
            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                contents = domain.Create<JobRunner>().RefreshConstants(mDbPath, Path.Combine(mDir, "Data"));
            }

            Assert.Equal(new[] { "new", "same", "added" }, contents);
        }

        [Fact]
        public void CascadeDataThatFailedToDownloadIsFetchedOnTheNextRefresh()
        {
            const string oldCascade = "{\"_APP_RESULT_OPT_CODE\":110,\"v\":1}", newCascade = "{\"_APP_RESULT_OPT_CODE\":110,\"v\":2}";
            File.WriteAllText(Path.Combine(UtilityHelper.GetAesEncDir(), "LANTEVAN_PXXN_B_KA_A4_XD.JSON"), oldCascade);
            mServer.SetText("/ResourcesManager/SYS_CONSTANTS_GET_XD_CASCADE_VERTION", "{\"_APP_RESULT_OPT_CODE\":110,\"_APP_RESULT_RST\":{\"ModifyTimeNew\":\"2\"}}");
            mServer.SetText("/ResourcesManager/SYS_CONSTANTS_GET_IDS", "{\"conList\":[{\"ID\":3,\"s_modify_time\":\"1\"}]}");
            mServer.SetText("/ResourcesManager/SYS_CONSTANTS_GET_LIST_BY_IDS", "{\"conList\":[{\"ID\":3,\"Name\":\"zylx\",\"Content\":\"added\",\"s_modify_time\":\"1\",\"Update_Time\":\"1\"}]}");
            mConn.Close();

            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                var runner = domain.Create<JobRunner>();
                // Version 2 is out but its cascade data is not there yet: the old file stays and the constants still refresh.
                Assert.Equal(new[] { oldCascade, "added" }, runner.RefreshCascade(mDbPath, Path.Combine(mDir, "Data")));
                mServer.SetText("/ResourcesManager/SYS_CONSTANTS_GET_XD_CASCADE", newCascade);
                Assert.Equal(newCascade, runner.RefreshCascade(mDbPath, Path.Combine(mDir, "Data"))[0]);
            }
        }

        [Fact]
        public void BookListRefreshAddsNewBooksUpdatesNewerOnesAndDropsThoseTheServerNoLongerLists()
        {
            var books = new TextBookInfoDataAccess();
            books.InsertTextBookInfo(new List<TextBookInfoModel>
            {
                new TextBookInfoModel { Id = "b1", Name = "语文", Version = "1" },
                new TextBookInfoModel { Id = "b2", Name = "数学", Version = "3" },
                new TextBookInfoModel { Id = "b9", Name = "旧书", Version = "1" },
            });
            mServer.SetText("/GetBookList", "{\"_APP_RESULT_OPT_CODE\":\"success\",\"Booklist\":[{\"id\":\"b1\",\"name\":\"语文新版\",\"ex_content_version\":\"2\"},"
                + "{\"id\":\"b2\",\"name\":\"数学新版\",\"ex_content_version\":\"3\"},{\"id\":\"b3\",\"name\":\"英语\",\"ex_content_version\":\"1\"}]}");
            mServer.SetText("/GetChapterContent", "{\"_APP_RESULT_OPT_CODE\":\"success\",\"Chapterlist\":[{\"id\":\"c1\",\"tb_id\":\"b1\",\"name\":\"第一课\"},{\"id\":\"c3\",\"tb_id\":\"b3\",\"name\":\"Unit 1\"}]}");
            mConn.Close();

            string[] result;
            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                result = domain.Create<JobRunner>().RefreshBookList(mDbPath);
            }

            Assert.Equal(new[] { "b1:语文新版", "b2:数学", "b3:英语", "c1", "c3" }, result);
            Assert.Contains("GET /GetChapterContent?BookIds=b1,b3", mServer.Requests);
        }

        [Fact]
        public void HotReciteResourcesAreListedOnlyFromAnAnswerWithErrCode1()
        {
            string reply = "{\"errCode\":1,\"data\":{\"_APP_RESULT_LIST\":[{\"resource_name\":\"春晓\"}]}}";
            var posted = new List<string>();
            mServer.Upload = (request, body) => { posted.Add(Encoding.UTF8.GetString(body)); return reply; };

            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                Assert.Equal(new[] { "春晓" }, domain.Create<JobRunner>().HotRecites("3"));
                reply = "{\"errCode\":1,\"data\":{\"_APP_RESULT_LIST\":[{\"resource_name\":null}]}}";
                Assert.Equal(new[] { "" }, domain.Create<JobRunner>().HotRecites("3"));
                reply = "{\"errCode\":0,\"data\":{\"_APP_RESULT_LIST\":[{\"resource_name\":\"x\"}]}}";
                Assert.Empty(domain.Create<JobRunner>().HotRecites("3"));
            }
            Assert.Equal("POST /Bright2015/BareaderData", mServer.Requests.First());
            Assert.Equal("type=3&pageno=1&pagecount=12", posted[0]);
        }

        [Fact]
        public void ShareGroupsGiveTheFailureMessageOnAnEmptyReplyOrOneWithoutAList()
        {
            const string failed = "从服务器获取群组信息失败！请重试...";
            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                var runner = domain.Create<JobRunner>();
                mServer.SetText("/api/user/u1/shareconfig", "");
                Assert.Equal(new[] { failed }, runner.ShareGroups("u1", ""));
                mServer.SetText("/api/user/u1/shareconfig", "{\"_APP_RESULT_OPT_CODE\":\"1\"}");
                Assert.Equal(new[] { failed }, runner.ShareGroups("u1", ""));
                mServer.SetText("/api/user/u1/shareconfig", "{\"_APP_RESULT_OPT_CODE\":\"1\",\"resList\":[{\"g_id\":\"g1\"},{\"g_id\":\"g2\"}]}");
                Assert.Equal(new[] { "", "g1:False", "g2:True" }, runner.ShareGroups("u1", "g2"));
            }
        }

        [Fact]
        public void SchoolListReplyKeepsASchoolWhoseIntroductionIsNull()
        {
            // The reply of api/learn/school as GetSchoolList reads it.
            var reply = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.SchoolResultModel>(
                "{\"errCode\":1,\"data\":{\"_APP_RESULT_LIST\":[{\"org_name\":\"a\",\"introduce\":null},{\"org_name\":\"b\",\"introduce\":\"x&nbsp;y \"}]}}");

            Assert.Equal(new[] { "a", "b" }, reply.SchoolData.SchoolModelList.Select(s => s.OrgName));
            Assert.Equal(new[] { null, "x y" }, reply.SchoolData.SchoolModelList.Select(s => s.Introduction));
        }

        [Fact]
        public void RegistrationAsksThePhonesCodeThenSendsThePasswordTwiceBase64Encoded()
        {
            var posted = new Dictionary<string, string>();
            mServer.Upload = (request, body) =>
            {
                posted[request.Url.AbsolutePath] = Encoding.UTF8.GetString(body);
                return request.Url.AbsolutePath == "/UserRegisterCert" ? "[{\"djs\":1}]" : "[{\"errno\":0,\"userId\":42}]";
            };

            using (var domain = new ConfiguredDomain(mServer.Url))
            {
                Assert.Equal(new[] { 1, 42 }, domain.Create<JobRunner>().Register("13800138000", "6543", "pw"));
            }

            Assert.Equal("Phone=13800138000&Type=1", posted["/UserRegisterCert"]);
            string twice = Convert.ToBase64String(Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes("pw"))));
            Assert.Equal("Phone=13800138000&AccessToken=6543&Password=" + Uri.EscapeDataString(twice), posted["/UserRegisterAc"]);
        }

        [Fact]
        public void SavedSignInIsKeptEncryptedReadBackForTheAutoLoginAndForgotten()
        {
            var login = new LoginHelper();

            login.SaveLoginInfo("teacher1", "pw-9", true);

            string saved = Path.Combine(UtilityHelper.GetAesEncDir(), "LoginRacRec.txt");
            Assert.DoesNotContain("pw-9", File.ReadAllText(saved));
            Assert.False(File.Exists(Path.Combine(UtilityHelper.GetAesEncDir(), "LoginRec.txt")));
            Assert.Equal(new List<string> { "teacher1", "pw-9", "True" }, login.GetLoginInfoFromLocal());
            login.SaveLoginInfo("teacher1", "a&b%26", true);
            Assert.Equal(new List<string> { "teacher1", "a&b%26", "True" }, login.GetLoginInfoFromLocal());
            login.DeleteLoginFile();
            Assert.Null(login.GetLoginInfoFromLocal());
        }

        [Fact]
        public void BookmarksListInFileOrderPaddedToAHundredRowsAndASavedOneReplacesItsPagesMark()
        {
            var marks = new TextBookMarkViewModel { BookmarkInfo = new BookMarkParamter { BookID = "tb1", UserID = "u1", PageNum = 5, PdfFileName = "0005" } };
            marks.SaveBookmark(new BookMarkModel { TbID = "tb1", UsreID = "u1", FileName = "0020", PageNum = 20, MarkName = "二十" });
            marks.SaveBookmark(new BookMarkModel { TbID = "tb1", UsreID = "u1", FileName = "0003", PageNum = 3, MarkName = "三" });
            marks.SaveBookmark(new BookMarkModel { TbID = "tb1", UsreID = "u1", FileName = "0003", PageNum = 3, MarkName = "第三页" });

            marks.Init();

            Assert.Equal(100, marks.LstBookMark.Count);
            Assert.Equal(new[] { "第三页", "二十" }, marks.LstBookMark.Take(2).Select(m => m.MarkName));
            Assert.Equal(new[] { 5, 5 }, marks.LstBookMark.Skip(2).Take(2).Select(m => m.PageNum));

            // Deleting marks the record deleted and keeps the list's length.
            marks.SelectBookmark = marks.LstBookMark[0];
            marks.DelBookMark("tb1");
            Assert.Equal(new[] { "tb10020" }, new BookmarkDataAccess().GetBookMarkByTbid("tb1", "u1").Select(m => m.ID));
            Assert.Equal(100, marks.LstBookMark.Count);
        }

        [Fact]
        public void NotesListIsHandedToTheViewSlidesFirstThenPagesThenVideos()
        {
            var userResDA = new UserResourceDataAccess();
            foreach (int page in new[] { 3500, 5, 1500 })
                userResDA.InsertUserResurce(new UserResourceModel { ID = "n" + page, Tbid = "tb1", Creator = "u1", PvtbizType = PptConst.RESOURCE_SUBJECT_TYPE_Y, PageNum = page });
            var notes = new TextBookNoteViewModel();
            var changed = new List<string>();
            notes.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // The notes window binds LstNotes before InitNote fills it.
            notes.InitNote("tb1", "u1");

            Assert.Contains("LstNotes", changed);
            Assert.Equal(new[] { 1500, 5, 3500 }, notes.LstNotes.Select(n => n.PageNum).ToArray());
        }

        [Fact]
        public void UsageIsCountedPerItemAndUserWhileOffline()
        {
            var records = new OperateRecordHelper();

            records.SaveRecord("tb1", "u1", "textbook");
            records.SaveRecord("tb1", "u1", "textbook");
            records.SaveRecord("tb1", "u2", "textbook");

            Assert.Equal(2, records.GetRecordClickCount("tb1", "u1"));
            Assert.Equal(1, records.GetRecordClickCount("tb1", "u2"));
            records.DeleteRecord("tb1", "u1");
            Assert.False(records.IsExist("tb1", "u1"));
        }

        [Fact]
        public void TransferHistoryOfAFreshDatabaseListsTheUsersFinishedTransfers()
        {
            var history = new TaskResultDataAccess();

            // The transfer window reads the history first, before anything was stored.
            Assert.Empty(history.GetResultByUserID("u1"));
            history.InsertTaskResult(new Model.TaskResultModel { ResultID = "r1", UserID = "u1", Title = "a.mp4" });
            history.InsertTaskResult(new Model.TaskResultModel { ResultID = "r2", UserID = "u2", Title = "b.mp4" });

            Assert.Equal(new[] { "r1" }, history.GetResultByUserID("u1").Select(r => r.ResultID).ToArray());
        }
    }
}
