/*
 * Opens one embedded resource of a textbook for the reader. OpenNQRes looks up the resource record
 * and closes the current resource window. It then records an analytics event, clears the
 * annotation drawing state, and turns the stored file path into a usable path according to the
 * file extension. Gallery, HTML and other files are decrypted into the book's decrypt folder,
 * while sound and video are read from the encrypted folder. After an opening toast, an if-chain on
 * the same extension hands the path to the gallery, image, audio, video, HTML, GGB or PDF viewer,
 * and falls back to a URL fetched by resource id when no local file exists. The delegates declared
 * alongside describe callbacks for starting a class, returning to a menu, and syncing or saving
 * answer data on exit.
 */
using lantevan.sdk.models;
using System;
using System.IO;
using System.Windows;
using SELMELIO.Windows;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.ViewModel;
using System.Collections.Generic;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.Models;
using SELMELIO.LantevanUtility;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.HttpProxy;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.Utilities;
using lantevan.sdk.utility.View;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.reader.View.TextbookAnswer;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader : System.Windows.Window
    {
        /// <summary>
        /// 展开游戏列表事件
        /// </summary>
        /// <param name="bookId">教材ID</param>
        /// <param name="chapterId">章节ID</param>
        /// <param name="chapterName">课程名称</param>
        public delegate void StartClass(string bookId, string chapterId, string chapterName);

        /// <summary>
        /// 退出响应事件
        /// </summary>
        /// <param name="menuIndex">最后菜单索引</param>
        public delegate void NavigateToMenue(SELMELIO.Enums.MainMenuEnums menuIndex);

        /// <summary>
        /// 退出阅读器同步数据
        /// </summary>
        /// <param name="bookid">教材id</param>
        public delegate void ExitReaderSyncData(string bookid);

        /// <summary>
        /// 退出阅读器保存答案数据
        /// </summary>
        /// <param name="bookid">教材id</param>
        /// <param name="fdfFlg">是否获取本地fdf答案数据</param>
        public delegate void ExitReaderSaveAnswerData(string bookid,bool fdfFlg);

        /// <summary>
        /// 打开教材内嵌资源
        /// </summary>
        /// <param name="annotContent"></param>
        /// <param name="textBookId"></param>
        private async void OpenNQRes(SELMELIO.Models.AnnotContentModel annotContent, string textBookId,bool isClosePicView,bool isPopMenuRes)
        {
            // Only courseware annotations carry PageId, StartTime and EndTime. For any other
            // annotation pageModel is null, so every later use goes through ?. and the toolbar
            // call receives true.
            var pageModel = annotContent as lantevan.sdk.models.LessonData.CoursewareAnnotContentModel;
            SetToolbarDefaultFeature(pageModel==null);
            // A null or empty textBookId falls back to the reader's current TextbookID. The
            // resolved id selects both folders used below.
            var book_Id = string.IsNullOrEmpty(textBookId) ? TextbookID : textBookId;
            // A null annotation does nothing at all, not even the opening toast.
            if (annotContent != null)
            {
                /******************** 加载资源资源 **********************/
                var resource = mResourcesDataAccess.GetResInfoByResId(annotContent.Id);
                // The previous resource window is closed before the token check, so an invalid
                // session still closes it and then returns without opening anything.
                mBookResHelper.CloseResWindow(isClosePicView);
                // Only this project branch checks the token; on other branches the open continues
                // regardless.
                if (SdkConstants.PROJECT_BRANCH_TYPE == SELMELIO.Enums.ProjectBranchEnum.JUXIAPING && SdkConstants.IsTokenInvalid)
                {
                    SELMELIO.Logs.LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                    return;
                }

                // The event is sent before any decryption, so it is recorded even when the format
                // later turns out to be unsupported or the GGB tool is updating.
                TrackerManager.Tracker.OnEvent(new EventActivity()
                {
                    ActionId = "jx200305",
                    Passive = annotContent.Id,
                    FromPos = $"{mClassPath}.OpenNQRes",
                    Params = $"教材id:{TextbookID}"
                });

                //重置所有批注绘制数据
                SaveDrawData("");
                // The drawing reset also runs for every annotation that reaches this point,
                // whatever its format.
                ResetDrawModel();
                // Both folders are built from the same fixed category argument and the resolved
                // book id. Decrypted copies go to the first folder, while sound and video paths
                // are combined under the second.
                string decryptDataFolderPath = LantevanPathHelper.GetDecryptDataFolderPath("21", book_Id);
                string encryptionPath = LantevanPathHelper.GetAesEncPath("21", book_Id);
                // The extension is lower-cased so it matches the switch cases and the later
                // equality tests; for example "Intro.MP4" yields ".mp4".
                var extension = Path.GetExtension(annotContent.FilePath)?.ToLowerInvariant();
                var imgUrlList = new List<string>();

                // This analytics payload is passed to every viewer below. Its PageId stays null
                // for non-courseware annotations.
                var bookResAnalyticsData = new BookResAnalyticsData()
                {
                    IsEmbeddedRes = true,
                    ResId = annotContent.Id,
                    BookId = book_Id,
                    PageId = pageModel?.PageId
                };

                // This stays null unless an HTML resource has ShowType 1001. In that case it
                // carries the current app background image to the H5 viewer.
                CustomRequestHandler customRequestHandler = null;
                var decryptFilePath = string.Empty;
                // The switch only produces decryptFilePath; the viewer is chosen afterwards by the
                // if-chain, which tests the extension again.
                switch (extension)
                {
                    // The gallery branch below treats this result as a directory of image files
                    // rather than a single file.
                    case ".images":
                        decryptFilePath = mBookResHelper.DecryptGalleryRes(annotContent.FilePath, encryptionPath, decryptDataFolderPath);
                        break;
                    case ".html":
                        decryptFilePath = mBookResHelper.DecryptH5Res(annotContent.FilePath, encryptionPath, decryptDataFolderPath, true);
                        if (annotContent.ShowType == 1001)
                        {
                            // For this show type, any toasts already open are closed before the
                            // request handler is built.
                            ToastWin.CloseOpenedInfos();
                            customRequestHandler = new CustomRequestHandler
                            {
                                BgFilePath = GetCurAppBgImg()
                            };
                        }
                        break;
                    default:
                        // Sound and video are not decrypted here. Their path is combined under the
                        // encrypted folder, resolved through GetRealMediaPath, and later wrapped
                        // in a proxy URL if the file exists.
                        if (FileFormat.lstFormateSound.Contains(extension) || FileFormat.lstFormateMV.Contains(extension))
                        {
                            decryptFilePath = Path.Combine(encryptionPath, annotContent.FilePath);
                            decryptFilePath = GetRealMediaPath(decryptFilePath);
                        }
                        else
                        {
                            // Every remaining extension takes this route, including single images,
                            // GGB and PDF.
                            decryptFilePath = mBookResHelper.DecryptNormalRes(annotContent.FilePath, encryptionPath, decryptDataFolderPath);
                        }
                        break;
                }

                // This toast is shown for every extension. An unsupported format gets a second
                // warning toast, and a GGB resource whose tool is updating gets an update toast
                // instead of a viewer.
                ShowToastInfo(new ToastInfo()
                {
                    Content = "正在打开...",
                    IconType = ToastMessageIconType.OK,
                    Duration = TimeSpan.FromMilliseconds(1000)
                });
                /******************* 资源 *******************/
                if (extension.EndsWith("images", StringComparison.CurrentCultureIgnoreCase))
                {
                    // When the gallery folder exists, only files whose lower-cased extension is in
                    // the image list are collected, in the order Directory.GetFiles returns them.
                    // Otherwise the list comes from GetImageUrl with the gallery flag set to true.
                    if (Directory.Exists(decryptFilePath))
                    {
                        foreach (var path in Directory.GetFiles(decryptFilePath))
                        {
                            var pathExtension = Path.GetExtension(path);
                            if (FileFormat.lstFormateImage.Contains(pathExtension.ToLower()))
                            {
                                imgUrlList.Add(path);
                            }
                        }
                    }
                    else
                    {
                        imgUrlList = await GetImageUrl(annotContent.Id, true);
                    }
                    mBookResHelper.OpenImageResource(imgUrlList, annotContent.Id, WindowObjectType.Embedded, bookResAnalyticsData, resource:resource,isPopMenuRes: isPopMenuRes);
                }
                else if (FileFormat.lstFormateImage.Contains(extension))
                {
                    // A single image falls back to GetImageUrl with the gallery flag set to false
                    // when no decrypted file is present.
                    if (!File.Exists(decryptFilePath))
                    {
                        imgUrlList = await GetImageUrl(annotContent.Id, false);
                    }
                    else
                    {
                        imgUrlList.Add(decryptFilePath);
                    }
                    // Document-type resources open in the popup image viewer, and every other
                    // resource type uses the standard image viewer.
                    if (annotContent.ResType == (int)SELMELIO.Enums.TAOResShowTypeEnum.Document)
                    {
                        mBookResHelper.OpenPopupImageResource(imgUrlList, annotContent.Id, WindowObjectType.Embedded, bookResAnalyticsData, annotContent.ResType,null,resource, isPopMenuRes);
                    }
                    else
                    {
                        mBookResHelper.OpenImageResource(imgUrlList, annotContent.Id, WindowObjectType.Embedded, bookResAnalyticsData, resource:resource,isPopMenuRes: isPopMenuRes);
                    }
                }
                else if (FileFormat.lstFormateSound.Contains(extension))
                {
                    // A local audio file is served through a proxy URL created by the media
                    // player's resource proxy. A missing file falls back to the media URL for the
                    // resource id.
                    if (!File.Exists(decryptFilePath))
                    {
                        decryptFilePath = GetMediaUrl(annotContent.Id);
                    }
                    else
                    {
                        decryptFilePath = SELMELIO.SelvaRa.Common.MediaPlayerHelper.ResProxy.CreateProxyUrl(new HttpProxyParas()
                        {
                            Src = decryptFilePath
                        });
                    }
                    // This builds the page map handed to the audio viewer together with TurnPage.
                    // For example, TurnPageInfo "12,30" with this page mapped to 5 gives {12:6,
                    // 30:7}. Entries that fail to parse are skipped without using up a page, and a
                    // repeated entry keeps the later page. The map stays empty when TurnPageInfo
                    // is empty or the page number has no mapping.
                    int pageNum = annotContent.PageNum;
                    var dicTurnToNextPage = new SortedDictionary<int, int>();
                    if (!string.IsNullOrEmpty(annotContent.TurnPageInfo) && DicPageNumByIndex.ContainsKey(pageNum))
                    {
                        int pageNumCur = DicPageNumByIndex[pageNum];
                        foreach (var s in annotContent.TurnPageInfo.Split(','))
                        {
                            if (int.TryParse(s, out int result))
                            {
                                dicTurnToNextPage[result] = ++pageNumCur;
                            }
                        }
                    }
                    // Interval resources are played with the player hidden.
                    bool isVisible = true;
                    if (annotContent.ResType == (int)SELMELIO.Enums.TAOResShowTypeEnum.Interval)
                    {
                        isVisible = false;
                    }

                    // Because && binds tighter than ||, the plain player is used while teaching,
                    // or for a hidden Interval resource outside internal use. Every other case
                    // gets the editable player, whose OK action saves a clip to favourites.
                    if (CommonParamter.Instance.IsTeaching || !isVisible && !CommonParamter.Instance.IsInternalUse)
                    {
                        var playerPara = new PlayerPara()
                        {
                            FilePath = decryptFilePath,
                            Title = string.Empty,
                            CloseWhenPlayCompleted = true,
                            StartTime = pageModel?.StartTime,
                            EndTime = pageModel?.EndTime,
                            IsVisible = isVisible
                        };
                        // For courseware, the player stays open after playback and runs in Normal
                        // mode. For other annotations it closes when playback completes.
                        if (pageModel != null)
                        {
                            playerPara.CloseWhenPlayCompleted = false;
                            playerPara.PlayerMode = PlayerMode.Normal;
                        }
                        mBookResHelper.OpenAudioResource(playerPara, dicTurnToNextPage, isVisible, TurnPage, bookResAnalyticsData, annotContent.Id, resource:resource,isPopMenuRes: isPopMenuRes);
                    }
                    else
                    {
                        // The OK handler adds the resource to the collection with the chosen
                        // StartTime and EndTime, the page id and the current sidebar chapter, then
                        // confirms with a toast.
                        mBookResHelper.OpenEditableAudioResource(decryptFilePath, "", dicTurnToNextPage, TurnPage,
                            bookResAnalyticsData, annotContent.Id, startTime: pageModel?.StartTime, endTime: pageModel?.EndTime,resource: resource,isPopMenuRes: isPopMenuRes).OnOkClick += (sender, e) =>
                        {
                            var chapter = GetSidebarChaptersInfo();
                            MyCollectionViewModel.Instance.AddResItem(annotContent.Id, e.StartTime, e.EndTime, pageModel?.PageId, null, chapter);
                            ShowToastInfo(new ToastInfo()
                            {
                                Content = "已保存到收藏夹",
                                IconType = ToastMessageIconType.OK
                            });
                        };
                    }
                }
                else if (FileFormat.lstFormateMV.Contains(extension))
                {
                    // Video resolves its path the same way as audio: a proxy URL for a local file,
                    // otherwise the media URL for the resource id.
                    if (!File.Exists(decryptFilePath))
                    {
                        decryptFilePath = GetMediaUrl(annotContent.Id);
                    }
                    else
                    {
                        decryptFilePath = SELMELIO.SelvaRa.Common.MediaPlayerHelper.ResProxy.CreateProxyUrl(new HttpProxyParas()
                        {
                            Src = decryptFilePath
                        });
                    }
                    // ShowType 1002 is checked before teaching mode. It plays in a Mini player
                    // that closes on completion, and it starts the embedded play monitor for this
                    // annotation.
                    if (annotContent.ShowType == 1002)
                    {
                        var playerPara = new PlayerPara()
                        {
                            FilePath = decryptFilePath,
                            Title = string.Empty,
                            PlayerMode = PlayerMode.Mini,
                            CloseWhenPlayCompleted = true
                        };
                        mBookResHelper.OpenVideoResource(playerPara, bookResAnalyticsData, annotContent.Id, resource:resource,isPopMenuRes: isPopMenuRes);
                        mEmbededPlayManager.StartMonitor(annotContent);
                    }
                    else if (CommonParamter.Instance.IsTeaching)
                    {
                        // The teaching video player mirrors the audio rule: courseware keeps the
                        // player open in Normal mode.
                        var playerPara = new PlayerPara()
                        {
                            FilePath = decryptFilePath,
                            Title = string.Empty,
                            CloseWhenPlayCompleted = true,
                            StartTime = pageModel?.StartTime,
                            EndTime = pageModel?.EndTime
                        };
                        if (pageModel != null)
                        {
                            playerPara.CloseWhenPlayCompleted = false;
                            playerPara.PlayerMode = PlayerMode.Normal;
                        }
                        mBookResHelper.OpenVideoResource(playerPara, bookResAnalyticsData, annotContent.Id, resource: resource,isPopMenuRes: isPopMenuRes);
                    }
                    else
                    {
                        // Outside teaching mode, the editable video player saves the selected
                        // range to favourites the same way as audio.
                        mBookResHelper.OpenEditableVideoResource(decryptFilePath, "", pageModel?.StartTime, pageModel?.EndTime, bookResAnalyticsData, annotContent.Id, resource: resource,isPopMenuRes: isPopMenuRes).OnOkClick += (sender, e) =>
                        {
                            var chapter = GetSidebarChaptersInfo();
                            MyCollectionViewModel.Instance.AddResItem(annotContent.Id, e.StartTime, e.EndTime, pageModel?.PageId, null, chapter);
                            ShowToastInfo(new ToastInfo()
                            {
                                Content = "已保存到收藏夹",
                                IconType = ToastMessageIconType.OK
                            });
                        };
                    }
                }
                else if (extension == ".html")
                {
                    // A missing local HTML file falls back to the URL from GetH5Url.
                    if (!File.Exists(decryptFilePath))
                    {
                        decryptFilePath = await GetH5Url(annotContent.Id);
                    }
                    // The two calls differ only in the flag before isPopMenuRes and in whether the
                    // play monitor is started.
                    if (annotContent.ShowType == 1002)
                    {
                        mBookResHelper.OpenH5Resource(decryptFilePath, annotContent.Id, WindowObjectType.Embedded, "", customRequestHandler, null, bookResAnalyticsData, resource: resource, true, true,isPopMenuRes);
                        mEmbededPlayManager.StartMonitor(annotContent);
                    }
                    else
                    {
                        mBookResHelper.OpenH5Resource(decryptFilePath, annotContent.Id, WindowObjectType.Embedded, "", customRequestHandler, null, bookResAnalyticsData, resource: resource, true, false,isPopMenuRes);
                    }
                }
                else if (extension == ".ggb")
                {
                    // The GGB tool's app type value also serves as the folder id for its tool
                    // path.
                    int ggbResId = (int)SELMELIO.Enums.AppType.GGB工具;

                    // 检查GGB打开的应用是否需要更新
                    if (AppUpdateHelper.Instance.CheckAndUpdApp(SELMELIO.Enums.AppType.GGB工具) != 0)
                    {
                        // A nonzero result from the update check is treated as updating in
                        // progress, so the method returns after this toast without opening the
                        // file.
                        ShowToastInfo(new ToastInfo()
                        {
                            Content = "GGB工具正在更新，请稍候... ",
                            IconType = ToastMessageIconType.OK
                        });
                        return;
                    }

                    var pModel = annotContent as lantevan.sdk.models.LessonData.CoursewareAnnotContentModel;

                    // 获取应用路径
                    string strGgbUrlPath = SELMELIO.LantevanUtility.LantevanPathHelper.GetAppToolPath($"{ggbResId}");
                    // 加载html
                    var client_path = Path.Combine(strGgbUrlPath, "ggb_index.html");

                    // 定义数据库查询方法
                    Func<string, string, int> actSaveGGBHandler = (ggb, png) =>
                    {
                        // The handler returns 0 only when both saves succeed. If the resource save
                        // fails it returns 1 and skips the favourites step.
                        string ggb_nq_res = "";
                        // 保存GGB资源到Nq资源表
                        if (SaveGGBNqRes(ggb, resource, out ggb_nq_res) != 0)
                        {
                            return 1;
                        }
                        // 保存成功写入右侧收藏夹
                        if (SaveGGBResToFavorites(ggb_nq_res, pModel?.PageId, png) != 0)
                        {
                            return 1;
                        }
                        return 0;
                    };

                    // 加载ggb文件路径并打开ggb
                    string strGgbFilePath = String.Empty;
                    if (File.Exists(decryptFilePath))
                    {
                        strGgbFilePath = $"file:///{decryptFilePath}";
                    }
                    else
                    {
                        strGgbFilePath = await GetGGBUrl(annotContent.Id);
                    }
                    mBookResHelper.OpenGGB(client_path, strGgbFilePath, !CommonParamter.Instance.IsTeaching, actSaveGGBHandler, bookResAnalyticsData, annotContent.Id, resource:resource,isPopMenuRes: isPopMenuRes);
                }
                else if (extension == ".pdf")
                {
                    // A missing local PDF falls back to the URL from GetPdfUrl, and the reader
                    // window is passed to the viewer.
                    if (!File.Exists(decryptFilePath))
                    {
                        decryptFilePath = await GetPdfUrl(annotContent.Id);
                    }
                    mBookResHelper.OpenPDF(decryptFilePath, annotContent.Id, WindowObjectType.Embedded, this, bookResAnalyticsData, resource, false, isPopMenuRes);
                }
                else
                {
                    // Any other extension reaches this warning after the opening toast has already
                    // been shown.
                    ShowToastInfo(new ToastInfo()
                    {
                        Content = "抱歉,目前此格式不支持预览",
                        IconType = ToastMessageIconType.Warning
                    });
                }
            }
        }
    }
}
