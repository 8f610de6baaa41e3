using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Internal;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using lantevan.sdk.models;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Common.Package;
using lantevan.sdk.reader.Lesson.Extensions;
using Newtonsoft.Json;
using SELMELIO.CalveNix;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.LantevanUtility;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using Xunit;

namespace lantevan.sdk.reader.Tests.Packages
{
    /// <summary>
    /// The reader's store in a temporary folder, its database, user u1, and a server on
    /// 127.0.0.1 (WebServerUrl and ResServerUrl) answering each path that starts with a key of
    /// Files; each address asked for, with its query, is kept in Requests.
    /// </summary>
    public sealed class PackagesFixture : IDisposable
    {
        public readonly string Root;
        public readonly string Url;
        public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();
        private readonly HttpListener mListener = new HttpListener();

        public PackagesFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "reader_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Root);
            SdkConstants.SdkDirectory = Root;
            SdkConstants.SdkUserDataDirectory = Root;
            SdkConstants.SdkTool7DataDirectory = Root;
            SQLiteHelper.SqliteConn = new SQLiteConnection(Path.Combine(Root, "reader.s3db"));
            CommonParamter.Instance.LoginUserId = "u1";
            CommonParamter.Instance.ClientId = "c1";
            TrackerManager.Init(new TrackerFactory(new DefaultTrackerConfig { AppFolder = Path.Combine(Root, "da") }),
                TrackerFactory.EmptyTrackerName, TrackerFactory.EmptyScannerName);

            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            ConfigSystem.Install(new NameValueCollection { { "WebServerUrl", Url }, { "ResServerUrl", Url } });
            mListener.Prefixes.Add(Url);
            mListener.Start();
            new Thread(() =>
            {
                while (mListener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = mListener.GetContext(); } catch { return; }
                    Requests.Enqueue(context.Request.RawUrl);
                    var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                    var file = Files.Where(f => path.StartsWith(f.Key, StringComparison.Ordinal)).Select(f => f.Value).FirstOrDefault();
                    try
                    {
                        if (file == null)
                        {
                            context.Response.StatusCode = 404;
                        }
                        else
                        {
                            context.Response.ContentLength64 = file.Length;
                            context.Response.OutputStream.Write(file, 0, file.Length);
                        }
                        context.Response.Close();
                    }
                    catch { }
                }
            }) { IsBackground = true }.Start();
        }

        public void SetText(string path, string text)
        {
            Files[path] = Encoding.UTF8.GetBytes(text);
        }

        public static byte[] Zip(string folder, string password = "")
        {
            var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            DotZipHelper.CompressMulti(new List<string> { folder }, zip, password);
            var bytes = File.ReadAllBytes(zip);
            File.Delete(zip);
            return bytes;
        }

        public static string NewFolder(params string[] files)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            for (int i = 0; i < files.Length; i += 2)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, files[i])));
                File.WriteAllText(Path.Combine(folder, files[i]), files[i + 1]);
            }
            return folder;
        }

        public void Dispose()
        {
            mListener.Close();
        }

        /// <summary>Answers appSettings with the given values, and every other section as before.</summary>
        private sealed class ConfigSystem : IInternalConfigSystem
        {
            private readonly IInternalConfigSystem mInner;
            private readonly NameValueCollection mSettings;

            private ConfigSystem(IInternalConfigSystem inner, NameValueCollection settings)
            {
                mInner = inner;
                mSettings = settings;
            }

            public static void Install(NameValueCollection settings)
            {
                var loaded = ConfigurationManager.AppSettings;
                var field = typeof(ConfigurationManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                    .First(f => typeof(IInternalConfigSystem).IsAssignableFrom(f.FieldType));
                var inner = (IInternalConfigSystem)field.GetValue(null);
                if (inner.GetType().Name == nameof(ConfigSystem))
                {
                    foreach (string key in settings)
                        ConfigurationManager.AppSettings[key] = settings[key];
                    return;
                }
                foreach (string key in loaded.AllKeys.Where(k => settings[k] == null))
                    settings[key] = loaded[key];
                field.SetValue(null, new ConfigSystem(inner, settings));
            }

            public object GetSection(string configKey)
            {
                return configKey == "appSettings" ? mSettings : mInner.GetSection(configKey);
            }

            public void RefreshConfig(string sectionName)
            {
                mInner.RefreshConfig(sectionName);
            }

            public bool SupportsUserConfig => mInner.SupportsUserConfig;
        }
    }

    [CollectionDefinition("reader store")]
    public class ReaderStoreCollection : ICollectionFixture<PackagesFixture>
    {
    }

    /// <summary>Lesson preparation's courseware files and the packages the reader reads and writes.</summary>
    [Collection("reader store")]
    public class LessonAndPackagesTests
    {
        private readonly PackagesFixture mStore;

        public LessonAndPackagesTests(PackagesFixture store)
        {
            mStore = store;
        }

        private static CoursewareMainData NewCourseware(string bookId, string chapterId, string groupName, params string[] thumbnails)
        {
            return new CoursewareMainData
            {
                Id = Guid.NewGuid().ToString("N"),
                Title = groupName,
                TextbookId = bookId,
                ChapterId = chapterId,
                CourseWareResources = new ObservableCollection<CoursewarePageGroup>
                {
                    new CoursewarePageGroup
                    {
                        Id = groupName,
                        GroupName = groupName,
                        Pages = new ObservableCollection<CoursewarePageData>(thumbnails.Select(t => new CoursewarePageData { Id = Guid.NewGuid().ToString("N"), Thumbnail = t }))
                    }
                }
            };
        }

        [Fact]
        public void ACoursewareIsSavedAndLoadedBackWithItsPagesInTheirGroups()
        {
            var file = LantevanPathHelper.GetLantevanLessonFilePath("u1", "save-book", "c1");
            var courseware = NewCourseware("save-book", "c1", "g1", "a.jpg", "b.jpg");
            // The first page is a card as lesson preparation adds it; teaching opens it as a Card.
            var card = courseware.Pages.First();
            card.PreviewResourceType = PreviewResource.卡片;
            card.Content = new Editor { Version = 1d, Item = new List<EditorItem> { new EditorItem { Type = ElementType.Text, Mark = "hello" } } };
            Assert.True(courseware.SaveAs(file));

            Assert.True(file.TryLoad(out var loaded));
            Assert.Equal(1, loaded.CardCount);
            Assert.Equal(PreviewResource.Card, loaded.Pages.First().PreviewResourceType);
            Assert.Equal("hello", Assert.IsType<Editor>(loaded.Pages.First().Content).Item.Single().Mark);
            Assert.Equal("c1", loaded.ChapterId);
            Assert.Equal(new[] { "a.jpg", "b.jpg" }, loaded.Pages.Select(p => p.Thumbnail));
            Assert.All(loaded.Pages, p => Assert.Equal("g1", p.GroupId));
            Assert.False(string.IsNullOrEmpty(loaded.ModifyTime));

            File.WriteAllText(file, "{not json");
            Assert.False(file.TryLoad(out loaded));
            Assert.Null(loaded);
        }

        [Fact]
        public void ANewChaptersCoursewareTakesGroupsAndPagesAsTheLessonPanelAddsThemAndKeepsEachGroupApart()
        {
            // As the panel's new group and new clip do: a fresh courseware, unnamed groups, pages added to them.
            var data = new CoursewareMainData { ChapterId = "c2", TextbookId = "new-book" };
            data.CourseWareResources.Add(new CoursewarePageGroup { GroupName = "未命名" });
            data.CourseWareResources.Add(new CoursewarePageGroup { GroupName = "未命名" });
            data.CourseWareResources[0].Pages.Add(new CoursewarePageData { Id = "p1" });
            data.CourseWareResources[1].Pages.Add(new CoursewarePageData { Id = "p2" });
            var file = LantevanPathHelper.GetLantevanLessonFilePath("u1", "new-book", "c2");
            Assert.True(data.SaveAs(file));

            Assert.True(file.TryLoad(out var loaded));
            var groups = loaded.CourseWareResources;
            Assert.Equal(new[] { "p1", "p2" }, loaded.Pages.Select(p => p.Id));
            Assert.NotEqual(groups[0].Id, groups[1].Id);
            Assert.All(groups, g => Assert.All(g.Pages, p => Assert.Equal(g.Id, p.GroupId)));
        }

        [Fact]
        public void TheOfficialCoursewareIsFetchedWithItsReviewStatesAndAChapterWithoutOneIsNoError()
        {
            var served = NewCourseware("off-book", "c1", "official", "o.jpg", "p.jpg");
            var reviewed = served.CourseWareResources[0].Pages[0].Id;
            mStore.SetText("/pub_cloud/60/off-book/c1.xc", JsonConvert.SerializeObject(served));
            mStore.SetText("/pub_cloud/60/off-book/c3.xc", "{broken");
            mStore.SetText("/audit/textbook/sidebarState.json", "{\"_APP_RESULT_OPT_CODE\":110,\"card_list\":[{\"id\":\"" + reviewed + "\",\"state\":2}],\"ok_cnt\":3,\"no_cnt\":2,\"ng_cnt\":1}");

            var file = LantevanPathHelper.GetLantevanLessonFilePath("u1", "off-book", "c1", true);
            Assert.True(file.TryLoadOfficial(out var official));
            Assert.Equal("official", official.CourseWareResources.Single().GroupName);
            Assert.True(File.Exists(file));
            // The content-review server's states of the chapter's cards arrive in the background.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => official.TotalCount == 6, 5000));
            Assert.Equal(2, official.Pages.Single(p => p.Id == reviewed).AuditState);
            Assert.Equal(3, official.AuditedCount);

            var none = LantevanPathHelper.GetLantevanLessonFilePath("u1", "off-book", "c2", true);
            Assert.True(none.TryLoadOfficial(out official));
            Assert.Null(official);
            Assert.False(File.Exists(none));

            Assert.False(LantevanPathHelper.GetLantevanLessonFilePath("u1", "off-book", "c3", true).TryLoadOfficial(out official));
        }

        [Fact]
        public void TheOfficialCoursewareIsAskedForAtItsAddressWithTheClientIdAsItsQuery()
        {
            mStore.SetText("/pub_cloud/60/cid-book/c1.xc", JsonConvert.SerializeObject(NewCourseware("cid-book", "c1", "official")));

            Assert.True(LantevanPathHelper.GetLantevanLessonFilePath("u1", "cid-book", "c1", true).TryLoadOfficial(out var official));

            Assert.Equal("official", official.CourseWareResources.Single().GroupName);
            Assert.Contains("/pub_cloud/60/cid-book/c1.xc?client_id=c1", mStore.Requests);
        }

        [Fact]
        public void AnEmbeddedResourceIsFetchedOnceUnderItsStoredName()
        {
            mStore.SetText("/nq-a.mp3", "sound");
            var downloader = new PackageResDownloader();
            var res = new ResourcesModel { ResID = "r1", TbId = "nq-book", Type = "audio", ResourcePath = "pub/nq-a.mp3" };

            Assert.Equal(0, downloader.DownloadNqRes(res, out var info));
            Assert.Equal(Path.Combine(LantevanPathHelper.GetAesEncPath("21", "nq-book"), "nq-a.mp4"), info.FilePath);
            Assert.Equal("sound", File.ReadAllText(info.FilePath));

            mStore.Files.TryRemove("/nq-a.mp3", out _);
            Assert.Equal(0, downloader.DownloadNqRes(res, out info));
            Assert.Equal(-1, downloader.DownloadNqRes(new ResourcesModel { ResID = "r2", TbId = "nq-book", Type = "audio", ResourcePath = "pub/nq-missing.mp3" }, out info));
            Assert.False(File.Exists(Path.Combine(LantevanPathHelper.GetAesEncPath("21", "nq-book"), "nq-missing.mp4")));

            Assert.Equal(0, downloader.DownloadNqRes(new ResourcesModel { ResID = "r3", TbId = "nq-book", Type = "link", Gallery = 7 }, out info));
            Assert.True(info.IsFolder);
        }

        [Fact]
        public void AnAnnotationsFileIsAVideoOrASoundByItsExtension()
        {
            var video = new AnnotContentModel { FilePath = @"res\clip.MP4" };
            var sound = new AnnotContentModel { FilePath = @"res\song.mp3" };

            Assert.True(video.IsVideo());
            Assert.False(video.IsAudio());
            Assert.True(sound.IsAudio());
            Assert.False(sound.IsVideo());
        }

        [Fact]
        public void SharedComponentsAreFetchedAndAZipGoesWithTheFolderItUnpacksTo()
        {
            mStore.Files["/pub_cloud/20/comp.zip"] = PackagesFixture.Zip(PackagesFixture.NewFolder("comp/player.js", "js"));
            mStore.SetText("/pub_cloud/20/dict.js", "dict");
            var downloader = new PackageResDownloader();

            Assert.Equal(0, downloader.DownloadCommonFiles("0,comp.zip,dict.js,VoiceToolApp.zip,dict.js", out var files));
            var commonDir = LantevanPathHelper.GetDataCommonDir("20");
            Assert.Equal(2, files.Count);
            Assert.True(files[0].IsZip);
            Assert.Equal(commonDir, files[0].UnzipDirPath);
            Assert.Equal("js", File.ReadAllText(Path.Combine(commonDir, "comp", "player.js")));
            Assert.Equal(Path.Combine(commonDir, "dict.js"), files[1].FilePath);

            Assert.Equal(-1, downloader.DownloadCommonFiles("absent.js", out files));
            downloader.CancelToken = new CancellationToken(true);
            Assert.Equal(-1, downloader.DownloadCommonFiles("dict.js", out files));
        }

        [Fact]
        public void AUserResourceIsTakenFromDiskOrFetchedFromTheUsersCloud()
        {
            var local = PackagesFixture.NewFolder("note.txt", "mine");
            var downloader = new PackageResDownloader();
            Assert.Equal(0, downloader.DownloadUserRes(new UserResourceModel { ID = "u-1", FullPath = Path.Combine(local, "note.txt") }, out var info));
            Assert.Equal(Path.Combine(local, "note.txt"), info.FilePath);

            mStore.SetText("/my_cloud/org/u1/sys/resuser/cloud.txt", "cloud");
            Assert.Equal(0, downloader.DownloadUserRes(new UserResourceModel { ID = "u-2", FilePath = "/my_cloud/org/u1/sys/resuser/cloud.txt" }, out info));
            Assert.Equal(Path.Combine(LantevanPathHelper.GetResUserFolder("u1"), "cloud.txt"), info.FilePath);
            Assert.Equal("cloud", File.ReadAllText(info.FilePath));

            Assert.Equal(-1, downloader.DownloadUserRes(new UserResourceModel { ID = "u-3", FilePath = "/my_cloud/org/u1/sys/resuser/gone.txt" }, out info));
        }

        [Fact]
        public void TheBooksToolsAreInstalledAndGoWithTheirFolders()
        {
            mStore.SetText("/textbook/tById.json", "{\"_APP_RESULT_OPT_CODE\":110,\"textbook\":{\"ex_rely\":\"CharacterCartTool.zip,0\"}}");
            mStore.Files["/pub/1003/CharacterCartTool.zip"] = PackagesFixture.Zip(PackagesFixture.NewFolder("card.html", "card"));
            SQLiteHelper.SqliteConn.InsertOrReplace(new AppEntity { appId = "1003", version = 2, localVersion = 0, path = "pub/1003/CharacterCartTool.zip" });

            Assert.Equal(0, new PackageResDownloader().DownloadBookTools("tool-book", out var files));
            Assert.Equal(LantevanPathHelper.GetAppToolPath("1003"), files.Single().FilePath);
            Assert.True(files.Single().IsFolder);
            Assert.Equal("card", File.ReadAllText(Path.Combine(LantevanPathHelper.GetAppToolPath("1003"), "card.html")));

            SQLiteHelper.SqliteConn.InsertOrReplace(new AppEntity { appId = "1003", version = 3, localVersion = 2, path = "pub/1003/v3/CharacterCartTool.zip" });
            Assert.Equal(-1, new PackageResDownloader().DownloadBookTools("tool-book", out files));
        }

        /// <summary>A package as the export writes it: the zip's password encrypted in a 4096-byte head, then the zip.</summary>
        private static string NewCoursewarePackage(string folder, string password)
        {
            var head = new byte[4096];
            var key = Encoding.UTF8.GetBytes(new EncryptorHelper().StringEncrypt(password));
            Buffer.BlockCopy(key, 0, head, 0, key.Length);
            var package = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xze");
            File.WriteAllBytes(package, head.Concat(PackagesFixture.Zip(folder, password)).ToArray());
            return package;
        }

        [Fact]
        public void ACoursewarePackageIsUnpackedIntoTheStoreAndAddedToTheChaptersCourseware()
        {
            var data = NewCourseware("pkg-book", "c1", "from package", "~|xznOffline/thumbnail/t1.jpg");
            var folder = PackagesFixture.NewFolder(
                "xlp100.xc", JsonConvert.SerializeObject(data),
                "thumbnail/t1.jpg", "thumb",
                "textbook/Data/AESENC/pub_cloud/51/pkg-book/pkg-book.pipdf", "pdf",
                "Tools/1009/tool.html", "tool");
            var package = NewCoursewarePackage(folder, "u1--xlp100&&salt");
            var lessonFile = LantevanPathHelper.GetLantevanLessonFilePath("u1", "pkg-book", "c1");
            NewCourseware("pkg-book", "c1", "mine", "m.jpg").SaveAs(lessonFile);

            var progress = new List<int>();
            var result = PackageImportExtensions.Import(package, "u1", (done, total) => { progress.Add(done); return true; });

            Assert.Equal(new[] { "mine", "from package" }, result.CourseWareResources.Select(g => g.GroupName));
            var thumbnail = result.Pages.Last().Thumbnail;
            Assert.Equal("thumb", File.ReadAllText(thumbnail));
            Assert.StartsWith(Path.Combine(LantevanPathHelper.GetUserLessonFolder("u1", "pkg-book", false), "c1").Replace('\\', '/'), thumbnail);
            Assert.Equal("pdf", File.ReadAllText(Path.Combine(LantevanPathHelper.GetAesEncPath("51", "pkg-book"), "pkg-book.pipdf")));
            Assert.Equal("tool", File.ReadAllText(Path.Combine(LantevanPathHelper.GetAppToolPath("1009"), "tool.html")));
            Assert.Equal(100, progress.Last());
            Assert.True(lessonFile.TryLoad(out var saved));
            Assert.Equal(2, saved.CourseWareResources.Count);

            var wrongKey = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xze");
            File.WriteAllBytes(wrongKey, File.ReadAllBytes(NewCoursewarePackage(folder, "other")).Take(4096).Concat(File.ReadAllBytes(package).Skip(4096)).ToArray());
            Assert.ThrowsAny<Exception>(() => PackageImportExtensions.Import(wrongKey, "u1"));
        }

        /// <summary>A user-data package: the folder zipped and protected.</summary>
        private static string NewUserDataPackage(string userId, string bookId, string resourceFile)
        {
            var resources = new UserResourceModelList { new UserResourceModel { ID = "ur-1", Tbid = bookId, Creator = userId, Title = "n1", FullPath = @"C:\old\" + resourceFile } };
            var folder = PackagesFixture.NewFolder(
                ImportUserResesManager.BookStateJson, JsonConvert.SerializeObject(new TransferTextbookModel { UserID = userId, TextBookId = bookId }),
                ImportUserResesManager.UserResourcesJson, JsonConvert.SerializeObject(resources),
                "res/" + resourceFile, "note",
                "FDF/3.fdf", "fdf",
                "FDF/notes.fdf", "fdf");
            var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            File.WriteAllBytes(zip, PackagesFixture.Zip(folder));
            var package = Path.Combine(Path.GetTempPath(), bookId + "_ebook_" + Guid.NewGuid().ToString("N") + ".dzip");
            new EncryptorHelper().FileEncrypt(zip, package);
            return package;
        }

        [Fact]
        public void AUserDataPackageBringsTheResourcesAndPageAnnotationsOfTheBook()
        {
            var pages = new List<int>();
            var added = new List<string>();
            var progress = new List<double>();
            var importer = new ImportUserResesManager
            {
                DoWorkerArg = new DoWorkEventArgs(null),
                SetProcessValueCallBack = p => progress.Add(p),
                ImportFDFCallBack = (page, file) => { pages.Add(page); return true; },
                AddUserResCallBack = (res, check) => added.Add(res.ID)
            };

            importer.ImportBookUserRes(NewUserDataPackage("u1", "ud-book", "n1.txt"), "ud-book", "u1");

            Assert.Null(importer.DoWorkerArg.Result);
            Assert.Equal(new[] { 3 }, pages);
            Assert.Equal(new[] { "ur-1" }, added);
            Assert.Equal(100, progress.Last());
            var imported = new UserResourceDataAccess().GetUserResourcesById("ur-1");
            Assert.Equal(Path.Combine(LantevanPathHelper.GetResUserFolder("u1"), "n1.txt"), imported.FullPath);
            Assert.Equal("note", File.ReadAllText(imported.FullPath));
            Assert.True(importer.DeleteImportFiles());

            // Another user's package, another book's, and a resource already here that the user keeps.
            importer = new ImportUserResesManager { DoWorkerArg = new DoWorkEventArgs(null) };
            importer.ImportBookUserRes(NewUserDataPackage("u2", "ud-book", "n1.txt"), "ud-book", "u1");
            Assert.Equal("错误代码:65416", importer.DoWorkerArg.Result);
            importer.ImportBookUserRes(NewUserDataPackage("u1", "ud-other", "n1.txt"), "ud-book", "u1");
            Assert.Equal("错误代码:65446", importer.DoWorkerArg.Result);

            File.WriteAllText(imported.FullPath, "changed here");
            importer = new ImportUserResesManager { DoWorkerArg = new DoWorkEventArgs(null), ShowQuestionMessgaeCallBack = message => false };
            importer.ImportBookUserRes(NewUserDataPackage("u1", "ud-book", "n1.txt"), "ud-book", "u1");
            Assert.Null(importer.DoWorkerArg.Result);
            Assert.Equal("changed here", File.ReadAllText(imported.FullPath));
        }
    }
}
