/*
 * Loads a book's detail model and then fills its image list on a background thread. GetBookDetail
 * gets the model through GetBookInfo, which reads the request cache or local files. On the
 * dispatcher it then assigns the model, selects the cover and starts the loader thread. That
 * thread reads an encrypted images descriptor and keeps the type "4" entries. For each entry it
 * either lists a file already on disk or downloads it, through an entitlement and download-request
 * chain for ids starting with "1_" or a direct URL otherwise, and then refreshes cached descriptor
 * JSON. Every change to bound properties and to BookImagesLst goes through Dispatcher.Invoke.
 */
using SELMELIO.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using lantevan.sdk.models;
using System.Net;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows;
using Newtonsoft.Json.Linq;
using lantevan.sdk.books.Common;
using lantevan.sdk.books.Model;
using SELMELIO.Logs;
using App = System.Windows.Application;

namespace lantevan.sdk.books.ViewModel
{
    public partial class BookDetailDtpViewModel  : BaseModel
    {
        #region Properties

        /// <summary>
        /// 图书详情
        /// </summary>
        private BookDetailDtpModel mBookDetail;
        /// <summary>
        /// 获取或设置图书详情
        /// </summary>
        public BookDetailDtpModel BookDetail
        {
            get { return mBookDetail; }
            // Assigned on the dispatcher by GetBookDetail, and may be null when GetBookInfo finds
            // no detail.
            set { this.SetProperty(ref mBookDetail, value); }
        }

        /// <summary>
        /// 当前选中的图片
        /// </summary>
        private string selectImagePath = string.Empty;
        /// <summary>
        /// GetBookDetail sets this to the book's cover path, or to empty when BookDetail is null.
        /// </summary>
        public string SelectedImagePath
        {
            get { return selectImagePath; }
            set
            {
                SetProperty(ref selectImagePath, value);
            }
        }

        /// <summary>
        /// 图片列表
        /// </summary>
        private ObservableCollection<ImagePathModel> mBookImagesLst;
        /// <summary>
        /// GetBookDetail only clears and adds to this collection and never replaces it, so it must
        /// already hold a collection before the loader thread adds images.
        /// </summary>
        public ObservableCollection<ImagePathModel> BookImagesLst
        {
            get { return mBookImagesLst; }
            set { this.SetProperty(ref this.mBookImagesLst, value); }
        }

        /// <summary>
        /// 显示等待信息
        /// </summary>
        private Visibility mShowWaitingControl;
        /// <summary>
        /// Set to Visible when image loading starts and to Hidden in the loader's finally block, so
        /// it is hidden again whether loading finishes, returns early or throws.
        /// </summary>
        public Visibility ShowWaitingControl
        {
            get { return mShowWaitingControl; }
            set { this.SetProperty(ref this.mShowWaitingControl, value); }
        }
        #endregion

