/*
 * Backs one note in the textbook reader: bindable properties hold its title, text, colour and
 * page, and raise change notifications through the base class. Save builds a new record from the
 * reader's open textbook and the page mapped from PageIndex, writes the text to a new file under
 * the user's folder and inserts the record. GetResource loads a stored record by ResourceID into
 * the properties. UpdateNote rewrites the file and record held in UserResourceModel, which
 * GetResource or Save fills, and DeleteNote removes the note by ResourceID from the cloud and then
 * locally.
 */
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using lantevan.sdk.utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;

namespace lantevan.sdk.reader.ViewModel
{
    public class NoteViewModel : BaseModel
    {
        protected JsonHelper mJsHelper = new JsonHelper();
        protected UserResourceDataAccess mUserResourceDA = new UserResourceDataAccess();
        string content = string.Empty;
        string modifyDate = string.Empty;
        string title = string.Empty;

        /// <summary>
        /// Shared palette for every instance. The static constructor fills it with seven brushes,
        /// and its order is the order of the colour choices.
        /// </summary>
        public static List<SolidColorBrush> NotesColor;
        /// <summary>
        /// The static constructor fills NotesColor before any instance field initializer runs, so a
        /// new note starts with the first colour.
        /// </summary>
        SolidColorBrush selectColor = NotesColor.FirstOrDefault();

        /// <summary>
        /// Replaced by GetResource, Save or the property setter. GetResource leaves it null when no
        /// record matches, and UpdateNote then fails inside its try block and returns false.
        /// </summary>
        UserResourceModel mUserResourceModel = new UserResourceModel();

        public bool IsNewNote
        {
            get; set;
        }
        /// <summary>
        /// PageNum comes from a stored record in GetResource. PageIndex is the reader's index,
        /// which Save maps to a real page number through DicIndexByPageNum.
        /// </summary>
        public int PageNum { get; set; }
        public int PageIndex { get; set; }

