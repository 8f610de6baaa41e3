/*
 * Loads and holds what a resource preview screen shows: the details of one resource and up to
 * three randomly chosen related resources. Both loads run their remote API call on a worker thread
 * through Task.Run and set waiting and error flags around it, so the waiting flag is true only
 * while a load runs and the error flag only after it fails. OpenResPrePara must be set before
 * either load, since both read its ResID and GetResInfo also reads its ResType. InieResData must
 * run before GetRecommendRes can add anything, because it creates the ResList collection the
 * selection fills. Button flags start visible and are narrowed per resource type once details
 * load.
 */
using SELMELIO.Data;
using SELMELIO.Models;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Paramter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// 资源预览模型
    /// </summary>
    public class ResPreviewViewModel : BaseModel
    {

        #region 入口参数

        /// <summary>
        /// Supplies ResID and ResType to every load; it must be assigned before any load method is
        /// called, as none of them checks it for null.
        /// </summary>
        public OpenResParamter OpenResPrePara { get; set; }

        #endregion

        #region 界面数据属性声明
        /// <summary>
        /// 资源标题
        /// </summary>
        private string mTitle;

        /// <summary>
        /// 当前显示的页面数
        /// </summary>
        public int mCurNum=0;

        /// <summary>
        /// 资源总页数
        /// </summary>
        private int mTotalPage=0;

        /// <summary>
        /// 资源标题
        /// </summary>
        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
            }
        }

        /// <summary>
        /// 资源类型
        /// </summary>
        private string mTbName;

        /// <summary>
        /// 资源类型
        /// </summary>
        public string TbName
        {
            get { return mTbName; }
            set
            {
                mTbName = value;
            }
        }

        /// <summary>
        /// 单元名
        /// </summary>
        private string mChapterName;

        /// <summary>
        /// 单元名
        /// </summary>
        public string ChapterName
        {
            get { return mChapterName; }
            set
            {
                mChapterName = value;
            }
        }

        /// <summary>
        /// 课名
        /// </summary>
        private string mLyName;

        /// <summary>
        /// 课名
        /// </summary>
        public string LyName
        {
            get { return mLyName; }
            set
            {
                mLyName = value;
            }
        }


        /// <summary>
        /// 资源大小
        /// </summary>
        private long mResSize;
        /// <summary>
        /// 资源大小
        /// </summary>
        public long ResSize
        {
            get { return mResSize; }
            set
            {
                mResSize = value;
            }
        }
        /// <summary>
        /// 资源使用
        /// </summary>
        private int mUseCount;

        /// <summary>
        /// 资源使用
        /// </summary>
        public int UseCount
        {
            get { return mUseCount; }
            set
            {
                mUseCount = value;
            }
        }
        /// <summary>
        /// 是否显示资源信息错误信息
        /// </summary>
        private bool mShowResInfoErrMsg;
        /// <summary>
        /// 是否显示资源信息错误信息
        /// </summary>
        public bool ShowResInfoErrMsg
        {
            get { return mShowResInfoErrMsg; }
            set
            {
                mShowResInfoErrMsg = value;
            }
        }

        /// <summary>
        /// 是否显示资源等待消息
        /// </summary>
        private bool mShowWaitingResInfo;
        /// <summary>
        /// 是否显示资源等待消息
        /// </summary>
        public bool ShowWaitingResInfo
        {
            get { return mShowWaitingResInfo; }
            set
            {
                mShowWaitingResInfo = value;
            }
        }

        /// <summary>
        /// 是否显示推荐等待消息
        /// </summary>
        private bool mShowWaitingRecomend;

        /// <summary>
        /// 是否显示推荐等待消息
        /// </summary>
        public bool ShowWaitingRecomend
        {
            get { return mShowWaitingRecomend; }
            set
            {
                mShowWaitingRecomend = value;
            }
        }

        /// <summary>
        /// 是否显示推荐资源错误消息
        /// </summary>
        private bool mShowRecomedErrMsg;
        /// <summary>
        /// 是否显示推荐资源错误消息
        /// </summary>
        public bool ShowRecomedErrMsg
        {
            get { return mShowRecomedErrMsg; }
            set
            {
                mShowRecomedErrMsg = value;
            }
        }
        /// <summary>
        /// 推荐错误消息
        /// </summary>
        private string mRecomedErrMsg;

        /// <summary>
        /// 推荐错误消息
        /// </summary>
        public string RecomedErrMsg
        {
            get { return mRecomedErrMsg; }
            set
            {
                mRecomedErrMsg = value;
            }
        }

        /// <summary>
        /// 推荐资源
        /// </summary>
        private ObservableCollection<RecommendResModel> mResList;
        /// <summary>
        /// 推荐资源
        /// </summary>
        public ObservableCollection<RecommendResModel> ResList
        {
            get { return mResList; }
            set
            {
                mResList = value;
            }
        }

        /// <summary>
        /// 列表资源
        /// </summary>
        private List<RecommendResModel> LstAllRes;

        /// <summary>
        /// 是否显示分享按钮
        /// </summary>
        private bool mShowShareBtn = true;
        /// <summary>
        /// 是否显示分享按钮
        /// </summary>
        public bool ShowShareBtn
        {
            get { return mShowShareBtn; }
            set
            {
                mShowShareBtn = value;
            }
        }

        /// <summary>
        /// 是否显示收藏按钮
        /// </summary>
        private bool mShowCollectBtn = true;
        /// <summary>
        /// 是否显示收藏按钮
        /// </summary>
        public bool ShowCollectBtn
        {
            get { return mShowCollectBtn; }
            set
            {
                mShowCollectBtn = value;
            }
        }

        /// <summary>
        /// 是否显示下载按钮
        /// </summary>
        private bool mShowDownloadBtn = true;
        /// <summary>
        /// 是否显示下载按钮
        /// </summary>
        public bool ShowDownloadBtn
        {
            get { return mShowDownloadBtn; }
            set
            {
                mShowDownloadBtn = value;
            }
        }

        /// <summary>
        /// 导入课程
        /// </summary>
        private bool mShowAddCourseBtn = true;
        /// <summary>
        /// 导入课程
        /// </summary>
        public bool ShowAddCourseBtn
        {
            get { return mShowAddCourseBtn; }
            set
            {
                mShowAddCourseBtn = value;
            }
        }


        private bool mIsUsePinyinFont = false;
        public bool IsUsePinyinFont 
        {
            get
            {
                return this.mIsUsePinyinFont;
            }
            set
            {
                this.mIsUsePinyinFont = value;
            }
        }
        /// <summary>
        /// 隐藏预览时候不需要的按钮
        /// </summary>
        public void HideBtn()
        {
            // Turns all four off so that each type branch in GetResInfo can switch back on just
            // the buttons that type allows.
            ShowCollectBtn = false;
            ShowShareBtn = false;
            ShowDownloadBtn = false;
            ShowAddCourseBtn = false;
        }
        #endregion

        #region 方法

        /// <summary>
        /// 初始话预览
        /// </summary>
        public async Task InieResData()
        {
            // A fresh empty collection is created here so the recommendation pass has somewhere to
            // add its picks.
            this.ResList = new ObservableCollection<RecommendResModel>();
          
            await GetRecommendRes();
        }

        /// <summary>
        /// 获取资源信息
        /// </summary>
        public async Task GetResInfo()
        {
            // Waiting is raised and any earlier error cleared before the worker call, so a
            // repeated call starts from a clean state.
            ShowWaitingResInfo = true;
            ShowResInfoErrMsg = false;
            
            bool res = await GetResDetailData();

            if (res)
            {
                // Each branch hides every button and then re-enables a subset: lesson keeps
                // download, collection keeps add-course and download, resource keeps add-course;
                // any other type leaves the flags as they were.
                switch(OpenResPrePara.ResType)
                {
                    case lantevan.sdk.utility.Paramter.ResSourceType.lesson:
                        {
                            HideBtn();
                              ShowDownloadBtn = true;
                            break;
                        }

                    case lantevan.sdk.utility.Paramter.ResSourceType.collection:
                        {
                            HideBtn();
                             ShowAddCourseBtn = true;
                            ShowDownloadBtn = true;
                            break;
                        }

                    case lantevan.sdk.utility.Paramter.ResSourceType.resource:
                        {
                            HideBtn();
                            ShowAddCourseBtn = true;
                            break;
                        }
                }

                ShowResInfoErrMsg = false;
            }
            else
            {
            
                // A null result and a caught exception both end here, and the button flags are
                // left unchanged.
                ShowResInfoErrMsg = true;
            }

            // Cleared on both paths, after the outcome flag has been set.
            ShowWaitingResInfo = false;
        }

        /// <summary>
        /// 获取资源的详细数据
        /// </summary>
        /// <returns></returns>
        private async Task<bool> GetResDetailData()
        {

            // The API call blocks, so it runs on the thread pool; the property assignments below
            // therefore happen on that worker thread, not on the caller's.
            return await Task.Run(() =>
            {
                try
                {

                    ResInfoModel resInfoModel = ResDetailAPI.GetResInfo(OpenResPrePara.ResID);

                    // A null model falls through to return false, the same result the caller gets
                    // from an exception.
                    if (resInfoModel != null)
                    {
                        string realTitle="";

                        // The title prefix depends only on ResType; anything other than lesson or
                        // collection gets the resource prefix.
                        if (OpenResPrePara.ResType == ResSourceType.lesson)
                        {
                            realTitle = "教材:";
                        }
                        else if(OpenResPrePara.ResType == ResSourceType.collection)
                        {
                            realTitle = "精品课:";

                        }
                        else
                        {
                            realTitle = "资源:";
                        }

                        Title = realTitle + resInfoModel.Title;
                        TbName = resInfoModel.TbName;
                        ChapterName = resInfoModel.ChapterName;
                        LyName = resInfoModel.LyName;
                        ResSize = resInfoModel.FileSize;
                        UseCount = resInfoModel.UseCount;

                        // Reset to the first page on every successful load.
                        mCurNum = 1;

                        // PageCount is used when it is 1 or more; otherwise SpageQty is used, so
                        // PageCount 0 with SpageQty 12 gives 12 pages, and a negative PageCount
                        // also falls back.
                        if (resInfoModel.PageCount >= 1)
                        {

                            mTotalPage = resInfoModel.PageCount;
                            
                        }
                        else
                        {
                            mTotalPage = resInfoModel.SpageQty;
                        }

                        Shell.ShellHelper.Log("页面："+mTotalPage);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // Logged and swallowed; the caller only sees false.
                    Shell.ShellHelper.LogException(ex);
                }
                return false;
            });
        }

        /// <summary>
        /// 获取相关推荐
        /// </summary>
        public async Task GetRecommendRes()
        {
            ShowWaitingRecomend = true;
            ShowRecomedErrMsg = false;


            // The list is fetched once per instance and later calls reuse what remains of it. A
            // null result leaves the field null, so the next call fetches again, while an empty
            // list from a failed fetch stays cached and is not retried.
            if(LstAllRes==null)
            {
                LstAllRes = await GetRecommendListRes();
            }
            

            // More than three candidates are required; with three or fewer, ResList is left
            // untouched and the error flag is raised instead.
            if (LstAllRes != null && LstAllRes.Count >3)
            {
                ResList.Clear();

                Random rd = new Random();

                // Draws without replacement: every picked index, shown or skipped, is removed from
                // the cached list, so a later call draws only from what earlier calls left.
                // Example: five items, one being the previewed resource; the loop stops after
                // three are added, leaving one or two items behind.
                while (LstAllRes.Count > 0)
                {
                    int ri = rd.Next(0, LstAllRes.Count);

                    // The previewed resource is never recommended for itself; it is discarded and
                    // another draw is made without adding anything.
                    if(LstAllRes[ri].ResID == OpenResPrePara.ResID)
                    {
                        LstAllRes.RemoveAt(ri);
                        continue;
                    }
                   
                    ResList.Add(LstAllRes[ri]);
                   

                    LstAllRes.RemoveAt(ri);

                    // Three are shown at a time, the fewest candidates the check above still
                    // leaves after the previewed resource itself is dropped.
                    if (ResList.Count >= 3)
                    {
                        break;
                    }
                }
                
            }
            else
            {
                // Also reached when the fetch failed and an empty list was cached.
                ShowRecomedErrMsg = true;
            }

            ShowWaitingRecomend = false;
        }

        /// <summary>
        /// 获取推荐资源的列表
        /// </summary>
        /// <returns></returns>
        private async Task<List<RecommendResModel>> GetRecommendListRes()
        {
            // The blocking recommendation call runs on the thread pool so the caller's thread is
            // not held.
            return await Task.Run(() =>
            {
                try
                {
                    List<RecommendResModel> lstRes = new List<RecommendResModel>();

                    RecommendModel recModel = ResRecommendAPI.GetGetResRecommend(OpenResPrePara.ResID);
                 
                    // If the API returns null, reading lstRes throws and the catch below yields an
                    // empty list; a null lstRes is passed back as null.
                    lstRes = recModel.lstRes ;

                    return lstRes;
               
                }
                catch (Exception ex)
                {
                    Shell.ShellHelper.LogException(ex);
                }

                // Reached only after an exception has been logged.
                return new List<RecommendResModel>();
            });
        }

        /// <summary>
        /// 判断如果是课程资源 自动隐藏加入课程以及下载按钮
        /// </summary>
        public void SetBtnVisible()
        {
            // Reads ResType from the base class's OpenRMParaModel, not from OpenResPrePara; for
            // lesson or collection both add-course and download are hidden, and other types leave
            // the flags unchanged.
            if (base.OpenRMParaModel.ResType == ResSourceType.lesson || base.OpenRMParaModel.ResType == ResSourceType.collection)
            {
                ShowAddCourseBtn = false;
                ShowDownloadBtn = false;
            }
        }

        #endregion
    }
}