        /// <summary>
        /// 获取书籍
        /// </summary>
        public bool GetBookDetail(string id)
        {
            // GetBookInfo runs on the calling thread, and only the assignments and the thread
            // start below go through the dispatcher.
            var model = GetBookInfo(id);
            App.Current.Dispatcher.Invoke(() =>
            {
                BookDetail = model;
                // Falls back to an empty path when no model was found.
                SelectedImagePath = BookDetail?.Cover ?? string.Empty;
                #region 加载图序列
                this.ShowWaitingControl = Visibility.Visible;

                // The thread is created inside the dispatcher callback but runs off the UI thread,
                // so each UI-bound update inside it is marshalled back with Dispatcher.Invoke.
                Thread thBookImages = new Thread(() =>
                {
                    try
                    {
                        string jsonImagesPath = string.Empty;
                        string jsonImagesConfigPath = string.Empty;

                        // Ids starting with "1_" use a fixed descriptor in the books folder and
                        // stop quietly when it is absent. Other ids use a per-book path, e.g. id
                        // "42" gives BIG42\json\detail\images.json under the books folder.
                        if(id.StartsWith(@"1_"))
                        {
                            jsonImagesPath = System.IO.Path.Combine(PathHelper.GetBooksPath(), $@"empty.json");

                            if(!File.Exists(jsonImagesPath))
                            {
                                // Returning from the lambda still runs the finally block, which
                                // hides the waiting control.
                                return;
                            }
                        }
                        else
                        {
                            jsonImagesPath = System.IO.Path.Combine(PathHelper.GetBooksPath(), $@"BIG{id}\json\detail\images.json");
                        }

                        // Decrypts the descriptor with m_Bytes and m_Iv. A null result skips all
                        // image and cache work.
                        var imagesModel = EncryptHelper.LoadContentFromFile(jsonImagesPath, m_Bytes, m_Iv)?.ToObject<ImagesModel>();
                        if (imagesModel != null)
                        {
                            App.Current.Dispatcher.Invoke(() =>
                            {
                                // The list is cleared first so that loading another book does not
                                // append to the previous book's images.
                                BookImagesLst?.Clear();
                            });


                            // Keeps entries whose imageType is "4" and puts those with a non-empty
                            // islandbookimage first, because IsNullOrEmpty is false for them and
                            // false sorts before true. Ordering is stable, so descriptor order
                            // holds within each group.
                            var resultImages = from imageitem in imagesModel.images
                                               where imageitem.imageType.Equals("4")
                                               orderby string.IsNullOrEmpty(imageitem.islandbookimage) ascending
                                               select imageitem;

                            // One client, with a fixed user agent, serves every image download and
                            // descriptor fetch in this thread.
                            WebClient webclient = new WebClient();
                            webclient.Headers.Set(HttpRequestHeader.UserAgent, @"SELMELIO");
                          
                            foreach (var item in resultImages)
                            {
                                // picpaksmall is appended straight after BIG{id}, e.g. id "42" and
                                // "/img/a.png" give BIG42/img/a.png under the books folder.
                                var imagepath = System.IO.Path.Combine(PathHelper.GetBooksPath(), $@"BIG{id}{item.picpaksmall}");
                                // Entries that resolve outside the books folder, for instance
                                // through ".." segments, are skipped and nothing is written for
                                // them.
                                if (!IsWithinFolder(PathHelper.GetBooksPath(), imagepath))
                                {
                                    continue;
                                }

                                // A file already on disk is listed without any network access, as
                                // in the else branch below.
                                if (!File.Exists(imagepath))
                                {
                                    // The target directory is created before any download so that
                                    // DownloadFile can write the file.
                                    Directory.CreateDirectory(Path.GetDirectoryName(imagepath));
                                    var imageUrl = $"{ServiceResourceApiUrl}{item.picpaksmall}";
                                    
                                    // A failure for one image is logged and the loop goes on to
                                    // the next image. Only the return statements inside end the
                                    // whole loop.
                                    try
                                    {
                                        if (id.StartsWith(@"1_"))
                                        {
                                            EntitlementModel entitlementModel = new EntitlementModel();
                                            entitlementModel.bid = id;
                                            entitlementModel.resourceid = "";
                                            entitlementModel.licensetype = "Country";
                                            entitlementModel.productfamilyid = "Entitlment";


                                            // Asks the entitlement endpoint about this book id
                                            // before any download is made.
                                            HttpToken httpTokenEntitlement = JSRealizer.JSRequest<EntitlementModel>(EntitlementModel.ENTITLEMENT, entitlementModel);

                                            if (httpTokenEntitlement.Result == true)
                                            {
                                                JToken jTokenEntitlement = httpTokenEntitlement.JsonData;
                                                // A reply without errorcode leaves this image undone
                                                // and moves on. A nonzero errorcode returns, which
                                                // ends the loop and also skips the descriptor
                                                // caching after it.
                                                if (jTokenEntitlement["errorcode"] != null)
                                                {
                                                    int errorCode = jTokenEntitlement["errorcode"].GetValue<int>();
                                                    if (errorCode != 0)
                                                    {
                                                        return;

                                                    }
                                                    jTokenEntitlement = jTokenEntitlement["result"];
                                                    MembershipLicense membershipLicense = jTokenEntitlement.ToObjectJS<MembershipLicense>();
                                                    // A bids value of "*" fetches the resource named by
                                                    // entitlementresourceid directly. Any other value
                                                    // goes through the free-book request built below.
                                                    if (membershipLicense.bids == "*")
                                                    {
                                                        var entitlementresourceid = membershipLicense.entitlementresourceid;

                                                        ImageRequestModel imageRequestModel = new ImageRequestModel();
                                                        imageRequestModel.productOid = "getLargeFile";
                                                        imageRequestModel.oid = entitlementresourceid;

                                                        // On success the reply's FileLink is downloaded
                                                        // straight into imagepath.
                                                        HttpToken httpToken = JSRealizer.DownRequest<ImageRequestModel>(ImageRequestModel.Url, imageRequestModel);
                                                        if (httpToken.Result == true)
                                                        {
                                                            webclient.DownloadFile(httpToken.FileLink, imagepath);



                                                            App.Current.Dispatcher.Invoke(() =>
                                                            {
                                                                // The local path serves as both ImageUrl and
                                                                // IslandBookImageUrl, and the island flag follows
                                                                // islandbookimage.
                                                                BookImagesLst.Add(new ImagePathModel
                                                                {
                                                                    ImageUrl = imagepath,
                                                                    hasIslandBookImage = !string.IsNullOrEmpty(item.islandbookimage),
                                                                    IslandBookImageUrl = imagepath,
                                                                    islandBookWidth = item.islandbookwidth,
                                                                    islandBookHeignt = item.islandbookheight
                                                                });
                                                            });

                                                            SetFileModelChanges("add", imagepath);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Strips "p" from arrpage to build an exclusion
                                                        // filter, e.g. arrpage "p1,p2" gives "!(product_id
                                                        // in (1,2))".
                                                        string s = "!(product_id in (" + membershipLicense.arrpage.Replace("p", "") + "))";

                                                        FreemiumModel freemiumModel = new FreemiumModel();
                                                        freemiumModel.version = ConfigurationClientParam.appMinDataVersion;
                                                        freemiumModel.productOid = id;
                                                        freemiumModel.returntype = "entitlement";
                                                        freemiumModel.filter = s;

                                                        HttpToken httpToken = JSRealizer.DownRequest<FreemiumModel>(FreemiumModel.Url, freemiumModel, BarTextInfoModel.FREEBOOKURL);

                                                        if (httpToken.Result == true)
                                                        {
                                                            JToken jToken = httpToken.JsonData;

                                                            // Re-sends the same request while the reply's status
                                                            // is "processing". The FileLink of the last reply is
                                                            // the one used.
                                                            while (jToken["status"].GetValue<string>().Equals("processing"))
                                                            {
                                                                httpToken = JSRealizer.DownRequest<FreemiumModel>(FreemiumModel.Url, freemiumModel, BarTextInfoModel.FREEBOOKURL);
                                                                jToken = httpToken.JsonData;
                                                            }



                                                            // Downloads first go to a temporary path, e.g. id
                                                            // "1_7" and "/img/a.ipuz" give /tmp1_7/img/a.ipuz,
                                                            // resolved against the current drive.
                                                            var tempImagePath = $"/tmp{id}{item.picpaksmall}";
                                                            // Entries whose temporary path resolves outside
                                                            // /tmp{id} are skipped, and the loop moves on to the
                                                            // next image.
                                                            if (!Path.GetFullPath(tempImagePath).StartsWith(Path.GetFullPath($"/tmp{id}"), StringComparison.OrdinalIgnoreCase))
                                                            {
                                                                continue;
                                                            }
                                                           

                                                            Directory.CreateDirectory(Path.GetDirectoryName(tempImagePath));
                                                            webclient.DownloadFile(httpToken.FileLink, tempImagePath);

                                                            
                                                            // Targets ending in ".ipuz" are read as zip archives
                                                            // from the temporary copy, and a PNG entry is
                                                            // extracted into imagepath.
                                                            if (imagepath.EndsWith(".ipuz"))
                                                            {
                                                                using (FileStream fileStream = File.OpenRead(tempImagePath))
                                                                {
                                                                    System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(fileStream, System.IO.Compression.ZipArchiveMode.Read);

                                                                    if (archive.Entries.Count > 0)
                                                                    {
                                                                        foreach (System.IO.Compression.ZipArchiveEntry entry in archive.Entries)
                                                                        {
                                                                            // The ".ipuz" file name without its extension is
                                                                            // matched. The first PNG entry whose name contains
                                                                            // that name is written to imagepath, and
                                                                            // the loop stops there.
                                                                            if (entry.FullName.Contains(Path.GetFileNameWithoutExtension(imagepath)) && entry.FullName.EndsWith(".png"))
                                                                            {
                                                                             

                                                                                using (Stream stream = entry.Open())
                                                                                {
                                                                                    Directory.CreateDirectory(Path.GetDirectoryName(imagepath));
                                                                                   

                                                                                    using (System.IO.FileStream filedata = File.Create(imagepath))
                                                                                    {
                                                                                        stream.CopyTo(filedata);
                                                                                        filedata.Close();
                                                                                    }
                                                                                }

                                                                                break;
                                                                            }
                                                                        }

                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {

                                                                
                                                                // For other targets the temporary copy is not used,
                                                                // and the same FileLink is downloaded again into
                                                                // imagepath.
                                                                webclient.DownloadFile(httpToken.FileLink, imagepath);
                                                            }



                                                            App.Current.Dispatcher.Invoke(() =>
                                                            {
                                                                BookImagesLst.Add(new ImagePathModel
                                                                {
                                                                    ImageUrl = imagepath,
                                                                    hasIslandBookImage = !string.IsNullOrEmpty(item.islandbookimage),
                                                                    IslandBookImageUrl = imagepath,
                                                                    islandBookWidth = item.islandbookwidth,
                                                                    islandBookHeignt = item.islandbookheight
                                                                });
                                                            });

                                                            // The file is reported as added only after it has
                                                            // been written and listed.
                                                            SetFileModelChanges("add", imagepath);
                                                        }
                                                    }
                                                }
                                            }



                                        }
                                        else
                                        {
                                            // Without a connection the thread returns. This ends
                                            // the loop for all remaining images, including ones
                                            // already on disk, and skips the descriptor caching.
                                            if (!InternetCheckConnect())
                                            {
                                                return;
                                            }
                                            // Non-"1_" images come straight from
                                            // ServiceResourceApiUrl followed by picpaksmall.
                                            webclient.DownloadFile(imageUrl, imagepath);

                                            App.Current.Dispatcher.Invoke(() =>
                                            {
                                                BookImagesLst.Add(new ImagePathModel
                                                {
                                                    ImageUrl = imagepath,
                                                    hasIslandBookImage = !string.IsNullOrEmpty(item.islandbookimage),
                                                    IslandBookImageUrl = imagepath,
                                                    islandBookWidth = item.islandbookwidth,
                                                    islandBookHeignt = item.islandbookheight
                                                });
                                            });

                                            SetFileModelChanges("add", imagepath);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogHelper.Instance.Error(ex);
                                    }
                                }
                                else
                                {
                                    // Files already present are listed as they are, with no
                                    // download and no change report.
                                    App.Current.Dispatcher.Invoke(() =>
                                    {
                                        BookImagesLst.Add(new ImagePathModel
                                        {
                                            ImageUrl = imagepath,
                                            hasIslandBookImage = !string.IsNullOrEmpty(item.islandbookimage),
                                            IslandBookImageUrl = imagepath,
                                            islandBookWidth = item.islandbookwidth,
                                            islandBookHeignt = item.islandbookheight
                                        });
                                    });
                                }
                            }

                            // imagesModel.json names a file relative to the cache folder. It is
                            // fetched only when its resolved path stays inside that folder.
                            jsonImagesPath = System.IO.Path.Combine(PathHelper.GetCachePath(), imagesModel.json);
                            bool imagesJsonInCache = IsWithinFolder(PathHelper.GetCachePath(), jsonImagesPath);
                            if (imagesJsonInCache)
                            {
                                // Fetched on every load, overwriting any cached copy.
                                byte[] imagesBytes = webclient.DownloadData($"{ServiceResourceApiUrl}{imagesModel.json}");
                                FileHelper.FileWriteAllByte(jsonImagesPath, imagesBytes);
                            }


                            // The images config exists only for ids not starting with "1_", and it
                            // gets the same cache-folder check.
                            if (!id.StartsWith(@"1_"))
                            {
                                jsonImagesConfigPath = System.IO.Path.Combine(PathHelper.GetCachePath(), imagesModel.imagesConfig);
                                if (IsWithinFolder(PathHelper.GetCachePath(), jsonImagesConfigPath))
                                {
                                    byte[] imagesConfigJsonBytes = webclient.DownloadData($"{ServiceResourceApiUrl}{imagesModel.imagesConfig}");
                                    FileHelper.FileWriteAllByte(jsonImagesConfigPath, imagesConfigJsonBytes);

                                    SetFileModelChanges("add", jsonImagesConfigPath);
                                }
                            }
                            // The images descriptor is reported after the optional config, and
                            // only when it was written.
                            if (imagesJsonInCache)
                            {
                                SetFileModelChanges("add", jsonImagesPath);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches failures outside the per-image handler, such as descriptor
                        // decryption or cache downloads, so the thread always reaches finally.
                        LogHelper.Instance.Error(ex);
                    }
                    finally
                    {
                        App.Current.Dispatcher.Invoke(() =>
                        {
                            this.ShowWaitingControl = Visibility.Hidden;
                        });
                    }

                });
                // As a background thread it does not keep the process alive when the application
                // exits.
                thBookImages.IsBackground = true;
                thBookImages.Start();
                #endregion
            });
            return true;
        }


        /// <summary>
        /// Resolves both paths to full form and compares prefixes ignoring case. An empty base
        /// means the current directory. The trailing separator keeps siblings out, e.g. base
        /// C:\data\books rejects C:\data\books2\x because "C:\data\books\" is not its prefix. The
        /// base folder itself also returns false.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the detail model from the request cache when IsHttp is set, and falls back to local
        /// files when the cache gives nothing. Otherwise only local files are used. Both local
        /// functions write to the captured model, which is returned at the end and stays null when
        /// nothing is found or local reading throws.
        /// </summary>
        private BookDetailDtpModel GetBookInfo(string id)
        {
            BookDetailDtpModel model = null;

            // Reads the detail from local files. Any exception is logged, and the model is left as
            // it was when the exception occurred.
            void Localization()
            {
                #region 本地图书详情信息
                try
                {
                    // "1_" ids read the "data" object of a fixed local JSON file, and that file's
                    // path also becomes the cover.
                    if (id.StartsWith(@"1_"))
                    {
                        var ipuzpath = Path_Combine($@"books\empty.json");
                        var contentjson = FileHelper.ReadFile(ipuzpath).ToObject<object>().ToString();
                        var json = JToken.Parse(contentjson);
                        if (json != null)
                        {
                            json = json["data"];
                            model = json.ToObject<BookDetailDtpModel>();

                            #region 处理封面
                            model.Cover = Path_Combine($@"books\empty.json");
                            #endregion

                            #region 获取useceneiconclass
                            // Joins the entries with a trailing space after each, e.g. ["a","b"]
                            // gives "a b ".
                            JArray jArray = (JArray)json["useceneiconclass"];
                            if (jArray != null)
                            {
                                string useCeneIconclasslst = string.Empty;
                                foreach (var item in jArray)
                                {
                                    useCeneIconclasslst += item.GetValue<string>() + " ";
                                }
                                model.UseceneiconclassDescription = useCeneIconclasslst;
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        model = GetBook(id);
                        if (model != null)
                        {
                            #region 处理封面
                            // Keeps only the last two segments of the cover URL, e.g. Id 42 with
                            // ".../covers/c1.jpg" gives books\big42\covers\c1.jpg. A cover with
                            // fewer than two segments throws here, which is caught, and the model
                            // keeps its original cover.
                            var paths = model.Cover.Split('/');
                            var secondPath = paths[paths.Length - 2];
                            var lastPath = paths[paths.Length - 1];
                            model.Cover = Path_Combine($@"books\big{model.Id}\{secondPath}\{lastPath}");
                            #endregion
                        }
                    }
                }
                catch (Exception ex)
                {
                    #region 记录异常日志
                    LogHelper.Instance.Error(ex);
                    #endregion
                }
                #endregion
            }

            // A non-empty cached string is deserialized into the model. An empty string, or a
            // result that is still null, falls back to local files.
            void BookDetailCacheCallBak(string bookInfo)
            {
                if (!string.IsNullOrEmpty(bookInfo))
                {
                    model = bookInfo != null ? bookInfo.ToObject<BookDetailDtpModel>() : null;
                }
                if (model == null) Localization();
            }


            #region 缓存图书详情信息
            if (IsHttp)
            {
                // The cache entry is keyed by the API version and the book id under the name
                // "BookDetailDtp", with the cache's Expired setting passed along.
                HttpModelRequestCache.GetInstance().Get(new { _apiVersion = RequestApiVersion, id },
                    "BookDetailDtp",
                    BookDetailCacheCallBak,
                    HttpModelRequestCache.Expired);
            }
            else
            {
                Localization();
            }
            #endregion
            return model;
        }
    }
}
