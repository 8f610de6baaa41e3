/*
 * Exports a textbook's chapters, with the user's data and downloaded resources, into one package
 * file. ExportAsync runs Export on a background task under the caller's token. Export syncs
 * favorites and page answers when asked, writes the database tables into a per-package export
 * folder and gathers file and folder entries. It then downloads embedded, dependency, user and
 * tool resources, and Compress zips everything. Progress and status go out through the two
 * callbacks, and a download or data failure reports Failure and stops early; after the task ends,
 * Clean deletes the export folder root.
 */
using lantevan.sdk.utility.Package;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.reader.Lesson.Services;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace lantevan.sdk.reader.Common.Package
{
    public class ExportContext
    {
        /// <summary>
        /// 进度发生变化的回调
        /// </summary>
        public Action<int> OnProgressChange;

        /// <summary>
        /// 状态发生变化的回调
        /// </summary>
        public Action<ActionStatus> OnStateChange;

        /// <summary>
        /// Two separate TransferTextBookDataAccess instances serve the downloaded-book lookup and
        /// the transfer-textbook lookup.
        /// </summary>
        TextbooksDataAccess mTbDAOper = new TextbooksDataAccess();
        TransferTextBookDataAccess mTextBookDA = new TransferTextBookDataAccess();
        TransferTextBookDataAccess mTransTbDAOper = new TransferTextBookDataAccess();
        ChaptersDataAccess mChapterDAOper = new ChaptersDataAccess();
        ResourcesDataAccess mResDAOper = new ResourcesDataAccess();
        UserResourceDataAccess mUserResDa = new UserResourceDataAccess();
        UserDataAccess mUserDataOper = new UserDataAccess();
        PackageResDownloader mResDownloader = new PackageResDownloader();
        TopicResourceDataAccess mTopicResourceDA = new TopicResourceDataAccess();
        TopicAnswerDataAccess mTopicAnswerDA = new TopicAnswerDataAccess();
        TopicAnswerVersionDataAccess mTopicAnswerVersionDA = new TopicAnswerVersionDataAccess();

        /// <summary>
        /// Set by ExportAsync and shared with the downloader and the favorites sync; it is None
        /// until then, so CheckCancellationToken cannot throw before an export starts.
        /// </summary>
        CancellationToken mCancelToken = CancellationToken.None;

        /// <summary>
        /// Returns at once, and the outcome arrives only through the callbacks. The continuation
        /// reports Cancel or Failure itself, while a normal return leaves the reporting to Export,
        /// including Export's own early Failure returns.
        /// </summary>
        public void ExportAsync(string bookId, List<string> chapterIds, string zipPath, ExportContextParas paras, CancellationToken ct)
        {
            mCancelToken = ct;
            TaskEx.Run(() =>
            {
                Export(bookId, chapterIds, zipPath, paras);
            }, mCancelToken).ContinueWith((Task preTask) =>
            {
                if (preTask.IsCanceled)
                {
                    //取消
                    SetActionStatus(new ActionStatus
                    {
                        State = ActionState.Cancel,
                        Info = "导出取消"
                    });
                }
                else if (preTask.IsFaulted)
                {
                    //异常
                    LogHelper.Instance.Error(preTask.Exception);
                    SetActionStatus(new ActionStatus
                    {
                        State = ActionState.Failure,
                        Info = "导出失败"
                    });
                }
                // Cleanup runs whatever the outcome, and any error it raises is swallowed so the
                // status already reported stands.
                try
                {
                    this.Clean();
                }
                catch
                {
                }
            }, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
        }
        /// <summary>
        /// Runs synchronously on the export task; each failure branch reports Failure and returns
        /// normally, while cancellation surfaces as an exception thrown by CheckCancellationToken.
        /// </summary>
        void Export(string bookId, List<string> chapterIds, string zipPath, ExportContextParas paras)
        {
            List<ResFileInfo> lstFilesInfo = new List<ResFileInfo>();
            this.mResDownloader.CancelToken = mCancelToken;
            
            //获取章节数据
            var chapterList = this.mChapterDAOper.GetLstChaptersByTbId(bookId);
            // A null list means every chapter of the book; an empty result, whether passed by the
            // caller or from a book with no chapters, fails the export.
            if (chapterIds == null)
            {
                chapterIds = chapterList.Select(item => item.ID).ToList();
            }
            if (chapterIds.Count == 0)
            {
                this.SetActionStatus(new ActionStatus
                {
                    State = ActionState.Failure,
                    Info = $"章节数据获取失败.[COUNT:{chapterIds.Count}]"
                });
                return;
            }

            //同步数据
            SetProgress(10);
            // The stage status is reported even when the flag skips the sync.
            SetActionStatus(new ActionStatus
            {
                State = ActionState.InProgress,
                Info = "同步收藏夹"
            });
            if (paras.NeedSyncFavorites)
            {
                SyncFavorites(bookId, chapterIds);
                CheckCancellationToken();
            }

            SetProgress(30);
            SetActionStatus(new ActionStatus
            {
                State = ActionState.InProgress,
                Info = "同步页面作答"
            });
            //同步答题卡
            if (paras.NeedSyncTopics)
            {
                SyncTopics(bookId);
                CheckCancellationToken();
            }

            // PkgId is a fresh GUID in 32-digit form without hyphens and also names the export
            // subfolder; ChapterId joins the ids, so [c1, c2] gives "c1,c2".
            PackageMeta meta = new PackageMeta
            {
                BookId = bookId,
                ChapterId = string.Join(",", chapterIds),
                UserId = CommonParamter.Instance.LoginUserId,
                PkgId = Guid.NewGuid().ToString("N"),
                CreateTime = DateTime.Now,
                Version = 1,
            };


            //导出数据
            SetProgress(50);
            SetActionStatus(new ActionStatus
            {
                State = ActionState.InProgress,
                Info = "导出数据"
            });
            string userDataDir = Path.Combine(LantevanPathHelper.GetDataAesEncDir(), SdkConstants.USER_DATA);
            // When the check is off, short-circuit evaluation skips AddFile, so the user-data
            // directory is not packaged at all; when it is on, a nonzero return fails the export.
            if (paras.NeedCheckUserData && PackageUtil.AddFile(lstFilesInfo, userDataDir) != 0)
            {
                SetActionStatus(new ActionStatus
                {
                    State = ActionState.Failure,
                    Info = "登录数据不存在"
                });
                return;
            }

            var bookModel = this.mTextBookDA.GetUserDownloadedbookData(CommonParamter.Instance.LoginUserId, bookId);
            var resource = this.mResDAOper.GetResByChapterIds(chapterIds);

            var textbookModel = this.mTbDAOper.GetTexbooksInfoByID(bookModel.TextBookId);
            var transTbook = this.mTransTbDAOper.GetTransTextBook(CommonParamter.Instance.LoginUserId, bookModel.TextBookId);
            var topicResList = this.mTopicResourceDA.GetTopicResByTbid(bookModel.TextBookId);
            var topicAnsVersion = this.mTopicAnswerVersionDA.GetTopicAnswerVersion(CommonParamter.Instance.LoginUserId, bookModel.TextBookId);
            var topicAnsList = this.mTopicAnswerDA.GetTopicAnswerByTbid(CommonParamter.Instance.LoginUserId, bookModel.TextBookId);
            var collectModelList = new List<ResourcesModel>();

            //获取收藏数据，标注数据
            var resInfo = new List<UserResourceModel>();

            //遍历章节
            foreach (var chapter in chapterIds)
            {
                //加载章节信息，获取内嵌元素
                var chapterPath = LantevanPathHelper.GetLantevanCollectionFilePath(CommonParamter.Instance.LoginUserId, bookId, chapter);
                if (File.Exists(chapterPath))
                {
                    var json = File.ReadAllText(chapterPath);
                    var list = JsonHelper.Instance.JsonsDeserialize<List<CoursewarePageData>>(json);
                    // Keeps only the embedded-resource pages (PreviewResource.AnnotContent) whose
                    // content is an annotation model.
                    var lstAnnotZip = list.Where(item => item.PreviewResourceType == PreviewResource.AnnotContent && item.Content is AnnotContentModel).Select(item => ((AnnotContentModel)item.Content).Id);                    
                    resInfo = this.mUserResDa.GetChapterUserResources(CommonParamter.Instance.LoginUserId, bookId, chapter, true).ToList();
                    foreach (var item in lstAnnotZip)
                    {
                        // Only embedded resources that carry resource info are collected, and the
                        // token is checked after each one.
                        if(LantevanService.EmbedResInfo(item,true)?.ResInfo!=null)
                        { 
                            collectModelList.Add(LantevanService.EmbedResInfo(item,true)?.ResInfo);
                            CheckCancellationToken();
                        }
                    }
                }
            }

            //将收藏的资源与内嵌资源合并
            var totleRes = new List<ResourcesModel>();
            totleRes.AddRange(collectModelList);
            if (resource != null) totleRes.AddRange(resource);
            // Embedded resources go in first, so when both lists share a ResID the embedded entry
            // is kept; embedded A plus chapter resources A and B give A (embedded) and B.
            totleRes = totleRes.GroupBy(item => item.ResID).Select(item => item.First()).ToList();

            //导出数据
            var exportDir = new DirectoryInfo(Path.Combine(LantevanPathHelper.CourseExportDir(), meta.PkgId));
            // Each table is written into CourseExportDir/PkgId, the folder that is later added to
            // the package and removed by Clean.
            PackageUtil.SaveTableData(exportDir, textbookModel);
            PackageUtil.SaveTableData(exportDir, chapterList);
            PackageUtil.SaveTableData(exportDir, resource);
            PackageUtil.SaveTableData(exportDir, resInfo);
            PackageUtil.SaveTableData(exportDir, topicResList);
            PackageUtil.SaveTableData(exportDir, topicAnsVersion);
            PackageUtil.SaveTableData(exportDir, topicAnsList);

            SetProgress(60);
            //文件资源
            SetActionStatus(new ActionStatus
            {
                State = ActionState.InProgress,
                Info = "下载资源"
            });

            //课本Pdf
            foreach (var item in SdkConstants.PdfFolders.Keys)
            {
                // One PDF path is added per key of PdfFolders; a nonzero result from AddFile does
                // not stop the export here, unlike the user-data check.
                var pdfPath = Path.Combine(LantevanPathHelper.GetAesEncPath(item, bookId), bookId + SdkConstants.PDF_SUFFIX);
                PackageUtil.AddFile(lstFilesInfo, pdfPath);
            }

            foreach (var chapter in chapterIds)
            {
                //资源数据
                var chapterPath = LantevanPathHelper.GetLantevanCollectionFilePath(CommonParamter.Instance.LoginUserId, bookId, chapter);
                PackageUtil.AddFile(lstFilesInfo, chapterPath);

                //资源文件夹
                var chapterCollectFolder = LantevanPathHelper.GetLantevanCollectionFolder(CommonParamter.Instance.LoginUserId, bookId, chapter);
                PackageUtil.AddFolder(lstFilesInfo, chapterCollectFolder);
            }
            
            //将数据表目录添加至 文件目录
            PackageUtil.AddFolder(lstFilesInfo, exportDir.FullName);

            //下载内嵌资源,zip、工具
            ResFileInfo resFileInfo = null;
            foreach (var item in totleRes)
            {
                SetActionStatus(new ActionStatus
                {
                    State = ActionState.InProgress,
                    Info = "下载" + item.DisplayInfo
                });
                // A nonzero return from the downloader means failure, so the export stops and
                // nothing is zipped.
                if (this.mResDownloader.DownloadNqRes(item, out resFileInfo) != 0)
                {
                    SetActionStatus(new ActionStatus
                    {
                        State = ActionState.Failure,
                        Info = "内嵌资源下载失败"
                    });
                    return;
                }
                lstFilesInfo.Add(resFileInfo);
            }

            //下载依赖文件(音频，图片)
            List<ResFileInfo> commFilesInfo = null;
            // Builds one comma list from every non-empty Relys value other than "0", so "a,b" and
            // "c" give "a,b,c"; duplicates inside it are not removed here.
            string relys = string.Join(",", totleRes.Where(item => !string.IsNullOrEmpty(item.Relys) && item.Relys != "0").Select(item => item.Relys));
            SetActionStatus(new ActionStatus
            {
                State = ActionState.InProgress,
                Info = "下载依赖文件"
            });
            if (this.mResDownloader.DownloadCommonFiles(relys, out commFilesInfo) != 0)
            {
                SetActionStatus(new ActionStatus
                {
                    State = ActionState.Failure,
                    Info = "依赖文件下载失败"
                });
                return;
            }
            lstFilesInfo.AddRange(commFilesInfo);

            //下载用户资源
            foreach (var item in resInfo)
            {
                SetActionStatus(new ActionStatus
                {
                    State = ActionState.InProgress,
                    Info = "下载资源" + item.Title
                });
                if (this.mResDownloader.DownloadUserRes(item, out resFileInfo) != 0)
                {
                    SetActionStatus(new ActionStatus
                    {
                        State = ActionState.Failure,
                        Info = "用户资源下载失败"
                    });
                    return;
                }
                lstFilesInfo.Add(resFileInfo);
            }

            SetActionStatus(new ActionStatus
            {
                State = ActionState.InProgress,
                Info = "下载工具"
            });
            //下载工具
            if (this.mResDownloader.DownloadBookTools(bookId, out commFilesInfo) != 0)
            {
                SetActionStatus(new ActionStatus
                {
                    State = ActionState.Failure,
                    Info = "工具下载失败"
                });
                return;
            }
            lstFilesInfo.AddRange(commFilesInfo);

            //版本信息
            PackageUtil.AddFile(lstFilesInfo, AppUpdateHelper.Instance.GetVersionFile());

            //答题卡
            PackageUtil.AddFolder(lstFilesInfo, LantevanPathHelper.GetDataPageAnswerFolder(bookModel.TextBookId));

            //标注删除列表
            PackageUtil.AddFolder(lstFilesInfo, LantevanPathHelper.GetAnnotFolderPath(CommonParamter.Instance.LoginUserId, bookModel.TextBookId));
            


            // This is the last cancellation check; after it, compression runs to the end.
            CheckCancellationToken();

            SetProgress(80);
            SetActionStatus(new ActionStatus
            {
                State = ActionState.InProgress,
                Info = "压缩文件"
            });
            Compress(exportDir, meta, lstFilesInfo, zipPath);
            
            SetProgress(100);
            SetActionStatus(new ActionStatus
            {
                State = ActionState.Completed,
                Info = "导出完成"
            });
        }

        /// <summary>
        /// Turns each absolute path into one relative to the SDK directory, both as the folder
        /// inside the archive and as the path saved in the file table, then zips. Paths are
        /// expected to begin with SdkDirectory, because only its length is cut off and the prefix
        /// is never compared.
        /// </summary>
        void Compress(DirectoryInfo exportDir, PackageMeta meta, List<ResFileInfo> lstFilesInfo, string zipPath)
        {
            var baseDirLen = SdkConstants.SdkDirectory.Length;
            string dir = string.Empty;
            List<Tuple<string, string>> lstFiles = new List<Tuple<string, string>>();
            string dbFilePath = string.Empty;
            // Entries with the same FilePath are zipped once, and the first one wins.
            foreach (var item in lstFilesInfo.GroupBy(item => item.FilePath).Select(item => item.First()))
            {
                if (item.IsFolder)
                {
                    // A folder keeps its own relative path as its archive folder.
                    dir = item.FilePath.Substring(baseDirLen);
                    dbFilePath = dir;
                }
                else
                {
                    string fileDir = Path.GetDirectoryName(item.FilePath);
                    // A file whose parent is the SDK directory itself goes to the archive root.
                    if (fileDir.Length > baseDirLen)
                    {
                        dir = fileDir.Substring(baseDirLen);
                    }
                    else
                    {
                        dir = string.Empty;
                    }

                    dbFilePath = item.FilePath.Substring(baseDirLen);

                    // UnzipDirPath is made relative in the same way, or emptied when it is null or
                    // no longer than the prefix.
                    if (item.UnzipDirPath != null && item.UnzipDirPath.Length > baseDirLen)
                    {
                        item.UnzipDirPath = item.UnzipDirPath.Substring(baseDirLen);
                    }
                    else
                    {
                        item.UnzipDirPath = string.Empty;
                    }
                }
                // Trimming drops the separator left after the cut: with SdkDirectory C:\sdk, the
                // file C:\sdk\data\a.pdf gives archive folder data and stored path data\a.pdf.
                dir = dir.Trim('\\', '/');
                // The tuple keeps the absolute path for reading, since FilePath is rewritten just
                // below.
                lstFiles.Add(Tuple.Create(item.FilePath, dir));

                //数据库中保存的路径=去除sdk前缀
                dbFilePath = dbFilePath.Trim('\\', '/');
                item.FilePath = dbFilePath;
            }

            // Runs after the loop so the saved table holds the relative paths; the export folder
            // it is written to is among the zipped entries, and the file is on disk before
            // compression starts.
            PackageUtil.SaveTableData(exportDir, lstFilesInfo);

            // Writing to a temporary file first means that an exception during compression leaves
            // any existing package at zipPath untouched; only a finished file replaces it.
            string tmpFile = zipPath + ".tmppkg";
            using (var outStream = new PackageStream(File.Create(tmpFile), meta))
            {
                DotZipHelper.CompressMulti(lstFiles, outStream);
            }
            if (File.Exists(zipPath))
                File.Delete(zipPath);
            File.Move(tmpFile, zipPath);
        }

        void SyncFavorites(string bookId, List<string> chapterIds)
        {
            foreach (var item in chapterIds)
            {
                // The token is passed into each chapter sync and also checked between chapters.
                MyCollectionViewModel.Instance.SyncChapterCollectionData(mCancelToken, item, bookId);
                CheckCancellationToken();
            }
        }

        void SyncTopics(string bookId)
        {
            // Nothing is saved when no answers are held and the edit flag is off.
            if ((BaseBookReader.Instance.DicAnswerData.Count == 0 && !BaseBookReader.Instance.FdfEditFlg))
            {
                return;
            }
            BaseBookReader.Instance.SavePageAnswerData(bookId, BaseBookReader.Instance.FdfEditFlg);
        }

        /// <summary>
        /// Deletes the whole CourseExportDir root, not only this package's subfolder, and detaches
        /// the caller's token from the downloader.
        /// </summary>
        void Clean()
        {
            this.mResDownloader.CancelToken = CancellationToken.None;
            //清除导出目录
            string exportFolder = LantevanPathHelper.CourseExportDir();
            if (Directory.Exists(exportFolder))
            {
                Directory.Delete(exportFolder, true);
            }
        }

        /// <summary>
        /// Throws OperationCanceledException out of Export; the continuation reports Cancel when
        /// the task ends canceled, or Failure when it ends faulted.
        /// </summary>
        void CheckCancellationToken()
        {
            if (mCancelToken.IsCancellationRequested)
            {
                mCancelToken.ThrowIfCancellationRequested();
            }
        }


        /// <summary>
        /// Over a full export the progress values are 10, 30, 50, 60, 80 and 100; an early return
        /// stops at the last value reached.
        /// </summary>
        void SetProgress(int percent)
        {
            OnProgressChange?.Invoke(percent);
        }

        /// <summary>
        /// Every status is also logged at debug level; like progress, subscribers are called from
        /// the export thread or a pool thread, not the UI thread.
        /// </summary>
        void SetActionStatus(ActionStatus status)
        {
            LogHelper.Instance.Debug($"导出课程.State:{status.State} Info:{status.Info}");
            OnStateChange?.Invoke(status);
        }
    }
}
