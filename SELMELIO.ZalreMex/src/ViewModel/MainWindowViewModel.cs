/*
 * Backs the reader window and works with textbook and chapter records through the data-access
 * classes. SaveCapture checks a captured file, fills a UserResourceModel with book, chapter,
 * lookup, user and file data, inserts it, and returns the new ID. SaveUserResInfo takes that ID
 * later and updates the same record with the page, the selection rectangle and the chapter found
 * for that page. The bindable properties raise OnPropertyChanged on every set. Two helpers reach
 * other parts of the UI: one through MessageBus and one through the application's MainWindow.
 */
using SELMELIO.Models;
using SELMELIO.Networks;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Common;
using SELMELIO.Enums;
using System;
using SELMELIO.CalveNix;
using System.Windows;
using SELMELIO.Utilities;
using System.IO;
using SELMELIO.ZaldeNix;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class MainWindowViewModel : BaseModel
    {
        private bool mBookOperatorEnable;
        private Visibility mReaderVisible;

        public MainWindowViewModel()
        {
            // Book operations start enabled and the reader starts hidden until a caller changes
            // these values.
            mBookOperatorEnable = true;
            mReaderVisible = Visibility.Hidden;
        }

        #region  函数
        public TextbookModel GetBookModel(string strBookID)
        {
           // A new data-access object is made on every call, and its result, including any null,
           // is passed straight back.
           return new TextbooksDataAccess().GetTexbooksInfoByID(strBookID);
        }


        /// <summary>
        /// 获取章节ID和名称
        /// </summary>
        /// <returns></returns>
        public void GetChapterIDName(string strTbID,int nPageNum,out string strChapterID,out string strChapterName)
        {
            // The outputs start as empty strings, so a caller sees empty strings rather than null
            // when no chapter matches the page.
            strChapterID = string.Empty;
            strChapterName = string.Empty;

            var chapterModel = new ChaptersDataAccess().GetChaptersByPageNum(strTbID, nPageNum);
            if (null == chapterModel) return;

            strChapterID = chapterModel.ID;
            strChapterName = chapterModel.Name;
        }

        public Tuple<string, string, string> GetChapterInfo(string strTbID, int nPageNum)
        {
            var chapterModel = new ChaptersDataAccess().GetChaptersByPageNum(strTbID, nPageNum);
            if (null == chapterModel)
            { 
                // No chapter at this page gives null rather than a tuple. SaveUserResInfo relies
                // on this through its ?. reads.
                return null;
            }

            Tuple<string, string, string> chapterInfo = Tuple.Create(chapterModel.ID,
                                                                     chapterModel.Name,
                                                                     chapterModel.Keywords);
            return chapterInfo;
        }

        public string SaveCapture(string strBookID, string strTitle,
                                string strChapterID, string strChapterName, string strFilePath,
                                string dzwjlxID,string nrlxID)
        {
            // The file must exist and the book ID must be exactly 13 characters long. Otherwise
            // the method returns an empty string and inserts nothing.
            if (!File.Exists(strFilePath) || string.IsNullOrEmpty(strBookID) || strBookID.Length != 13)
            {
                return string.Empty;
            }

            ConstantsDataAccess constDa = new ConstantsDataAccess();
            string strUserName = CommonParamter.Instance.LoginUserId;
            string strShowName = CommonParamter.Instance.UserShowName;
            string strNowTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);

            UserResourceModel model = new UserResourceModel();

            //教材信息
            model.Tbid = strBookID;
            model.TbName = TextBookInfoDataHelper.GetTextBookName(strBookID);
            model.OriTreeCode = strChapterID;
            model.OriTreeName = strChapterName;

            model.Title = strTitle;
            // The ID joins the chapter ID with ConvertDateTimeToInt of the current time. When
            // strChapterID is empty, the ID is just the time value.
            model.ID = model.OriTreeCode + ApplicationConsts.ConvertDateTimeToInt(DateTime.Now);


            int nYear = 0;
            // Year is set only when the lookup result parses as an int; otherwise it keeps the
            // model's default.
            if (int.TryParse(constDa.GetContentEnum(1011, DateTime.Now.Year.ToString(), "", true), out nYear))
            {
                model.Year = nYear;
            }
            
            string strType = Path.GetExtension(strFilePath);
            model.Dzwjlx = dzwjlxID;
            model.DzwjlxName = constDa.GetContentEnum(1014, dzwjlxID, dzwjlxID, false);
            model.ExZynrlID = nrlxID;
            model.ExZynrlName = constDa.GetContentEnum(1020, nrlxID, nrlxID, false);
            model.Yhlx = constDa.GetContentEnum(1016, "02", "02", true);
            // The extension is looked up without its dot, so ".png" becomes "png", while
            // FileFormat below keeps the dot.
            model.Mtgslx = constDa.GetContentEnum(1017, strType.TrimStart('.'), "", true);
            model.SourceApp = "R";//阅读器
            string strFileName = Path.GetFileName(strFilePath);
            // The stored path is built from OrgsPath, the login user ID and the file name. For
            // example, "o", "u" and "a.png" give
            // "o/u/lantevan/data/app/reader/pdf/captures/a.png". FullPath keeps the local path.
            model.FilePath = string.Format(@"{0}/{1}/lantevan/data/app/reader/pdf/captures/{2}",
                                  CommonParamter.Instance.OrgsPath, strUserName, strFileName);

            model.FileFormat = strType;
            model.State = (int)OptionTagType.Capture;
            if (model.Tbid.Length == 13)
            {
                // These are slices at fixed positions of the 13-character ID. For the ID
                // "ABCDEFGHIJKLM": Rkxd is "B", Zxxkc is "CD", Nj is "B" plus "H", giving "BH",
                // and Fascicule is "IJ".
                model.Rkxd = model.Tbid.Substring(1, 1);
                model.Zxxkc = model.Tbid.Substring(2, 2);
                model.Nj = model.Rkxd + model.Tbid.Substring(7, 1);
                model.Fascicule = model.Tbid.Substring(8, 2);
            }
            model.Creator = strUserName;
            model.CreatorName = strShowName;
            model.CreateTime = strNowTime;
            model.Modifier = strUserName;
            model.ModifierName = strShowName;
            model.ModifyTime = strNowTime;
            model.PosType = 1;
            model.FullPath = strFilePath;
            model.FileSize = UtilityHelper.GetFileSize(strFilePath);

            Md5Helper md5Helper = new Md5Helper();
            // The record stores an MD5 hash of the file's content alongside its size.
            model.FileMd5 = md5Helper.GetFileMd5Value(strFilePath);


            UserResourceDataAccess dataAccess = new UserResourceDataAccess();
            dataAccess.InsertUserResurce(model);
            // The returned ID is what SaveUserResInfo expects as its Id argument.
            return model.ID;
        }

        public void SaveUserResInfo(string Id, string tbId,
            int nPageNum, float left, float top, float right, float bottom)
        {
            // Without both IDs, nothing is looked up or updated.
            if (string.IsNullOrEmpty(Id) || string.IsNullOrEmpty(tbId))
            {
                return;
            }

            //截图点坐标
            Tuple<string, string, string> chapterInfo = GetChapterInfo(tbId, nPageNum);

            // The page number is left-padded to three digits. Page 7 with the rectangle 1.5, 2, 3,
            // 4 gives "pg=007|rect=1.5,2,3,4". String.Format uses the current culture, so the
            // decimal separator follows it.
            string strContext = String.Format("pg={0}|rect={1},{2},{3},{4}",
                                    nPageNum.ToString().PadLeft(3, '0'), left, top, right, bottom);

            // When no chapter matches the page, these three values are all null.
            string strChapterID = chapterInfo?.Item1;
            string strChapterName = chapterInfo?.Item2;
            string strKeywords = chapterInfo?.Item3;

                
            UserResourceDataAccess dataAccess = new UserResourceDataAccess();
            UserResourceModel myRes = new UserResourceModel
            {
                ID = Id,
                OriTreePos = strContext,
                OriTreeCode = strChapterID,
                OriTreeName = strChapterName,
                Keywords = strKeywords,
                PageNum = nPageNum,
                ModifyTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE)
            };
            // Only ID, position, chapter fields, keywords, page and modify time are set on this
            // model; what UpdateLocalResourcePos writes from it is decided there.
            dataAccess.UpdateLocalResourcePos(myRes);
        }
        #endregion

        public bool BookOperatorEnable
        {
            get
            {
                return mBookOperatorEnable;
            }
            set
            {
                mBookOperatorEnable = value;
                // Notification is raised even when the new value equals the old one.
                OnPropertyChanged(() => BookOperatorEnable);
            }
        }

        public Visibility ReaderVisible
        {
            get
            {
                return mReaderVisible;
            }
            set
            {
                mReaderVisible = value;
                OnPropertyChanged(() => ReaderVisible);
            }
        }

        private Visibility mSubScibedIconVisi = Visibility.Collapsed;
        /// <summary>The "subscribed" mark of the open textbook.</summary>
        public Visibility SubScibedIconVisi
        {
            get { return mSubScibedIconVisi; }
            set { mSubScibedIconVisi = value; OnPropertyChanged(() => SubScibedIconVisi); }
        }

        private int mResToolbarSelIndex = -1;
        /// <summary>Selected tab of the reader's resource toolbar (-1 none).</summary>
        public int ResToolbarSelIndex
        {
            get { return mResToolbarSelIndex; }
            set { mResToolbarSelIndex = value; OnPropertyChanged(() => ResToolbarSelIndex); }
        }

        /// <summary>Asks the resource menu to show the BestIdea tile, as a book with no history does.</summary>
        public void ShowBestlideaAsDefault()
        {
            // Sends a null payload with the BestIdea enum name as its text, under the
            // "SwitchResMenu" token.
            MessageBus.Default.Send(new NotificationMessage<BaseModel>(null, CommonEnum.SwitchResMenuType.BestIdea.ToString()), "SwitchResMenu");
        }

        /// <summary>
        /// Starts the download of a textbook (downType 0: whole book, 1: chosen chapters) in the
        /// "my textbooks" list of the main window.
        /// </summary>
        public void TextBookDownload(string tbId, int downType)
        {
            // If there is no current application, or its main window is not a MainWindow, the call
            // does nothing.
            var mainWin = Application.Current?.MainWindow as MainWindow;
            mainWin?.ucMyTextBooks.AddNewDownloadTB(tbId, downType);
        }
    }
}
