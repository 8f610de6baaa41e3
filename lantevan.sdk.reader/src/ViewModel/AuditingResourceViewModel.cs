/*
 * Backs a view that lists the audit chapters of one textbook. A caller stores the textbook id and
 * page details through the public RefreshResourceData overload, or calls IniData; both set the
 * current page to 1 and then start the parameterless refresh. That refresh posts the textbook id
 * to the audit web API on a background task. It takes the chapters of the first textbook in the
 * reply and rebuilds AuditModelList on the UI thread in three page-number bands. A shared version
 * counter stops an overtaken refresh from touching the list, and the sort flags are bindable
 * properties that raise change notifications.
 */
namespace lantevan.sdk.reader.ViewModel {
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using SELMELIO.Models;
    using lantevan.sdk.models;
    using System.Collections.Concurrent;
    using lantevan.sdk.reader.Common;
    using SELMELIO.Logs;
    using lantevan.sdk.dao;
    using SELMELIO.Utilities;
    using System.Linq;
    using System.Windows;
    using lantevan.sdk.utility;
    using SELMELIO.SelvaRa.Common;
    using lantevan.sdk.utility.Paramter;
    // PRQA S 1832 EOF
    // 审核资源视图-绑定类
    public class AuditingResourceViewModel : BaseModel
    {
        public string TextBookId { get; set; }
        public int CurrentTextBookPageNum { get; set; }
        public int CurrentTextBookRightPageNum { get; set; }
        public bool IsDoubleSheet { get; set; } = true;

        // 每页大小
        public static readonly int PAGESIZE = 20;

        private AuditModelDataAccess mAuditModelDataAccess = new AuditModelDataAccess();

        private bool mTitleSortDesc = false;
        /// <summary>
        /// Title ascending is the only sort flag that starts true; the other five start false.
        /// </summary>
        private bool mTitleSortAsc = true;
        private int mCurPageNum = 1;
        private int mTotlePage;
        private bool mShowNoDataMessage = false;
        private bool mTimeSortAsc = false;
        private bool mTimeSortDesc = false;
        private bool mSizeSortAsc = false;
        private bool mSizeSortDesc = false;

        public AuditingResourceViewModel()
        {
        }

        /// <summary>
        /// 刷新审核数据
        /// </summary>
        /// <param name="tbId">教材ID</param>
        public static void UpdateAuditData( string tbId)
        {
            Task.Factory.StartNew(() =>
            {

            });
            
        }

        /// <summary>
        /// 当前页数
        /// </summary>
        public int CurPageNum
        {
            get
            {
                return mCurPageNum;
            }
            set
            {
                mCurPageNum = value;
                OnPropertyChanged(() => CurPageNum);
            }
        }

        /// <summary>
        /// 是否显示没有数据提示
        /// </summary>
        public bool ShowNoDataMessage
        {
            get
            {
                return mShowNoDataMessage;
            }
            set
            {
                mShowNoDataMessage = value;
                OnPropertyChanged(()=>ShowNoDataMessage);
            }
        }

        /// <summary>
        /// 设置分页控件 属性的回调
        /// </summary>
        public Action SetPagingControlCallBack { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotlePage
        {
            get
            {
                return mTotlePage;
            }
            set
            {
                mTotlePage = value;
            }
        }

        public bool TitleSortAsc
        {
            get
            {
                return mTitleSortAsc;
            }
            set
            {
                mTitleSortAsc = value;
                OnPropertyChanged(()=>TitleSortAsc);
            }
        }

        public bool TitleSortDesc
        {
            get
            {
                return mTitleSortDesc;
            }
            set
            {
                mTitleSortDesc = value;
                OnPropertyChanged(()=>TitleSortDesc);
            }
        }

        public bool TimeSortAsc
        {
            get
            {
                return mTimeSortAsc;
            }
            set
            {
                mTimeSortAsc = value;
                OnPropertyChanged(()=>TimeSortAsc);
            }
        }

        public bool TimeSortDesc
        {
            get
            {
                return mTimeSortDesc;
            }
            set
            {
                mTimeSortDesc = value;
                OnPropertyChanged(()=>TimeSortDesc);
            }
        }

        public bool SizeSortAsc
        {
            get
            {
                return mSizeSortAsc;
            }
            set
            {
                mSizeSortAsc = value;
                OnPropertyChanged(()=>SizeSortAsc);
            }
        }

        public bool SizeSortDesc
        {
            get
            {
                return mSizeSortDesc;
            }
            set
            {
                mSizeSortDesc = value;
                OnPropertyChanged(()=>SizeSortDesc);
            }
        }

        /// <summary>
        /// This is the collection the view binds to; the refresh clears and refills whatever
        /// instance the property holds when its UI-thread delegates run, rather than replacing it.
        /// </summary>
        AuditViewList mAuditModelList = new AuditViewList();

        // 最近一次刷新的序号
        private int mRefreshVersion;

        public AuditViewList AuditModelList
        {
            get
            {
                return mAuditModelList;
            }

            set
            {
                mAuditModelList = value;
                OnPropertyChanged(() => AuditModelList);
            }
        }
        /// <summary>
        /// 刷新审核情况
        /// </summary>
        internal void RefreshResourceData()
        {
            // This returns at once. The list is filled later on the UI thread, and only the
            // latest of overlapping calls clears and fills it.
            int version = System.Threading.Interlocked.Increment(ref mRefreshVersion);
            // Everything below runs on a background task, so TextBookId is read when the request
            // is built, not when this method was called; a value set in between is the one that
            // gets sent.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // 更新分页
                    mTotlePage = 1;

                    // The fields are set directly, so no change notification is raised from this
                    // background thread.
                    mCurPageNum = 1;

                    // 清空列表
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // Invoke blocks until this delegate finishes, so the old rows are gone
                        // before the request is sent; a call already overtaken by a newer one
                        // skips the clear.
                        if (version != mRefreshVersion)
                        {
                            return;
                        }
                        AuditModelList.Clear();
                    }));

