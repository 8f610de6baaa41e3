/*
 * Keeps page answers in step between the form, the local database and cloud storage.
 * SaveInputAnswerData turns edited text fields collected in mDicTextFieldEdit into pending entries
 * in DicAnswerData. SavePageAnswerData then writes or deletes those entries, uploads a per-book
 * JSON snapshot with a new time version and records that version locally. Both clear their
 * collection even on failure, so text edits must be collected before the save. On opening,
 * GetLastAnswerData picks local or cloud answers by comparing time versions, and LoadAnswerData
 * draws the chosen answers onto annotations and form fields.
 */
using IxlaNia;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using lantevan.sdk.reader.View.TextbookAnswer;
using lantevan.sdk.utility.Paramter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace lantevan.sdk.reader.View.Textbook
{
    public partial class BaseBookReader
    {
        /// <summary>
        /// Converts pending text-field edits into answer entries. Keys already in DicAnswerData
        /// keep their entry, and keys without a topic resource are skipped. An empty field value
        /// becomes a delete entry; otherwise a TopicAnswerModel is filled from the topic resource,
        /// the field text and the current time.
        /// </summary>
        private void SaveInputAnswerData()
        {
            try
            {
                if (mDicTextFieldEdit.Count == 0)
                    return;

                var form = ucReader.GetCurrentForm();
                if (form == null)
                    return;

                foreach (var item in mDicTextFieldEdit)
                {
                    if (DicAnswerData.ContainsKey(item.Key))
                        continue;

                    // The field is looked up by the name stored as the edit's value; for a missing
                    // field, field?.Type?.ToLower() is null, so the key is skipped as well.
                    var field = form.GetLTFieldByName(item.Value, 0);
                    if (field?.Type?.ToLower() != "text")
                        continue;

                    var resource = mTopicResourceDA.GetTopicResByid(item.Key);
                    if (resource == null)
                        continue;

                    var answerData = new TopicAnswerModel()
                    {
                        UserId = CommonParamter.Instance.LoginUserId,
                        TopicId = resource.TopicId,
                        TopicGroupId = resource.TopicGroupId,
                        TopicType = resource.TopicType,
                        PageNum = resource.PageNum,
                        Tbid = resource.TextbookId,
                        AnnotArea = resource.AnnotArea,
                        AnnotPos = resource.AnnotPos,
                        AnnotName = resource.AnnotName,
                        ModifyTime = UtilityHelper.GetDateTimeNow()
                    };

                    string value = field.Value;
                    if (string.IsNullOrEmpty(value))
                    {
                        DicAnswerData[item.Key] = new AnswerDataTempResult() { IsDelete = true };
                        continue;
                    }
                    answerData.AnswerText = value;
                    DicAnswerData[item.Key] = new AnswerDataTempResult() { TopicAnswerData = answerData };
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"页面作答文本输入框保存数据失败，失败原因:[{ex}]");
            }
            finally
            {
                // Cleared even after an exception, so edits not yet converted are dropped.
                mDicTextFieldEdit.Clear();
            }
        }

        /// <summary>
        /// Flushes DicAnswerData and publishes the book's answer state: the FDF flag first, then
        /// each pending entry, then a JSON snapshot uploaded to the book's cloud folder. The local
        /// version row is replaced only after that upload succeeds, so a failed upload leaves the
        /// previous version in place. DicAnswerData is cleared in every case.
        /// </summary>
        public virtual void SavePageAnswerData(string bookid, bool fdfEditFlg)
        {
            try
            {
                AnswerDataJsonModel jaonData = new AnswerDataJsonModel();
                string annotFolder = LantevanPathHelper.GetAnnotFolderPath(CommonParamter.Instance.LoginUserId, bookid);
                string fdftempPath = Path.Combine(annotFolder, LantevanPathHelper.GetFDFTempName(bookid));
                string fdfPath = Path.Combine(annotFolder, LantevanPathHelper.GetFDFName(bookid));

                // With edits, the temp FDF replaces the main one, is uploaded and sets FdfData;
                // without a temp file, FdfData is not set even if an older FDF exists. Without
                // edits, FdfData only reports whether the main FDF exists.
                if (fdfEditFlg)
                {
                    if (File.Exists(fdftempPath))
                    {
                        ExplorerHelper.DeleteFile(fdfPath);
                        ExplorerHelper.MoveFile(fdftempPath, fdfPath);

                        UpLoadHelper upload = new UpLoadHelper();
                        string entryPath = $"/my_cloud/{CommonParamter.Instance.OrgsPath.Trim('/')}/{CommonParamter.Instance.LoginUserId.Trim('/')}/sys/annot/{bookid}";
                        upload.UpLoadFile(fdfPath, entryPath, true);

                        jaonData.FdfData = true;
                    }
                }
                else
                {
                    if (File.Exists(fdfPath))
                        jaonData.FdfData = true;
                }

                foreach (var item in DicAnswerData)
                {
                    var answerDataResul = item.Value;
                    if (answerDataResul == null)
                        continue;

                    // Delete entries remove the database row at once and delete any local
                    // attachment file on a background thread.
                    if (answerDataResul.IsDelete)
                    {
                        mTopicAnswerDA.DeleteTopicAnswer(CommonParamter.Instance.LoginUserId, item.Key);
                        ThreadEx.Run(new ThreadStart(() =>
                        {
                            if (!string.IsNullOrEmpty(answerDataResul.LocalPath) && File.Exists(answerDataResul.LocalPath))
                                ExplorerHelper.DeleteFile(answerDataResul.LocalPath);
                        }));
                        continue;
                    }

                    // The attachment is uploaded only when its local file exists and a cloud path
                    // is set.
                    mTopicAnswerDA.SaveTopicAnswer(answerDataResul.TopicAnswerData);
                    if (File.Exists(answerDataResul.LocalPath) && !string.IsNullOrEmpty(answerDataResul.CloudPath))
                        new UpLoadHelper().UpLoadFile(answerDataResul.LocalPath,answerDataResul.CloudPath,true);
                }

                //生成页面作答json数据，更新云端版本时间
                var lstTopicAnswer = mTopicAnswerDA.GetTopicAnswerByTbid(CommonParamter.Instance.LoginUserId, bookid);
                string pageAnswerFolder = LantevanPathHelper.GetUserPageAnswerFolder(CommonParamter.Instance.LoginUserId, bookid);
                if (!Directory.Exists(pageAnswerFolder))
                    Directory.CreateDirectory(pageAnswerFolder);

                var localPath = Path.Combine(pageAnswerFolder, bookid + ".json");
                ExplorerHelper.DeleteFile(localPath);

                string newModifytTime = UtilityHelper.GetDateTimeNow();
                jaonData.TimeVersion = newModifytTime;
                jaonData.LstAnswerData = lstTopicAnswer;

                // The snapshot is read back from the database after the writes above, so it holds
                // every stored answer for the book rather than only this flush, plus FdfData and
                // the new time version.
                string jsonData = JsonHelper.Instance.SerializeString(jaonData);
                using (StreamWriter sw = new StreamWriter(localPath, false, Encoding.UTF8))
                {
                    sw.Write(jsonData);
                }

                string cloudEntryPath = $"/my_cloud/{CommonParamter.Instance.OrgsPath.Trim('/')}/{CommonParamter.Instance.LoginUserId.Trim('/')}/sys/annot/{bookid}";
                if (!new UpLoadHelper().UploadFile2(localPath, cloudEntryPath))
                {
                    LogHelper.Instance.Error($"上传页面作答数据失败，本地页面作答数据路径：[{localPath}]。");
                    return;
                }

                TopicAnswerVersionModel localVersion = new TopicAnswerVersionModel()
                {
                    UserId = CommonParamter.Instance.LoginUserId,
                    TextbookId = bookid,
                    ModifyTime = newModifytTime
                };

                // Stores the uploaded snapshot's time as the local version, which
                // GetLastAnswerData later compares with the cloud file's TimeVersion.
                mTopicAnswerVersionDA.DelTopicAnswerVersion(CommonParamter.Instance.LoginUserId, bookid);
                mTopicAnswerVersionDA.InsertTopicAnswerVersion(localVersion);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"页面作答数据保存失败，失败原因:[{ex}]");
            }
            finally
            {
                DicAnswerData.Clear();
            }
        }

        /// <summary>
        /// Chooses which answers to show for a book and returns null while a course is in class.
        /// When both sides exist, local wins if its version time is later or equal; cloud wins if
        /// local is earlier, and its data is first stored locally. Example: local 10:05 and cloud
        /// 10:00 give positive ticks, so local is returned. If only one side exists it is used;
        /// errors, including an unparsable time, are logged and give null.
        /// </summary>
        private List<TopicAnswerModel> GetLastAnswerData(string userid, string bookid)
        {
            try
            {
                if (CommonParamter.Instance.CourseIsClassing)
                    return null;

                List<TopicAnswerModel> lstCloudData = null;
                AnswerDataJsonModel jsonModelCloud = null;
                var cloudFilePath = $"/my_cloud/{CommonParamter.Instance.OrgsPath.Trim('/')}/{userid}/sys/annot/{bookid}/{(bookid + ".json")}";
                var fileUrl = TransFileCommonHelper.GetResUrl(DeviceFlags.Server, cloudFilePath);
                // A network or parse failure here leaves the cloud data null instead of aborting.
                // The serializer's Error handler marks each member error as handled, so malformed
                // members are skipped and the rest still load.
                try
                {
                    jsonModelCloud = JsonConvert.DeserializeObject<AnswerDataJsonModel>(HttpHelper.HttpGet(fileUrl,timeout:10000, skey:SecurityConst.SecurityKey), new JsonSerializerSettings
                    {
                        Error = (s, args) =>
                        {
                            args.ErrorContext.Handled = true;
                        }
                    });
                    lstCloudData = jsonModelCloud?.LstAnswerData;
                }
                catch { }

                List<TopicAnswerModel> lstLocalData = null;
                // Local answers count only when a version row exists for the user and book.
                TopicAnswerVersionModel localVersion = mTopicAnswerVersionDA.GetTopicAnswerVersion(userid, bookid);
                //本地有作答数据，则获取返回
                if (localVersion != null)
                    lstLocalData = mTopicAnswerDA.GetTopicAnswerByTbid(userid, bookid);

                if (lstCloudData != null && lstLocalData != null)
                {
                    DateTime localTime = DateTime.Parse(localVersion.ModifyTime);
                    DateTime cloudTime = DateTime.Parse(jsonModelCloud.TimeVersion);
                    long ticks = localTime.Subtract(cloudTime).Ticks;
                    //以本地数据为主
                    if (ticks > 0)
                    {
                        return lstLocalData;
                    }
                    else if (ticks < 0)
                    {
                        // The cloud list is returned whether or not the download step managed to
                        // store it.
                        DownloadSaveAnswerData(userid, bookid, lstLocalData, jsonModelCloud);
                        return lstCloudData;
                    }
                    else
                        return lstLocalData;
                }
                else if (lstLocalData != null)
                {
                    return lstLocalData;
                }
                else if (lstCloudData != null)
                {
                    DownloadSaveAnswerData(userid, bookid, lstLocalData, jsonModelCloud);
                    return lstCloudData;
                }
                else
                    return null;

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"获取答题数据失败，失败原因:[{ex}]");
                return null;
            }
        }

        /// <summary>
        /// Stores cloud answers locally. It downloads the FDF when flagged and the attachments of
        /// type 4, 6 and 34 answers into the page-answer folder. Only if no counted download failed
        /// does it replace all of the book's stored answers with the cloud list, stamped with
        /// userid, and set the version row to the cloud TimeVersion. That equal version makes the
        /// next GetLastAnswerData comparison give zero ticks, so it returns local data.
        /// </summary>
        private void DownloadSaveAnswerData(string userid, string bookid, List<TopicAnswerModel> lstLocalData, AnswerDataJsonModel cloudData)
        {
            if (cloudData == null || cloudData.LstAnswerData == null)
                return;

            bool downloadSuc = true;
            DownloadHelper downloadHandler = new DownloadHelper();
            string annotFolder = LantevanPathHelper.GetAnnotFolderPath(userid, bookid);
            string pageAnswerFolder = LantevanPathHelper.GetUserPageAnswerFolder(userid, bookid);

            //下载fdf文件
            if (cloudData.FdfData)
            {
                var fdfcloudPath = $"/my_cloud/{CommonParamter.Instance.OrgsPath.Trim('/')}/{userid}/sys/annot/{bookid}/{(bookid + ".fdf")}";
                var result = downloadHandler.DownLoadFile(fdfcloudPath, annotFolder);
                if (!result)
                {
                    LogHelper.Instance.Error($"下载答题数据FDF文件失败，文件路径:[{fdfcloudPath}]");
                    downloadSuc = false;
                }
            }

            var lstCloudData = cloudData.LstAnswerData;
            foreach (var cloud in lstCloudData)
            {
                var local = lstLocalData?.Where(a => a.TopicId == cloud.TopicId)?.FirstOrDefault();
                if (local != null)
                {
                    DateTime localTime = DateTime.Parse(local.ModifyTime);
                    DateTime cloudTime = DateTime.Parse(cloud.ModifyTime);
                    var ticks = localTime.Subtract(cloudTime).Ticks;
                }              

                // For attachment types, AnswerText is used as a file path relative to the book's
                // cloud folder.
                string cloudpath = $"/my_cloud/{CommonParamter.Instance.OrgsPath.Trim('/')}/{userid}/sys/annot/{bookid}/{cloud.AnswerText}";
                switch (cloud.TopicType)
                {
                    // Type 4 downloads only a name that has an extension and stays inside the
                    // folder, and its failures do not block the database update.
                    case 4:
                        if (IsPathInsideFolder(pageAnswerFolder, cloud.AnswerText) && !string.IsNullOrEmpty(Path.GetExtension(cloud.AnswerText)))
                            downloadHandler.DownLoadFile(cloudpath, pageAnswerFolder);
                        break;
                    // For types 6 and 34, a path that leaves the folder or a failed download
                    // blocks the database update.
                    case 6:
                    case 34:
                        if (!IsPathInsideFolder(pageAnswerFolder, cloud.AnswerText))
                        {
                            LogHelper.Instance.Error($"答题附件路径无效，下载地址:[{cloudpath}]。");
                            downloadSuc = false;
                            break;
                        }
                        var resultPicRecord = downloadHandler.DownLoadFile(cloudpath, pageAnswerFolder);
                        if (!resultPicRecord)
                        {
                            LogHelper.Instance.Error($"答题附件下载失败，下载地址:[{cloudpath}]。");
                            downloadSuc = false;
                        }
                        break;
                    default:
                        break;
                }              
            }

            // Any counted failure leaves the stored answers and version untouched.
            if (!downloadSuc)
                return;

            mTopicAnswerDA.DeleteBookTopicAnswer(userid, bookid);
            lstCloudData.ForEach(a => a.UserId = userid);
            mTopicAnswerDA.InsertAllData(lstCloudData);

            TopicAnswerVersionModel answerVersion = new TopicAnswerVersionModel()
            {
                UserId = CommonParamter.Instance.LoginUserId,
                TextbookId = bookid,
                ModifyTime = cloudData.TimeVersion
            };
            mTopicAnswerVersionDA.DelTopicAnswerVersion(CommonParamter.Instance.LoginUserId, bookid);
            mTopicAnswerVersionDA.InsertTopicAnswerVersion(answerVersion);
        }

        /// <summary>
        /// Draws answers onto the page with the form-field-modified handling detached, so filling
        /// fields here does not go through it. The finally block reattaches it, also after the
        /// early return for an empty list.
        /// </summary>
        private void LoadAnswerData(string userid, string bookid, List<TopicAnswerModel> lstAnswerData)
        {
            try
            {
                RemoveOnFormFieldModified();
                if (lstAnswerData == null || lstAnswerData.Count == 0)
                    return;

                // Type 1 and 2 answers are all shown with the highlighted image under key T.
                var lstChoice = lstAnswerData.Where(a => a.TopicType == 1 || a.TopicType == 2).ToList();
                string highlightedImagePath = LantevanPathHelper.GetSelectImagePath();
                SetAnnotStatus<List<TopicAnswerModel>>(lstChoice, true, true, highlightedImagePath, "T");

                var lstJudgeRecord = lstAnswerData.Where(a => a.TopicType == 3).ToList();
                foreach (var item in lstJudgeRecord)
                {
                    var attachmentPath = string.Empty;
                    string keyValue = "";
                    // Type 3: an answer text of T or F in any case picks a default image or the
                    // one named by AnswerKindType; other values are skipped.
                    if (string.Compare(item.AnswerText, "T", true) == 0)
                    {
                        if (string.IsNullOrEmpty(item.AnswerKindType))
                            attachmentPath = LantevanPathHelper.GetJudgeTopicAnswerFile("对号");
                        else
                            attachmentPath = LantevanPathHelper.GetJudgeTopicAnswerFile(item.AnswerKindType);
                        keyValue = "T";
                    }
                    else if (string.Compare(item.AnswerText, "F", true) == 0)
                    {
                        if (string.IsNullOrEmpty(item.AnswerKindType))
                            attachmentPath = LantevanPathHelper.GetJudgeTopicAnswerFile("错号");
                        else
                            attachmentPath = LantevanPathHelper.GetJudgeTopicAnswerFile(item.AnswerKindType);
                        keyValue = "F";
                    }
                    else
                        continue;

                    SetAnnotStatus<TopicAnswerModel>(item, true, true, attachmentPath, keyValue);
                }

                // Type 34 images are shown only if the path stays inside the page-answer folder
                // and the file exists.
                var lstPicRecord = lstAnswerData.Where(a => a.TopicType == 34).ToList();
                var pageAnswerFolder = LantevanPathHelper.GetUserPageAnswerFolder(userid, bookid);
                foreach(var item in lstPicRecord)
                {
                    if (!IsPathInsideFolder(pageAnswerFolder, item.AnswerText))
                        continue;
                    string answerPath = Path.Combine(pageAnswerFolder, item.AnswerText);
                    if (File.Exists(answerPath))
                        SetAnnotStatus<TopicAnswerModel>(item, true, true, answerPath);
                }

                var lstInputAnswer = lstAnswerData.Where(a => a.TopicType == 4 || a.TopicType == 5).ToList();
                foreach (var item in lstInputAnswer)
                {
                    RemoveOnFormFieldModified();
                    // Types 4 and 5: answer type 0 fills the text field, 1 shows converted
                    // handwriting, and other values are ignored.
                    if (item.FillInTheBlankAnswerType == 0)
                    {
                        SetTextFieldStatus<TopicAnswerModel>(item, true, true, item.AnswerText);
                    }
                    else if (item.FillInTheBlankAnswerType == 1)
                    {
                        var inputtopic = AnswerDataConvertToHandwritingData(item);
                        if (inputtopic != null)
                        {
                            ShowTextFieldOrImage(inputtopic, false);
                        }
                    }                   
                }
            }
            finally
            {
                AddOnFormFieldModified();
            }
        }

        /// <summary>
        /// Resolves both paths to full form and checks containment with a trailing separator.
        /// Example: base C:\ans with ..\x.png resolves to C:\x.png, which does not start with
        /// C:\ans\, so the result is false; the separator also stops C:\ans2\a.png from passing. An
        /// empty base means the current directory, while an empty relative path or a resolution
        /// error gives false.
        /// </summary>
        private static bool IsPathInsideFolder(string baseFolder, string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
                return false;
            try
            {
                string folder = string.IsNullOrEmpty(baseFolder) ? "." : baseFolder;
                string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(Path.Combine(folder, relativePath));
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Drops all pending edits and answer entries without saving them.
        /// </summary>
        public void ClearPageAnswerData()
        {
            mDicTextFieldEdit.Clear();
            DicAnswerData.Clear();
            DicInputTopicLogoAnnoeName.Clear();
        }
    }
}
