/*
 * Backs the create-resource form. It lets the user pick a video file and fills a UserResourceModel
 * from the book and chapter passed to the constructor, the two choice lists and up to five keyword
 * slots, then saves it. Callers are expected to run the constructor, then Init to load the choice
 * lists, then SelectResFile, then CheckResInfo until it returns an empty string, and finally
 * SaveRes. SaveRes converts or copies the file into the user's resource folder and inserts the
 * record locally. When the caller is online and sharing is chosen, it also queues an upload; the
 * upload callbacks post the record to the server and report back through NotifyResetCallBack and
 * DoWorkAgrs. The keyword methods keep the visible slots packed from slot 1 upward, and the
 * free-text input stays shown until slot 5 is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Model;
using SELMELIO.CalveNix;
using SELMELIO.Utilities;
using System.IO;
using System.Diagnostics;
using System.Threading;
using SELMELIO.ZalreMex.Paramter;
using System.Windows.Forms;
using SELMELIO.Logs;
using SELMELIO.DataAnalytics.Bootstrap;
using System.ComponentModel;
using SELMELIO.ZalreMex.Common;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class CreateResViewModel : BaseModel
    {
        /// <summary>
        /// A single data-access instance serves three callers: the insert in SetResInfo, the
        /// position update in ResUploadIsFinished and the count in CheckUserIsCreated.
        /// </summary>
        private UserResourceDataAccess userResDA = new UserResourceDataAccess();

        /// <summary>
        /// The caller sets this. SetResInfo and ResUploadFailed write a message into its Result
        /// when the converted file is missing or the upload fails, and leave it untouched
        /// otherwise. When it is null, those messages are dropped.
        /// </summary>
        private DoWorkEventArgs mDoWorkAgrs;
        /// <summary>
        /// 回填dowork参数
        /// </summary>
        public DoWorkEventArgs DoWorkAgrs
        {
            get { return mDoWorkAgrs; }
            set { mDoWorkAgrs = value; }
        }

        /// <summary>
        /// Holds the keyword text from the constructor parameter exactly as given. The slots
        /// themselves are filled from it by SetKeywordsData.
        /// </summary>
        private string mInitKeywords;
        /// <summary>
        /// 初始化关键词
        /// </summary>
        public string InitKeywords
        {
            get { return mInitKeywords; }
            set { mInitKeywords = value; }
        }

        /// <summary>
        /// Called with true just before an upload is queued and with false when it finishes or
        /// fails. It may be null, and every call checks for that.
        /// </summary>
        private NotifyReset mNotifyResetCallBack;

        public NotifyReset NotifyResetCallBack
        {
            get { return mNotifyResetCallBack; }
            set { mNotifyResetCallBack = value; }
        }

        /// <summary>
        /// SetResInfo also reads this to choose a page number and tree position, by comparing its
        /// left-page and right-page chapter ids with the resource's chapter.
        /// </summary>
        private CreateNewResParamter mNewResParamter;
        /// <summary>
        /// 创建资源带回来的参数
        /// </summary>
        public CreateNewResParamter NewResParamter
        {
            get { return mNewResParamter; }
            set { mNewResParamter = value; }
        }

        /// <summary>
        /// SelectResFile compares the lowercased extension of the chosen file against this list.
        /// The list, not the dialog filter, decides whether a file is accepted.
        /// </summary>
        private List<string> mlstResType = new List<string>() {
            ".mp3", ".mp4", ".avi", ".ogg", ".flv", ".wmv", ".mpg", ".mpeg", ".m4v", ".mkv", ".vob", 
            ".rmvb", ".wma", ".wmv", ".asf", ".wav", ".mid", ".m3u", ".m4u", ".pls", ".asx", ".ts",
            ".flac", ".ape", ".asp", ".dat", ".mov", ".rm", ".amr", ".aac", ".m4s"
        };

        /// <summary>
        /// An empty model is always created. With a null parameter nothing else is set, so the
        /// field defaults apply: the keyword input is visible and all five slots are hidden.
        /// </summary>
        public CreateResViewModel(CreateNewResParamter _bookInfo)
        {
            // Assigns the field directly, so no change notification is raised for the new model.
            mUserResModel = new UserResourceModel();
            if (_bookInfo != null)
            {
                NewResParamter = _bookInfo;
                UserResModel.Tbid = _bookInfo.BookID;
                UserResModel.TbName = _bookInfo.BookName;
                UserResModel.OriTreeCode = _bookInfo.ChapterID;
                UserResModel.OriTreeName = _bookInfo.ChapterName;

                //增加关键字输入提示
                InitKeywords = _bookInfo.Keywords;
                SetKeywordsData(InitKeywords);
            }
        }

        private UserResourceModel mUserResModel = null;
        /// <summary>
        /// 创建资源数据
        /// </summary>
        public UserResourceModel UserResModel
        {
            get { return mUserResModel; }
            set
            {
                mUserResModel = value;
                OnPropertyChanged(() => UserResModel);
            }
        }

        /// <summary>
        /// Only SelectResFile sets this, and only for a file that passed both checks. CheckResInfo
        /// later verifies that the file still exists.
        /// </summary>
        private string mSelectFilePath;
        /// <summary>
        ///  选择的资源文件路径
        /// </summary>
        public string SelectFilePath
        {
            get { return mSelectFilePath; }
            set
            {
                mSelectFilePath = value;
                OnPropertyChanged(() => SelectFilePath);
            }
        }

        /// <summary>
        /// 打开选择文件框
        /// </summary>
        public string[] SelectResFile()
        {
            // Returns null both when the dialog is cancelled and when a file is accepted, so
            // callers tell the two apart through SelectFilePath. A rejected file gives a
            // one-element array for an unsupported type or a two-element array for a file that is
            // too large, and SelectFilePath keeps its previous value.
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.CheckFileExists = true;
            StringBuilder builder = new StringBuilder();

            // Builds the Filter as description|pattern pairs, one per format. The last pair has no
            // trailing '|', which keeps the pairs balanced.
            builder.Append("RMVB,视频文件(*.rmvb),文件(*.rmvb)|*.rmvb|");
            builder.Append("MP4,视频文件(*.mp4),文件(*.mp4)|*.mp4|");
            builder.Append("AVI,视频文件(*.avi),文件(*.avi)|*.avi|");
            builder.Append("FLV,视频文件(*.flv),文件(*.flv)|*.flv|");
            builder.Append("OGG,视频文件(*.ogg),文件(*.ogg)|*.ogg|");
            builder.Append("WMV,视频文件(*.wmv),文件(*.wmv)|*.wmv|");
            builder.Append("MKV,视频文件(*.mkv),文件(*.mkv)|*.mkv|");
            builder.Append("MPG,视频文件(*.mpg),文件(*.mpg)|*.mpg|");
            builder.Append("MPEG,视频文件(*.mpeg),文件(*.mpeg)|*.mpeg|");
            builder.Append("M4V,视频文件(*.m4v),文件(*.m4v)|*.m4v|");
            builder.Append("VOB,视频文件(*.vob),文件(*.vob)|*.vob|");
            builder.Append("MOV,视频文件(*.mov),文件(*.mov)|*.mov|");
            builder.Append("DAT,视频文件(*.dat),文件(*.dat)|*.dat|");
            builder.Append("RM,视频文件(*.rm),文件(*.rm)|*.rm|");
            builder.Append("ASF,视频文件(*.f),文件(*.f)|*.asf");

            fileDialog.Filter = builder.ToString();
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                #region 判断选择文件是否为合法资源文件
                string strExtension = Path.GetExtension(fileDialog.FileName);
                // Path.GetExtension gives an empty string for a name with no extension, and that
                // fails the Contains check. Lowercasing lets '.MP4' match '.mp4'.
                strExtension = strExtension == null ? strExtension : strExtension.ToLower();
                if (!mlstResType.Contains(strExtension))
                {
                    return new string[] { "该文件类型还不支持,请选择正确视频资源文件！" };
                }
                #endregion

                #region 判断上传文件大小
                FileInfo tempInfo = new FileInfo(fileDialog.FileName);
                long intFileSize = tempInfo.Length;
                // The limit is 60 * 1024 * 1024 = 62,914,560 bytes. A file of exactly that size
                // passes; one byte more is rejected.
                if (intFileSize > 60 * 1024 * 1024)
                {
                    return new string[] { "视频文件大小超过60M限制,请选择符合大小的文件上传！", "视频文件过大上传失败!" };
                }
                #endregion

                // Reached only for an accepted file. The default title overwrites any title the
                // user has already typed.
                SelectFilePath = fileDialog.FileName;
                //默认资源标题
                UserResModel.Title = Path.GetFileNameWithoutExtension(SelectFilePath);
            }

            return null;
        }

        #region 资源类型选择

        /// <summary>
        /// ZylxLst, ZyFormatLst and SelectZyFormat raise no change notification, so a view that
        /// bound before Init ran is not told about the new lists.
        /// </summary>
        private MetaList mZylxLst;
        /// <summary>
        /// 资源类型选择项
        /// </summary>
        public MetaList ZylxLst
        {
            get { return mZylxLst; }
            set { mZylxLst = value; }
        }
        private MetaModel mSelectZylx;
        /// <summary>
        /// 选择的资源类型
        /// </summary>
        public MetaModel SelectZylx
        {
            get { return mSelectZylx; }
            set
            {
                mSelectZylx = value;
                OnPropertyChanged(() => SelectZylx);
            }
        }
        private MetaList mZyFormat;
        /// <summary>
        /// 资源格式选择项
        /// </summary>
        public MetaList ZyFormatLst
        {
            get { return mZyFormat; }
            set { mZyFormat = value; }
        }
        private MetaModel mSelectZyFormat;
        /// <summary>
        /// 选择的资源格式
        /// </summary>
        public MetaModel SelectZyFormat
        {
            get { return mSelectZyFormat; }
            set { mSelectZyFormat = value; }
        }

        /// <summary>
        /// Must run before CheckResInfo, which reads ZylxLst.Count. Each call queries the constants
        /// store again and replaces both lists.
        /// </summary>
        public void Init()
        {
            ZylxLst = InitLstData(1020);
            ZyFormatLst = InitLstData(1014);
        }

        /// <summary>
        /// 初始化选择“资源类型”的数据源
        /// </summary>
        private MetaList InitLstData( int constId)
        {
            // Parses the constant's Content as '[id-value|id-value|...]'. For example,
            // '[1-A|2-B|3|4-C-D]' gives (1,A), (2,B) and (4,C): '3' has no dash and is skipped,
            // and any text after a second dash is dropped. A missing constant or empty content
            // gives an empty list.
            MetaList meta = new MetaList();

            ConstantsModel constModel = new ConstantsDataAccess().GetConstantsByID(constId);

            if (constModel == null || string.IsNullOrEmpty(constModel.Content))
            {
                return meta;
            }

            // TrimStart and TrimEnd remove every leading '[' and every trailing ']'. Empty pieces
            // produced by '||' are skipped in the loop.
            string[] temp1 = constModel.Content.TrimStart('[').TrimEnd(']').Split('|');
            foreach (string str in temp1)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    string[] temp = str.Split('-');
                    if (temp != null && temp.Length >= 2)
                    {
                        meta.Add(new MetaModel
                        {
                            Id = temp[0],
                            Value = temp[1],
                        });
                    }
                }
            }
            return meta;
        }

        #endregion

        /// <summary>
        /// Controls the free-text keyword input. The bool is exposed as a Visibility: any value
        /// other than Visible, including Hidden, stores false and reads back as Collapsed.
        /// </summary>
        private bool mKeywordVisibility = true;
        /// <summary>
        /// 关键词总控制
        /// </summary>
        public Visibility KeywordVisibility
        {
            get { return mKeywordVisibility == true ? Visibility.Visible : Visibility.Collapsed; }
            set
            {
                mKeywordVisibility = (value == Visibility.Visible ? true : false);
                OnPropertyChanged(() => KeywordVisibility);
            }
        }

        /// <summary>
        /// The five slot visibilities start hidden and use the same Visible/Collapsed mapping as
        /// the input.
        /// </summary>
        private bool mKeyword1Visibility = false;
        public Visibility Keyword1Visibility
        {
            get { return mKeyword1Visibility == true ? Visibility.Visible : Visibility.Collapsed; }
            set
            {
                mKeyword1Visibility = (value == Visibility.Visible ? true : false);
                OnPropertyChanged(() => Keyword1Visibility);
            }
        }

        private bool mKeyword2Visibility = false;
        public Visibility Keyword2Visibility
        {
            get { return mKeyword2Visibility == true ? Visibility.Visible : Visibility.Collapsed; }
            set
            {
                mKeyword2Visibility = (value == Visibility.Visible ? true : false);
                OnPropertyChanged(() => Keyword2Visibility);
            }
        }

        private bool mKeyword3Visibility = false;
        public Visibility Keyword3Visibility
        {
            get { return mKeyword3Visibility == true ? Visibility.Visible : Visibility.Collapsed; }
            set
            {
                mKeyword3Visibility = (value == Visibility.Visible ? true : false);
                OnPropertyChanged(() => Keyword3Visibility);
            }
        }

        private bool mKeyword4Visibility = false;
        public Visibility Keyword4Visibility
        {
            get { return mKeyword4Visibility == true ? Visibility.Visible : Visibility.Collapsed; }
            set
            {
                mKeyword4Visibility = (value == Visibility.Visible ? true : false);
                OnPropertyChanged(() => Keyword4Visibility);
            }
        }

        private bool mKeyword5Visibility = false;
        public Visibility Keyword5Visibility
        {
            get { return mKeyword5Visibility == true ? Visibility.Visible : Visibility.Collapsed; }
            set
            {
                mKeyword5Visibility = (value == Visibility.Visible ? true : false);
                OnPropertyChanged(() => Keyword5Visibility);
            }
        }

        /// <summary>
        /// Text typed into the input. SetKeyword moves it into a slot and then clears it.
        /// </summary>
        private string mKeyword;
        /// <summary>
        /// 输入的关键词
        /// </summary>
        public string Keyword
        {
            get { return mKeyword; }
            set 
            { 
                mKeyword = value;
                OnPropertyChanged(() => Keyword);
            }
        }

        private string mKeyword1;
        public string Keyword1
        {
            get { return mKeyword1; }
            set
            {
                mKeyword1 = value;
                OnPropertyChanged(() => Keyword1);
            }
        }

        private string mKeyword2;
        public string Keyword2
        {
            get { return mKeyword2; }
            set
            {
                mKeyword2 = value;
                OnPropertyChanged(() => Keyword2);
            }
        }

        private string mKeyword3;
        public string Keyword3
        {
            get { return mKeyword3; }
            set
            {
                mKeyword3 = value;
                OnPropertyChanged(() => Keyword3);
            }
        }

        private string mKeyword4;
        public string Keyword4
        {
            get { return mKeyword4; }
            set
            {
                mKeyword4 = value;
                OnPropertyChanged(() => Keyword4);
            }
        }

        private string mKeyword5;
        public string Keyword5
        {
            get { return mKeyword5; }
            set
            {
                mKeyword5 = value;
                OnPropertyChanged(() => Keyword5);
            }
        }

        #region 资源分享范围

        /// <summary>
        /// NotShareRes only decides whether SetResInfo uploads. RangeType is computed from the
        /// other three flags alone, and this class does not keep the four flags mutually exclusive.
        /// </summary>
        private bool mNotShareRes = true;
        /// <summary>
        /// 不共享资源
        /// </summary>
        public bool NotShareRes
        {
            get { return mNotShareRes; }
            set 
            { 
                mNotShareRes = value;
                OnPropertyChanged(() => NotShareRes);
            }
        }

        private bool mShareAllRes;
        /// <summary>
        /// 共享全平台资源
        /// </summary>
        public bool ShareAllRes
        {
            get { return mShareAllRes; }
            set
            {
                mShareAllRes = value;
                OnPropertyChanged(() => ShareAllRes);
            }
        }

        private bool mShareSameSchoolRes;
        /// <summary>
        /// 共享同校资源
        /// </summary>
        public bool ShareSameSchoolRes
        {
            get { return mShareSameSchoolRes; }
            set
            {
                mShareSameSchoolRes = value;
                OnPropertyChanged(() => ShareSameSchoolRes);
            }
        }

        private bool mShareGroupRes;
        /// <summary>
        /// 共享集体资源
        /// </summary>
        public bool ShareGroupRes
        {
            get { return mShareGroupRes; }
            set
            {
                mShareGroupRes = value;
                OnPropertyChanged(() => ShareGroupRes);
            }
        }

        #endregion

        /// <summary>
        /// 检查资源信息，返回空字符串表示通过
        /// </summary>
        public string CheckResInfo()
        {
            // The checks run in this order and only the first failure's message is returned, so
            // the user sees one problem at a time.
            if (string.IsNullOrEmpty(mSelectFilePath))
            {
                return "请先选择资源文件。";
            }

            if (!File.Exists(mSelectFilePath))
            {
                return string.Format("资源文件“{0}”可能已被删除，请重新选取。", mSelectFilePath);
            }

            if (string.IsNullOrEmpty(mUserResModel.Title))
            {
                return "请输入资源标题。";
            }

            // A type is required only when Init found type options, but a format is required even
            // when the format list is empty. ZylxLst must not be null here.
            if (ZylxLst.Count > 0 && mSelectZylx == null)
            {
                return "请选择资源类型";
            }
            if (mSelectZyFormat == null)
            {
                return "请选择资源格式";
            }

            // BookChapterInfo is never set in this class, so it must be filled on the model before
            // the check passes.
            if (string.IsNullOrEmpty(UserResModel.BookChapterInfo))
            {
                return "请选择关联章节或知识点！";
            }

            return string.Empty;
        }

        /// <summary>
        ///保存资源
        /// </summary>
        public void SaveRes(bool bInternetState)
        {
            // Runs synchronously, including any conversion and the queueing of the upload. Results
            // reach the caller only through DoWorkAgrs and NotifyResetCallBack.
            SetResInfo(bInternetState);
        }

        /// <summary>
        /// 设置资源信息
        /// </summary>
        private void SetResInfo(bool bInternetState)
        {
            // Fills the model in this order: year, type and format, the copied or converted file,
            // file metadata, share range, fields sliced from Tbid, audit fields, id and page
            // position. It then inserts the record and either queues an upload or only logs an
            // event.
            ConstantsDataAccess da = new ConstantsDataAccess();

            string userID = CommonParamter.Instance.LoginUserId;
            string userName = CommonParamter.Instance.UserShowName;
            string nowTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);

            // Captured before any change to the model. It is compared with NewResParamter.BookID
            // when the page position is chosen.
            string strPress = UserResModel.Tbid;
            int intYear;
            // Year comes from constant 1011 looked up with the current year. If the result does
            // not parse as an integer, Year keeps its previous value.
            if (int.TryParse(da.GetContentEnum(1011, DateTime.Now.Year.ToString(), "", true), out intYear))
                UserResModel.Year = intYear;
            if (SelectZylx != null)
            {
                UserResModel.ExZynrlID = SelectZylx.Id;
                UserResModel.ExZynrlName = SelectZylx.Value;
            }
            if (mSelectZyFormat != null)
            {
                UserResModel.Dzwjlx = mSelectZyFormat.Id;
                UserResModel.DzwjlxName = mSelectZyFormat.Value;
            }
           
            // Every stored copy is written into this per-user folder.
            string folderUser = UtilityHelper.GetResUserFolder(userID);

            string extension = Path.GetExtension(SelectFilePath).ToLower();
            // The base name is OriTreeCode followed by the current time in DATE_TIME_FORMATE1.
            // Each branch below adds the extension.
            string newName = UserResModel.OriTreeCode + DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE1);
            string strYuanSourceFile = "";
            
            //非mp4的视频文件转换为mp4
            if (FileFormat.lstFormateMV.Contains(extension) && extension != ".mp4")//JXPMPlayer支持播放视频文件格式有限
            {
                // Any extension in FileFormat.lstFormateMV other than .mp4 is converted. From here
                // on, the stored name, FileFormat and the 1017 lookup use .mp4, not the original
                // extension.
                extension = ".mp4";
                newName += extension;
                strYuanSourceFile = Path.Combine(folderUser, newName);

                // This branch creates the folder before ffmpeg writes into it; the copy branch
                // does not create it here.
                if (!Directory.Exists(folderUser))
                {
                    Directory.CreateDirectory(folderUser);
                }

                // The arguments are ' -i "source" "target"'. Both paths are quoted so that spaces
                // in them survive.
                string strarg = " -i " + string.Format("\"{0}\"", mSelectFilePath) + " " + string.Format("\"{0}\"", strYuanSourceFile);

                Process process1 = ProcessHelper.StartWithoutWindow(LantevanLocalPath.GetffmpegPath(), strarg);
                int ffmpegId = process1.Id;
                process1.Start();
                process1.WaitForExit();
                process1.Close();
                process1.Dispose();
                //为转换预留时间
                Thread.Sleep(1500);
                #region 结束ffmpeg进程
                try
                {
                    // This kills only the ffmpeg that StartWithoutWindow started (process1.Start()
                    // then started the one waited for), if it is still running. Errors from the
                    // kill are swallowed, so a process that has already exited does not abort the
                    // save.
                    Process[] proTemps = Process.GetProcessesByName("ffmpeg");
                    foreach (Process pro in proTemps)
                    {
                        if (pro.Id != ffmpegId)
                        {
                            continue;
                        }
                        pro.Kill();
                        Thread.Sleep(1000);
                    }
                }
                catch
                {
                }                             
                #endregion
                // If conversion produced no file, the method returns before the insert. No record
                // is saved and the message is left in DoWorkAgrs.
                if (!File.Exists(strYuanSourceFile))
                {
                    if (DoWorkAgrs != null)
                    {
                        DoWorkAgrs.Result = "复制的文件丢失。";
                    }
                    return;
                }
            }
            else
            {
                newName += extension;
                strYuanSourceFile = Path.Combine(folderUser, newName);
                // All other files, .mp4 included, are copied unchanged under the new name.
                UtilityHelper.CopyFile(mSelectFilePath, folderUser, newName, true);
            }

            // These fields describe the stored copy, so size and MD5 are read from
            // strYuanSourceFile rather than from the file the user picked.
            UserResModel.FileFormat = extension;
            UserResModel.Yhlx = da.GetContentEnum(1016, "02", "", true);
            UserResModel.Mtgslx = da.GetContentEnum(1017, extension.TrimStart('.'), "", true);
            UserResModel.SourceApp = ApplicationConsts.SourceCreate;
            // FilePath is the server-relative path '/OrgsPath/userID/newName'. Through
            // PathHelper.GetServerSaveDir it later gives the upload's target directory.
            UserResModel.FilePath = string.Format("/{0}/{1}/{2}", CommonParamter.Instance.OrgsPath, userID, newName);
            UserResModel.FileSize = UtilityHelper.GetFileSize(strYuanSourceFile);

            //文件的MD5
            Md5Helper md5Helper = new Md5Helper();
            UserResModel.FileMd5 = md5Helper.GetFileMd5Value(strYuanSourceFile);

            UserResModel.State = 100;

            //设置共享范围
            UserResModel.RangeType = GetShareRanngeType();

            //增加印刷版本信息提取的内容
            if (UserResModel.Tbid.Length == 13)
            {
                // Fields are sliced only when Tbid has exactly 13 characters. For example,
                // 'ABCDEFGHIJKLM' gives Rkxd 'B' (index 1), Zxxkc 'CD' (indices 2-3), Nj 'BH'
                // (Rkxd plus index 7) and Fascicule 'IJ' (indices 8-9).
                UserResModel.Rkxd = UserResModel.Tbid.Substring(1, 1);
                UserResModel.Zxxkc = UserResModel.Tbid.Substring(2, 2);
                UserResModel.Nj = UserResModel.Rkxd + UserResModel.Tbid.Substring(7, 1);
                UserResModel.Fascicule = UserResModel.Tbid.Substring(8, 2);
            }

            UserResModel.Creator = userID;
            UserResModel.CreatorName = userName;
            UserResModel.CreateTime = nowTime;
            UserResModel.Modifier = userID;
            UserResModel.ModifierName = userName;
            UserResModel.ModifyTime = nowTime;

            //新建本地本地资源状态是1
            UserResModel.PosType = 1;

            // In both branches this is the same path as strYuanSourceFile, the local stored copy.
            UserResModel.FullPath = Path.Combine(folderUser, newName);

            // The ID is the chapter code followed by an integer form of the current time.
            // CheckIsUploading looks up this ID below.
            UserResModel.ID = UserResModel.OriTreeCode + ApplicationConsts.ConvertDateTimeToInt(DateTime.Now);

            // Page data is copied only when the resource's chapter is the left-page or right-page
            // chapter of the book the form was opened for; otherwise the page is 0 and the
            // position is empty. When NewResParamter is null, both keep their model defaults.
            if (NewResParamter != null)
            {
                if (NewResParamter.BookID == strPress && NewResParamter.ChapterID == UserResModel.OriTreeCode)
                {
                    UserResModel.PageNum = NewResParamter.PageNum;
                    UserResModel.OriTreePos = NewResParamter.OriTreePos;
                }
                else if (NewResParamter.BookID == strPress && NewResParamter.RightPageChapterID == UserResModel.OriTreeCode)
                {
                    UserResModel.PageNum = NewResParamter.RightPageNum;
                    UserResModel.OriTreePos = NewResParamter.RightPageOriTreePos;
                }
                else
                {
                    UserResModel.PageNum = 0;
                    UserResModel.OriTreePos = string.Empty;
                }
            }

            //插入创建资源表
            userResDA.InsertUserResurce(UserResModel);
            // Uploads only when the caller is online and NotShareRes is false. Otherwise the
            // record stays local with PosType 1 and only the not-shared event is logged.
            if (bInternetState && !NotShareRes)
            {
                // If this ID is already being uploaded, the failure path runs and nothing new is
                // queued.
                if (CommonHandle.CheckIsUploading(UserResModel.ID))
                {
                    ResUploadFailed(null);
                    return;
                }

                if (NotifyResetCallBack != null)
                {
                    NotifyResetCallBack(true);
                }

                //上传资源
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(ResUploadIsFinished);
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.AllIsFinishedCallBack = null;
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SingleFailedCallback = new TransferListHelper.SingleFailed(ResUploadFailed);

                string serverSaveDir = PathHelper.GetServerSaveDir(UserResModel.FilePath);
                string sourcePath = PathHelper.GetConvertPath(UserResModel.FullPath);
                SyncResourcesManager.Instance.LstUploadUserRes.UpLoadFile(sourcePath, serverSaveDir, UserResModel, true);


                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = OpEventIDConstants.NewResourcesUploadAttempt,//“创建新资源→上传试图”事件
                    Passive = UserResModel.ID, 
                    FromPos = ApplicationConsts.LOG_FROM_POS_CREATE_RES,
                    Params = string.Format("RangeType:{0}|GroupId:{1}", UserResModel.RangeType, UserResModel.GroupIds)
                });//采集端创建资源“分享范围”
            }
            else
            {
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = OpEventIDConstants.NewResourcesNotShared,//“本地创建新资源且未勾选共享范围”事件
                    Passive = UserResModel.ID, 
                    FromPos = ApplicationConsts.LOG_FROM_POS_CREATE_RES,
                    Params = Properties.Resources.ParamLogResourceShareAll
                });
            }
        }

        /// <summary>
        /// Acts on transFile.UserRm, the model carried by the transfer, rather than on
        /// UserResModel. Null input returns at once, but the finally block still runs.
        /// </summary>
        private void ResUploadIsFinished(TransferFileModel transFile)
        {
            try
            {
                if (null == transFile || null == transFile.UserRm)
                {
                    return;
                }
                // BeginInvoke queues the window notification on the UI dispatcher without waiting
                // for it.
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() => SELMELIO.ZalreMex.View.DownloadResourcesWindow.GetInstance().NotifyUploadIsFinished(transFile)));
                //上传至服务器
                JsonHelper jh = new JsonHelper();
                HttpHelper hh = new HttpHelper();

                // Posts a JSON list holding just this resource under the form key
                // 'userResCollection'.
                List<UserResourceModel> reslist = new List<UserResourceModel>();
                reslist.Add(transFile.UserRm);
                string resString = jh.ListToJson(reslist);
                Dictionary<string, string> reqClass = new Dictionary<string, string>();
                reqClass.Add("userResCollection", resString);
                string result = hh.HttpPost(ConfigHelper.WebServerUrl + "jxpepweb/UserResources/AddUserResource", reqClass);
                var resultObj = jh.JsonsDeserialize<ReturnJsonUserResourcesModel>(result);
                // Only a 'success' result marks the resource as PosType 3, both in memory and in
                // the local table. Any other result leaves it unchanged. A null deserialised
                // object throws, which leads to the catch block and ResUploadFailed.
                if (resultObj.Result == "success" && transFile.UserRm.PosType != 3)
                {
                    transFile.UserRm.PosType = 3;
                    userResDA.UpdateResourcesPosition(transFile.UserRm.ID, "3");//轮询中会将1设为本地
                }

                // The finally block repeats this call, and the catch path adds another through
                // ResUploadFailed, so the callback must tolerate receiving false more than once.
                if (mNotifyResetCallBack != null)
                {
                    mNotifyResetCallBack(false);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("资源上传服务器失败" + ex.ToString());
                ResUploadFailed(null);
            }
            finally
            {
                if (mNotifyResetCallBack != null)
                {
                    mNotifyResetCallBack(false);
                }
            }
        }

        /// <summary>
        /// transFile is not read. The same path handles transfer-list failures, an ID that is
        /// already uploading and exceptions in ResUploadIsFinished.
        /// </summary>
        private void ResUploadFailed(TransferFileModel transFile)
        {
            if (DoWorkAgrs != null)
            {
                DoWorkAgrs.Result = "上传资源不成功,请重新上传资源。";
            }

            if (mNotifyResetCallBack != null)
            {
                mNotifyResetCallBack(false);
            }
        }

        /// <summary>
        /// 设置关键词
        /// </summary>
        public void SetKeyword()
        {
            // Puts the input text into the first hidden slot, checking slots 1 to 4 in order. Once
            // slots 1 to 4 are visible, it writes slot 5 and hides the input, so no sixth keyword
            // can be typed. An empty Keyword is stored as is, and GetKeyworlds later skips it.
            if (Keyword1Visibility != Visibility.Visible)
            {
                Keyword1Visibility = Visibility.Visible;
                Keyword1 = Keyword;
                Keyword = string.Empty;
            }
            else if (Keyword2Visibility != Visibility.Visible)
            {
                Keyword2Visibility = Visibility.Visible;
                Keyword2 = Keyword;
                Keyword = string.Empty;
            }
            else if (Keyword3Visibility != Visibility.Visible)
            {
                Keyword3Visibility = Visibility.Visible;
                Keyword3 = Keyword;
                Keyword = string.Empty;
            }
            else if (Keyword4Visibility != Visibility.Visible)
            {
                Keyword4Visibility = Visibility.Visible;
                Keyword4 = Keyword;
                Keyword = string.Empty;
            }
            else
            {
                Keyword5Visibility = Visibility.Visible;
                Keyword5 = Keyword;
                Keyword = string.Empty;
                KeywordVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 清除关键词
        /// </summary>
        public void ClrarKeyworld(string strName)
        {
            // The name selects a slot counted from the end: 'Keyword5' removes slot 1, 'Keyword4'
            // slot 2, 'Keyword3' slot 3, 'Keyword2' slot 4 and 'Keyword1' slot 5. Later slots
            // shift down and the last visible slot is hidden. For example, slots a,b,c,d,e with
            // 'Keyword4' become a,c,d,e, and the input reappears. Unknown names do nothing.
            if (strName == "Keyword1")
            {
                Keyword5Visibility = Visibility.Collapsed;
                Keyword5 = string.Empty;

                KeywordVisibility = Visibility.Visible;
                Keyword = string.Empty;
            }
            else if (strName == "Keyword2")
            {
                if (Keyword5Visibility == Visibility.Visible)
                {
                    Keyword4 = Keyword5;
                    Keyword5Visibility = Visibility.Collapsed;
                    Keyword5 = string.Empty;

                    KeywordVisibility = Visibility.Visible;
                    Keyword = string.Empty;
                }
                else
                {
                    Keyword4Visibility = Visibility.Collapsed;
                    Keyword4 = string.Empty;
                }
            }
            else if (strName == "Keyword3")
            {
                if (Keyword5Visibility == Visibility.Visible)
                {
                    Keyword3 = Keyword4;
                    Keyword4 = Keyword5;
                    Keyword5Visibility = Visibility.Collapsed;
                    Keyword5 = string.Empty;

                    KeywordVisibility = Visibility.Visible;
                    Keyword = string.Empty;
                }
                else if (Keyword4Visibility == Visibility.Visible)
                {
                    Keyword3 = Keyword4;
                    Keyword4Visibility = Visibility.Collapsed;
                    Keyword4 = string.Empty;
                }
                else
                {
                    Keyword3Visibility = Visibility.Collapsed;
                    Keyword3 = string.Empty;
                }
            }
            else if (strName == "Keyword4")
            {
                if (Keyword5Visibility == Visibility.Visible)
                {
                    Keyword2 = Keyword3;
                    Keyword3 = Keyword4;
                    Keyword4 = Keyword5;
                    Keyword5Visibility = Visibility.Collapsed;
                    Keyword5 = string.Empty;

                    KeywordVisibility = Visibility.Visible;
                    Keyword = string.Empty;
                }
                else if (Keyword4Visibility == Visibility.Visible)
                {
                    Keyword2 = Keyword3;
                    Keyword3 = Keyword4;
                    Keyword4Visibility = Visibility.Collapsed;
                    Keyword4 = string.Empty;
                }
                else if (Keyword3Visibility == Visibility.Visible)
                {
                    Keyword2 = Keyword3;
                    Keyword3Visibility = Visibility.Collapsed;
                    Keyword3 = string.Empty;
                }
                else
                {
                    Keyword2Visibility = Visibility.Collapsed;
                    Keyword2 = string.Empty;
                }
            }
            else if (strName == "Keyword5")
            {
                if (Keyword5Visibility == Visibility.Visible)
                {
                    Keyword1 = Keyword2;
                    Keyword2 = Keyword3;
                    Keyword3 = Keyword4;
                    Keyword4 = Keyword5;
                    Keyword5Visibility = Visibility.Collapsed;
                    Keyword5 = string.Empty;

                    KeywordVisibility = Visibility.Visible;
                    Keyword = string.Empty;
                }
                else if (Keyword4Visibility == Visibility.Visible)
                {
                    Keyword1 = Keyword2;
                    Keyword2 = Keyword3;
                    Keyword3 = Keyword4;
                    Keyword4Visibility = Visibility.Collapsed;
                    Keyword4 = string.Empty;
                }
                else if (Keyword3Visibility == Visibility.Visible)
                {
                    Keyword1 = Keyword2;
                    Keyword2 = Keyword3;
                    Keyword3Visibility = Visibility.Collapsed;
                    Keyword3 = string.Empty;
                }
                else if (Keyword2Visibility == Visibility.Visible)
                {
                    Keyword1 = Keyword2;
                    Keyword2Visibility = Visibility.Collapsed;
                    Keyword2 = string.Empty;
                }
                else
                {
                    Keyword1Visibility = Visibility.Collapsed;
                    Keyword1 = string.Empty;
                }
            }
        }

        //获取关键词
        public string GetKeyworlds()
        {
            // Joins the non-empty slots in slot order with commas. For example, 'a', '', 'c' gives
            // 'a,c', and no keywords gives an empty string.
            string keywords = string.Empty;
            if (!string.IsNullOrEmpty(Keyword1))
            {
                keywords = keywords + Keyword1 + ",";
            }

            if (!string.IsNullOrEmpty(Keyword2))
            {
                keywords = keywords + Keyword2 + ",";
            }

            if (!string.IsNullOrEmpty(Keyword3))
            {
                keywords = keywords + Keyword3 + ",";
            }

            if (!string.IsNullOrEmpty(Keyword4))
            {
                keywords = keywords + Keyword4 + ",";
            }

            if (!string.IsNullOrEmpty(Keyword5))
            {
                keywords = keywords + Keyword5 + ",";
            }

            return keywords.TrimEnd(',');
        }

        //设置默认关键词
        public void SetKeywordsData(string strKeywords)
        {
            // Splits on commas and drops empty pieces, so 'x,,y' fills slots 1 and 2, clears slots
            // 3 to 5 and shows the input. Pieces beyond the fifth are ignored, and the input is
            // hidden only when five or more keywords are present.
            if (strKeywords == null)
            {
                strKeywords = string.Empty;
            }
            string[] strKeywordArr = strKeywords.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (strKeywordArr.Length > 0)
            {
                Keyword1 = strKeywordArr[0];
                Keyword1Visibility = Visibility.Visible;
            }
            else
            {
                Keyword1Visibility = Visibility.Collapsed;
                Keyword2Visibility = Visibility.Collapsed;
                Keyword3Visibility = Visibility.Collapsed;
                Keyword4Visibility = Visibility.Collapsed;
                Keyword5Visibility = Visibility.Collapsed;

                Keyword1 = string.Empty;
                Keyword2 = string.Empty;
                Keyword3 = string.Empty;
                Keyword4 = string.Empty;
                Keyword5 = string.Empty;
            }

            if (strKeywordArr.Length > 1)
            {
                Keyword2 = strKeywordArr[1];
                Keyword2Visibility = Visibility.Visible;
            }
            else
            {
                Keyword2Visibility = Visibility.Collapsed;
                Keyword3Visibility = Visibility.Collapsed;
                Keyword4Visibility = Visibility.Collapsed;
                Keyword5Visibility = Visibility.Collapsed;

                Keyword2 = string.Empty;
                Keyword3 = string.Empty;
                Keyword4 = string.Empty;
                Keyword5 = string.Empty;
            }

            if (strKeywordArr.Length > 2)
            {
                Keyword3 = strKeywordArr[2];
                Keyword3Visibility = Visibility.Visible;
            }
            else
            {
                Keyword3Visibility = Visibility.Collapsed;
                Keyword4Visibility = Visibility.Collapsed;
                Keyword5Visibility = Visibility.Collapsed;

                Keyword3 = string.Empty;
                Keyword4 = string.Empty;
                Keyword5 = string.Empty;
            }

            if (strKeywordArr.Length > 3)
            {
                Keyword4 = strKeywordArr[3];
                Keyword4Visibility = Visibility.Visible;
            }
            else
            {
                Keyword4Visibility = Visibility.Collapsed;
                Keyword5Visibility = Visibility.Collapsed;

                Keyword4 = string.Empty;
                Keyword5 = string.Empty;
            }

            if (strKeywordArr.Length > 4)
            {
                Keyword5 = strKeywordArr[4];
                Keyword5Visibility = Visibility.Visible;

                KeywordVisibility = Visibility.Collapsed;
            }
            else
            {
                Keyword5Visibility = Visibility.Collapsed;
                Keyword5 = string.Empty;

                KeywordVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 检查用户是否创建的资源
        /// </summary>
        public bool CheckUserIsCreated(string strUserID)
        {
            // Returns true when the data access reports at least one resource created by this user
            // id.
            if (userResDA.GetUserResByCreatedID(strUserID) > 0)
            {
                return true;
            }
            return false;
        }

        private string GetShareRanngeType()
        {
            // Precedence is all platform, then same school, then group, and none set gives '0'.
            // For example, with ShareSameSchoolRes and ShareGroupRes both true, the result is '2'.
            string strRangeType = "0";
            if (ShareAllRes)
            {
                strRangeType = "3";
            }
            else if (ShareSameSchoolRes)
            {
                strRangeType = "2";
            }
            else if (ShareGroupRes)
            {
                strRangeType = "1";
            }
            return strRangeType;
        }
        
        //检查关键词是否已被修改
        public bool CheckKeywordIsChanged()
        {
            // Without a chapter there is nothing to compare against, so it reports unchanged.
            if (string.IsNullOrEmpty(mUserResModel.OriTreeCode))
            {
                return false;
            }
            string strSelectKeywords = GetKeyworlds();

            ChaptersDataAccess chapterDA = new ChaptersDataAccess();
            string strOldKeywords = chapterDA.GetKeywords(mUserResModel.OriTreeCode);

            // Uses a plain string comparison with the chapter's stored text, so the same keywords
            // in another order, or with a space after a comma, count as changed.
            if (strSelectKeywords != strOldKeywords)
            {
                return true;
            }
            return false;
        }
    }
}
