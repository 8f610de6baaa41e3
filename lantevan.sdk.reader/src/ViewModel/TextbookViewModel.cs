using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SELMELIO.CalveNix;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using lantevan.sdk.reader.Common;
using lantevan.sdk.utility.Paramter;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// The reader's data: the pages shown, the chapter of a page, the user's captures and the
    /// positions of their resources on the pages, and (for reviewers) the review state of the
    /// resources on the pages shown.
    /// </summary>
    public class TextbookViewModel : BaseModel
    {
        private bool mIsDoubleSheet;
        private int mLeftPageIndex;
        private int mRightPageIndex;
        private int mTotalCount;
        private int mState;
        private int mRightState;

        public bool IsDoubleSheet
        {
            get { return mIsDoubleSheet; }
            set { ChkAndSet(ref mIsDoubleSheet, value); }
        }

        public int LeftPageIndex
        {
            get { return mLeftPageIndex; }
            set { ChkAndSet(ref mLeftPageIndex, value); }
        }

        /// <summary>0 when one page is shown.</summary>
        public int RightPageIndex
        {
            get { return mRightPageIndex; }
            set { ChkAndSet(ref mRightPageIndex, value); }
        }

        public int TotalCount
        {
            get { return mTotalCount; }
            set { ChkAndSet(ref mTotalCount, value); }
        }

        /// <summary>The review state of the left page.</summary>
        public int State
        {
            get { return mState; }
            set { ChkAndSet(ref mState, value); }
        }

        /// <summary>The review state of the right page.</summary>
        public int RightState
        {
            get { return mRightState; }
            set { ChkAndSet(ref mRightState, value); }
        }

        /// <summary>The review state of the resources on the pages shown.</summary>
        public List<AuditRes_List> CurrentPageAuditResList { get; private set; } = new List<AuditRes_List>();

        /// <summary>Raised when the review state of the pages arrived.</summary>
        public event Action WhenDataBackHandler;

        /// <summary>Told the message when the review state could not be had.</summary>
        public Action<string> WhenDataBackErrorHandler { get; set; }

        public TextbookModel GetBookModel(string bookId)
        {
            return new TextbooksDataAccess().GetTexbooksInfoByID(bookId);
        }

        /// <summary>
        /// The innermost chapter holding the page: its id, name and keywords; null when none does.
        /// </summary>
        public Tuple<string, string, string> GetChapterInfo(string tbId, int pageNum)
        {
            var chapter = new ChaptersDataAccess().GetChaptersByPageNum(tbId, pageNum);
            return chapter == null ? null : Tuple.Create(chapter.ID, chapter.Name, chapter.Keywords);
        }

        /// <summary>
        /// Whether the user resource is on the server only (or unknown here).
        /// </summary>
        public bool IsCloudRes(string resId)
        {
            var res = new UserResourceDataAccess().GetUserResourcesById(resId);
            return res == null || res.PosType == UserResourcePosType.Download;
        }

        /// <summary>
        /// Stores where the user's resource now stands: page, rectangle and the page's chapter.
        /// </summary>
        public void SaveUserResInfo(string id, string tbId, int pageNum, float left, float top, float right, float bottom)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(tbId))
            {
                return;
            }
            var chapterInfo = GetChapterInfo(tbId, pageNum);
            new UserResourceDataAccess().UpdateLocalResourcePos(new UserResourceModel
            {
                ID = id,
                OriTreePos = string.Format("pg={0}|rect={1},{2},{3},{4}", pageNum.ToString().PadLeft(3, '0'), left, top, right, bottom),
                OriTreeCode = chapterInfo?.Item1,
                OriTreeName = chapterInfo?.Item2,
                Keywords = chapterInfo?.Item3,
                PageNum = pageNum,
                ModifyTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE)
            });
        }

        /// <summary>
        /// Records a capture (screenshot, drawing, GeoGebra file) of a page as a new user resource
        /// to upload; null when the file is missing.
        /// </summary>
        /// <param name="resType">电子文件类型 (Dzwjlx) code.</param>
        /// <param name="resTypeDescription">资源内容类 (ExZynrlID) code.</param>
        /// <param name="coreServerId">The id of the capture on the core server, when it has one there.</param>
        public UserResourceModel SaveCapture(string tbId, string title, int pageNum, string chapterId, string chapterName,
            string filePath, string resType, string resTypeDescription, string coreServerId = "")
        {
            if (!File.Exists(filePath) || string.IsNullOrEmpty(tbId))
            {
                return null;
            }
            var constDa = new ConstantsDataAccess();
            string userId = CommonParamter.Instance.LoginUserId;
            string showName = CommonParamter.Instance.UserShowName;
            string now = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            string ext = Path.GetExtension(filePath);
            var model = new UserResourceModel
            {
                ID = string.IsNullOrEmpty(coreServerId) ? chapterId + SdkConstants.ConvertDateTimeToInt(DateTime.Now) : coreServerId,
                Tbid = tbId,
                TbName = TextBookInfoDataHelper.Instance.GetTextBookName(tbId),
                OriTreeCode = chapterId,
                OriTreeName = chapterName,
                PageNum = pageNum,
                Title = title,
                Dzwjlx = resType,
                DzwjlxName = constDa.GetContentEnum(1014, resType, resType, false),
                ExZynrlID = resTypeDescription,
                ExZynrlName = constDa.GetContentEnum(1020, resTypeDescription, resTypeDescription, false),
                Yhlx = constDa.GetContentEnum(1016, "02", "02", true),
                Mtgslx = constDa.GetContentEnum(1017, ext.TrimStart('.'), "", true),
                SourceApp = "R",
                FilePath = string.Format("{0}/{1}/lantevan/data/app/reader/pdf/captures/{2}", CommonParamter.Instance.OrgsPath, userId, Path.GetFileName(filePath)),
                FileFormat = ext,
                State = UserResourceDataStatus.Added,
                PosType = UserResourcePosType.Upload,
                Creator = userId,
                CreatorName = showName,
                CreateTime = now,
                Modifier = userId,
                ModifierName = showName,
                ModifyTime = now,
                FullPath = filePath,
                FileSize = UtilityHelper.GetFileSize(filePath),
                FileMd5 = new Md5Helper().GetFileMd5Value(filePath)
            };
            if (tbId.Length == 13)
            {
                model.Rkxd = tbId.Substring(1, 1);
                model.Zxxkc = tbId.Substring(2, 2);
                model.Nj = model.Rkxd + tbId.Substring(7, 1);
                model.Fascicule = tbId.Substring(8, 2);
            }
            new UserResourceDataAccess().InsertUserResurce(model);
            return model;
        }

        /// <summary>
        /// Asks the review server for the review state of the resources on the pages shown;
        /// WhenDataBackHandler is raised when it arrived, WhenDataBackErrorHandler told otherwise.
        /// </summary>
        public void GetTextBookAuditInfo(string tbId, int leftPageNum, int rightPageNum)
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var paras = new Dictionary<string, string>
                    {
                        ["tb_id"] = tbId,
                        ["pages"] = rightPageNum > 0 ? leftPageNum + "," + rightPageNum : leftPageNum.ToString()
                    };
                    string json = HttpHelper.HttpPost(WebApiConstants.AuditHost + WebApiConstants.AUDIT_TEXTBOOK_PAGE_RES, paras, null, SecurityConst.SecurityKey, true);
                    var result = JsonHelper.Instance.JsonsDeserialize<TextbookAuditResult>(json);
                    if (result == null || result._APP_RESULT_OPT_CODE != AuditingHelper.SUCCESS_CODE)
                    {
                        WhenDataBackErrorHandler?.Invoke(result?.Message ?? "获取资源审核状态失败");
                        return;
                    }
                    CurrentPageAuditResList = result.ResList ?? new List<AuditRes_List>();
                    WhenDataBackHandler?.Invoke();
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("获取资源审核状态出错：" + ex);
                    WhenDataBackErrorHandler?.Invoke("获取资源审核状态失败");
                }
            });
        }
    }
}