        public string TextbookId { get; set; }
        /// <summary>
        /// 用户笔记标题
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged(() => Title);
            }
        }

        public string ResourceID { get; set; }

        public string ChapterId { get; set; }
        public string ChapterName { get; set; }
        /// <summary>
        /// 用户笔记颜色
        /// </summary>
        public SolidColorBrush SelectColor
        {
            get
            {
                return selectColor;
            }
            set
            {
                selectColor = value;
                OnPropertyChanged(() => SelectColor);
            }
        }
        /// <summary>
        /// 用户笔记内容
        /// </summary>
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                OnPropertyChanged(() => Content);
            }
        }

        /// <summary>
        /// 笔记保存日期
        /// </summary>
        public string ModifyDate
        {
            get
            {
                return modifyDate;
            }
            set
            {
                modifyDate = value;
                OnPropertyChanged(() => ModifyDate);
            }
        }


        /// <summary>
        /// 资源模型
        /// </summary>
        public UserResourceModel UserResourceModel
        {
            get
            {
                return mUserResourceModel;
            }
            set
            {
                mUserResourceModel = value;
                OnPropertyChanged(() => UserResourceModel);
            }
        }
        static NoteViewModel()
        {
            NotesColor = new List<SolidColorBrush>();
            NotesColor.Add(new SolidColorBrush(Color.FromRgb(255, 230, 110)));
            NotesColor.Add(new SolidColorBrush(Color.FromRgb(161, 239, 155)));
            NotesColor.Add(new SolidColorBrush(Color.FromRgb(255, 175, 223)));
            NotesColor.Add(new SolidColorBrush(Color.FromRgb(215, 175, 255)));
            NotesColor.Add(new SolidColorBrush(Color.FromRgb(147, 208, 238)));
            NotesColor.Add(new SolidColorBrush(Color.FromRgb(209, 209, 209)));
            NotesColor.Add(new SolidColorBrush(Color.FromRgb(127, 127, 127)));
        }

        //笔记保存
        UserResourceModel SetNoteResInfo()
        {
            // This local has the same name as the UserResourceModel property, so every assignment
            // in this method goes to the new object. mUserResourceModel changes only when Save
            // stores the return value.
            UserResourceModel UserResourceModel = new UserResourceModel();
            var loginUserId = CommonParamter.Instance.LoginUserId;
            var loginUserShowName = CommonParamter.Instance.UserShowName;

            // One timestamp serves as both CreateTime and ModifyTime, so a new note starts with
            // the two equal.
            string curTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            // Color.ToString gives "#AARRGGBB", so the first palette brush is stored as
            // "#FFFFE66E".
            UserResourceModel.NoteColor = selectColor.Color.ToString();
            UserResourceModel.NoteContent = content;
            UserResourceModel.Tbid = View.Textbook.BaseBookReader.Instance.TextbookID;
            UserResourceModel.TbName = View.Textbook.BaseBookReader.Instance.TextbookName;

            // An unmapped PageIndex returns null before any file or folder is touched. ChapterId
            // and ChapterName are set only on the mapped path.
            if (View.Textbook.BaseBookReader.Instance.DicIndexByPageNum.ContainsKey(PageIndex))
            {
                int realPageNum = View.Textbook.BaseBookReader.Instance.DicIndexByPageNum[PageIndex];
                // If no chapter is found, OriTreeCode is null, and both the file name and the ID
                // start with the time part alone.
                var chapterInfo = View.Textbook.BaseBookReader.Instance.mTextBookReaderVM.GetChapterInfo(View.Textbook.BaseBookReader.Instance.TextbookID, realPageNum);
                UserResourceModel.OriTreeCode = chapterInfo?.Item1;
                ChapterId = UserResourceModel.OriTreeCode;
                UserResourceModel.OriTreeName = chapterInfo?.Item2;
                ChapterName = UserResourceModel.OriTreeName;
                UserResourceModel.PageNum = realPageNum;
                // The page is zero-padded to three digits. For example, page 7 gives
                // "a,007,0,0,0,0".
                UserResourceModel.OriTreePos = string.Format("a,{0},{1},{2},{3},{4}", realPageNum.ToString().PadLeft(3, '0'), 0, 0, 0, 0);
            }
            else
            {
                return null;
            }

            UserResourceModel.Title = Title;


            var userPath = LantevanPathHelper.GetResUserFolder(loginUserId);
            if (!Directory.Exists(userPath))
            {
                Directory.CreateDirectory(userPath);
            }

            // The file name is the chapter code plus a timestamp. FileMode.CreateNew below throws
            // if two notes get the same name.
            var fileName = UserResourceModel.OriTreeCode + DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE1) + ".txt";
            UserResourceModel.FileFormat = ".txt";
            // Server-side path of the note. When it syncs, the upload step passes it through
            // GetServerSaveDir to choose the upload folder.
            UserResourceModel.FilePath = string.Format("/my_cloud/{0}/{1}/sys/resuser/{2}",
                CommonParamter.Instance.OrgsPath,
                loginUserId, fileName);

            // Stays 0 for a new note. Only UpdateNote measures the real file size.
            UserResourceModel.FileSize = 0;
            UserResourceModel.State = 100;
            UserResourceModel.RangeType = "0";
            // Subject and grade fields are sliced from fixed positions, and only for a
            // 13-character textbook ID.
            if (UserResourceModel.Tbid.Length == 13)
            {
                // Worked example: a Tbid of "abcdefghijklm" gives Rkxd "b", Zxxkc "cd", Nj "bh"
                // and Fascicule "ij".
                UserResourceModel.Rkxd = UserResourceModel.Tbid.Substring(1, 1);
                UserResourceModel.Zxxkc = UserResourceModel.Tbid.Substring(2, 2);
                UserResourceModel.Nj = UserResourceModel.Rkxd + UserResourceModel.Tbid.Substring(7, 1);
                UserResourceModel.Fascicule = UserResourceModel.Tbid.Substring(8, 2);
            }

            UserResourceModel.Creator = loginUserId;
            UserResourceModel.CreatorName = loginUserShowName;
            UserResourceModel.CreateTime = curTime;
            UserResourceModel.Modifier = loginUserId;
            UserResourceModel.ModifierName = loginUserShowName;
            UserResourceModel.ModifyTime = curTime;
            UserResourceModel.FullPath = Path.Combine(userPath, fileName);
            // ResourceID copies the new ID, so later GetResource or DeleteNote calls on this view
            // model reach the same record.
            UserResourceModel.ID = UserResourceModel.OriTreeCode + SdkConstants.ConvertDateTimeToInt(DateTime.Now).ToString();
            ResourceID = UserResourceModel.ID;
            // PosType 1 marks a note that was created locally and not yet synced.
            UserResourceModel.PosType = 1;
            // The cloud listing used by sync requests pvt_biz_type=1, which matches this value.
            UserResourceModel.PvtbizType = "1";
            using (FileStream fs = new FileStream(UserResourceModel.FullPath, FileMode.CreateNew, FileAccess.ReadWrite))
            {
                // Encoding.UTF8.GetBytes writes no byte-order mark. The StreamWriter in UpdateNote
                // does write one, so the same text gives a different file hash after an edit.
                byte[] bytes = Encoding.UTF8.GetBytes(content);
                fs.Write(bytes, 0, bytes.Length);
            }


            var md5 = new Md5Helper();
            // The hash is taken after the using block has closed the file, so it covers the bytes
            // just written. Sync compares the file against this value to detect edits.
            UserResourceModel.FileMd5 = md5.GetFileMd5Value(PathHelper.GetConvertPath(UserResourceModel.FullPath));
            return UserResourceModel;
        }

        internal void GetResource()
        {
            // Loading replaces the whole held model, including its PosType, so a later UpdateNote
            // keeps the sync state from the store.
            mUserResourceModel = mUserResourceDA.GetUserResByID(ResourceID);
            if (mUserResourceModel is null)
            {
                LogHelper.Instance.Error("没有获取到用户资源，id:" + ResourceID);
                return;
            }
            var color = mUserResourceModel.NoteColor;
            // A full-width hash sign is normalised to '#' so the stored colour string can be
            // parsed.
            if (!string.IsNullOrWhiteSpace(color) && color.Contains("＃"))
            {
                color = color.Replace("＃", "#");
                mUserResourceModel.NoteColor = color;
            }
            TextbookId = mUserResourceModel.Tbid;
            Title = mUserResourceModel.Title;
            PageNum = mUserResourceModel.PageNum;
            // If the record has no stored content, the text is read from the note file.
            if (string.IsNullOrEmpty(mUserResourceModel.NoteContent))
            {
                // ReadAllText is outside any try block, so a missing note file throws to the
                // caller.
                mUserResourceModel.NoteContent = File.ReadAllText(mUserResourceModel.FullPath, Encoding.UTF8);
            }
            Content = mUserResourceModel.NoteContent;
            ModifyDate = mUserResourceModel.ModifyTime;
        }

        /// <summary>
        /// Writes the text file first, then recomputes the MD5 and size from it. This keeps the
        /// stored hash equal to the file, so sync does not treat this edit as changed again.
        /// </summary>
        internal bool UpdateNote()
        {
            try
            {
                // --将笔记内容保存到本地文件
                string dir = System.IO.Path.GetDirectoryName(mUserResourceModel.FullPath);
                // The folder is recreated if it was removed, so the write below does not fail on a
                // missing directory.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // append is false, so the file is truncated and fully rewritten with the current
                // text.
                using (StreamWriter sw = new StreamWriter(mUserResourceModel.FullPath, false, Encoding.UTF8))
                {
                    sw.Write(content);
                }


                mUserResourceModel.NoteColor = selectColor.Color.ToString();
                mUserResourceModel.NoteContent = content;
                mUserResourceModel.Title = Title;
                Console.WriteLine("color:" + mUserResourceModel.NoteColor + " content:" + mUserResourceModel.NoteContent);
                // Sync compares this local time with the cloud time. A newer local time queues the
                // note for upload.
                mUserResourceModel.ModifyTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
                // This uses FullPath directly, while sync hashes GetConvertPath(FullPath).
                mUserResourceModel.FileMd5 = new Md5Helper().GetFileMd5Value(mUserResourceModel.FullPath);
                mUserResourceModel.FileSize = UtilityHelper.GetFileSize(mUserResourceModel.FullPath);
                if (string.IsNullOrEmpty(mUserResourceModel.OriTreePos))
                {
                    // Rebuilt only when missing. For example, PageNum 45 gives "a,045,0,0,0,0",
                    // and the download step of sync reads the page back from the second field.
                    mUserResourceModel.OriTreePos = string.Format("a,{0},{1},{2},{3},{4}", mUserResourceModel.PageNum.ToString().PadLeft(3, '0'), 0, 0, 0, 0);
                }

                //更新笔记
                mUserResourceDA.UpdateUserRes(mUserResourceModel);
                return true;

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("更新保存失败！[SaveNote]" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Needs only ResourceID, so it works without a prior GetResource.
        /// </summary>
        internal void DeleteNote()
        {
            // A failed cloud delete is only logged. The local record is removed anyway.
            try
            {
                // The server reply is not checked. Only an exception counts as a failure here.
                WebRequestHelper.HttpGetRequest(string.Format(WebApiConstants.DELETE_RESOURCE_URL + "?id={0}", ResourceID), 30000, 0, false);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("删除云端笔记失败！" + ex.ToString());
            }
            // Runs whether or not the cloud call succeeded.
            mUserResourceDA.TrueDelUserResources(ResourceID);
        }

        /// <summary>
        /// Every call inserts a fresh record with its own file and ID. Calling it again creates a
        /// second note instead of updating the first.
        /// </summary>
        internal void Save()
        {
            // SetNoteResInfo returns null for an unmapped page, and the Console line below then
            // throws.
            mUserResourceModel = SetNoteResInfo();
            Console.WriteLine("color:" + mUserResourceModel.NoteColor + " content:" + mUserResourceModel.NoteContent);
            mUserResourceDA.InsertUserResurce(mUserResourceModel);
        }
    }
}