                    //  获取资源申请页一级大纲
                    string url = String.Format("{0}{1}", WebApiConstants.AuditHost, WebApiConstants.AUDIT_TEXTBOOK_OVERVIEW);
                    // 传入参数
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();

                    // 教材ID
                    dictionary.Add("tb_id", TextBookId);
                    //终端类型 传固定值 0
                    dictionary.Add("terminal_type", "0");

                    // The request posts tb_id and terminal_type, the latter fixed to 0. A null or
                    // empty reply ends the refresh and leaves the list cleared.
                    string result = HttpHelper.HttpPost(url, dictionary, null, SecurityConst.SecurityKey, true);
                    if (string.IsNullOrEmpty(result))
                    {
                        return;
                    }

                    var resultObj = JsonHelper.Instance.JsonsDeserialize<AuditViewRoot>(result);

                    // A reply that fails to parse, or carries a code other than
                    // AuditingHelper.SUCCESS_CODE, is logged with its raw text and leaves the list
                    // empty.
                    if (resultObj == null || resultObj._APP_RESULT_OPT_CODE != AuditingHelper.SUCCESS_CODE)
                    {
                        LogHelper.Instance.Error("请求出错" + result);

                        return;
                    }

                    //修改目录排序
                    List<AuditView> list = new List<AuditView>();
                   
                        // Only the first textbook in the reply is used: its chapters are added in
                        // Id order, and the break stops the loop after it. An empty textbook_list
                        // leaves the list empty; a null chapter_list makes OrderBy throw, which
                        // the catch below logs.
                        foreach (var b in resultObj.textbook_list)
                        {
                            foreach (var c in b.chapter_list.OrderBy(a => a.Id))
                            {
                                list.Add(c);
                            }
                            break;
                        } 

                    //拆分成3段排序
                    #region 3段排序
                    List<AuditView> lstBefor = list.Where(a => a.IndexStartPageNum > 1000 && a.IndexStartPageNum < 2000).OrderBy(a => a.IndexStartPageNum).ToList();
                    // Chapters are regrouped by IndexStartPageNum into three bands, each sorted by
                    // page: above 1000 and below 2000 first, then 0 up to below 1000, then above
                    // 3000 and below 4000. Values in none of these bands, such as negatives,
                    // exactly 1000, 2000 through 3000, or 4000 and up, are left out. For example,
                    // pages 1500, 5, 3100 and 2500 come out as 1500, 5, 3100, and 2500 is dropped.
                    List<AuditView> lst = list.Where(a => a.IndexStartPageNum >= 0 && a.IndexStartPageNum < 1000).OrderBy(a => a.IndexStartPageNum).ToList();

                    List<AuditView> lstAfter = list.Where(a => a.IndexStartPageNum > 3000 && a.IndexStartPageNum < 4000).OrderBy(a => a.IndexStartPageNum).ToList();
                    #endregion

                    // BeginInvoke queues the fill without waiting. The version is checked again
                    // there because a newer refresh may have started while this request was out;
                    // without that check, two refreshes could both append their rows.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (version != mRefreshVersion)
                        {
                            return;
                        }

                        lstBefor.ForEach(d =>
                        {
                            AuditModelList.Add(d);
                        });

                        lst.ForEach(d =>
                        {
                            AuditModelList.Add(d);
                        });

                        lstAfter.ForEach(d =>
                        {
                            AuditModelList.Add(d);
                        });

                    }));
                }
                catch (Exception ex)
                {
                    // Exceptions from the request, the parsing, or the blocking Invoke end up here
                    // and are only logged. An exception inside the queued BeginInvoke fill is
                    // raised later on the UI thread and is not caught here.
                    LogHelper.Instance.Error("请示出错" + ex.ToString());
                }
            });
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        internal void IniData()
        {
            // Setting the property rather than the field raises the CurPageNum change notification
            // on the calling thread, before the background task sets the field again.
            CurPageNum = 1;
            RefreshResourceData();
        }

        /// <summary>
        /// 传入教材的信息,进行数据刷新  
        /// </summary>
        /// <param name="tbId"></param>
        /// <param name="pageNumLeft"></param>
        /// <param name="pageNumRight"></param>
        /// <param name="isDoubleSheet"></param>
        public void RefreshResourceData(string tbId, int pageNumLeft, int pageNumRight,bool isDoubleSheet = true)
        {
            // These are stored before the refresh starts because the background task reads
            // TextBookId when it builds the request.
            this.TextBookId = tbId;
            CurrentTextBookPageNum = pageNumLeft;
            CurrentTextBookRightPageNum = pageNumRight;
            IsDoubleSheet = isDoubleSheet;

            CurPageNum = 1;
            RefreshResourceData();
        }
    }
}
