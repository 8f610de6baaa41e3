/*
 * Backs a textbook-chapter picker: three filter lists narrow the full textbook list by slices of
 * each textbook Id, and the chosen textbook's flat chapter rows are linked into a tree whose root
 * rows fill ChapterList. InitData must run first: it fills and preselects the filters from an
 * optional 13-character textbook Id, loads and filters all textbooks, then loads the chosen book's
 * chapters. The selection setters only raise change notifications, so callers must call
 * FilterTextBookData, SetChapterList or RefreshOnlyXKsByXD themselves after a selection changes.
 * mALlTextBookInfo holds the unfiltered list that every filtering pass copies from.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SELMELIO.Data;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// Select text book chapter ViewModel
    /// </summary>
    public class TextBookSelectChapterViewModel : BaseModel
    {
        #region 属性       
        /// <summary>
        /// Unfiltered textbook list loaded by InitTextbookData; FilterTextBookData copies it, so
        /// narrowing the filters and widening them again never loses rows.
        /// </summary>
        private List<TextBookInfoModel> mALlTextBookInfo;

        /// <summary>
        /// 学段
        /// </summary>
        private MetaList mXDLst;

        /// <summary>
        /// 学段
        /// </summary>
        public MetaList XDLst
        {
            get { return mXDLst; }
            set
            {
                mXDLst = value;
                OnPropertyChanged(() => XDLst);
            }
        }

        /// <summary>
        /// 选中学段
        /// </summary>
        private MetaModel mSelectXD;

        /// <summary>
        /// 选中学段
        /// </summary>
        public MetaModel SelectXD
        {
            get { return mSelectXD; }
            set
            {
                mSelectXD = value;
                OnPropertyChanged(() => SelectXD);
            }
        }

        /// <summary>
        /// 学科
        /// </summary>
        private MetaList mXKLst;

        /// <summary>
        ///  学科
        /// </summary>
        public MetaList XKLst
        {
            get { return mXKLst; }
            set
            {
                mXKLst = value;
                OnPropertyChanged(() => XKLst);
            }
        }

        /// <summary>
        /// 选中学科
        /// </summary>
        private MetaModel mSelectXK;

        /// <summary>
        /// 选中学科
        /// </summary>
        public MetaModel SelectXK
        {
            get { return mSelectXK; }
            set
            {
                mSelectXK = value;
                OnPropertyChanged(() => SelectXK);
            }
        }

        /// <summary>
        /// 应用领域
        /// </summary>
        private MetaList mLYLst;

        /// <summary>
        /// 应用领域
        /// </summary>
        public MetaList LYLst
        {
            get { return mLYLst; }
            set
            {
                mLYLst = value;
                OnPropertyChanged(() => LYLst);
            }
        }

        /// <summary>
        /// 选中应用领域
        /// </summary>
        private MetaModel mSelectLY;

        /// <summary>
        ///  选中应用领域
        /// </summary>
        public MetaModel SelectLY
        {
            get { return mSelectLY; }
            set
            {
                mSelectLY = value;
                OnPropertyChanged(() => SelectLY);
            }
        }

        /// <summary>
        /// 教材版本
        /// </summary>
        private ObservableCollection<TextBookInfoModel> mBookLst;

        /// <summary>
        /// 教材版本
        /// </summary>
        public ObservableCollection<TextBookInfoModel> BookLst
        {
            get { return mBookLst; }
            set
            {
                mBookLst = value;
                OnPropertyChanged(() => BookLst);
            }
        }

        /// <summary>
        /// 选中的教材版本
        /// </summary>
        private TextBookInfoModel mSelectBookInfo;

        /// <summary>
        /// 选中的教材版本
        /// </summary>
        public TextBookInfoModel SelectBookInfo
        {
            get { return mSelectBookInfo; }
            set
            {
                mSelectBookInfo = value;
                OnPropertyChanged(() => SelectBookInfo);
            }
        }

        /// <summary>
        /// 章节列表
        /// </summary>
        private ChaptersModelList mChapterList;

        /// <summary>
        /// 章节列表
        /// </summary>
        public ChaptersModelList ChapterList
        {
            get { return mChapterList; }
            set
            {
                mChapterList = value;
                OnPropertyChanged(() => ChapterList);
            }
        }

        /// <summary>
        /// 选中章节
        /// </summary>
        private ChaptersModel mSelectChapter;

        /// <summary>
        /// 选中章节
        /// </summary>
        public ChaptersModel SelectChapterInfo
        {
            get { return mSelectChapter; }
            set
            {
                mSelectChapter = value;
                OnPropertyChanged(() => SelectChapterInfo);
            }
        }

        #endregion 属性

        #region  构造函数

        /// <summary>
        ///  构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextBookSelectChapterViewModel()
        {
            // Creating the collections here lets ChapterList.Clear and FilterTextBookData run
            // before InitData has loaded any data.
            mALlTextBookInfo = new List<TextBookInfoModel>();
            mBookLst = new ObservableCollection<TextBookInfoModel>();
            mChapterList = new ChaptersModelList();
        }

        #endregion 构造函数

        #region 公有方法

        /// <summary>
        /// 初始化所有数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitData(string strTbid, string strChapterid)
        {
            //回填教材信息
            InitComboxData(strTbid);
            //根据下拉框的值，初始化教材列表数据
            InitTextbookData(strTbid);
            //根据当前选中教材，初始化章节列表数据
            SetChapterList(strChapterid);
        }

        /// <summary>
        /// 初始化所有下拉框数据
        /// </summary>
        /// <param name="strTbid"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitComboxData(string strTbid)
        {
            // The three codes come from fixed slices of the textbook Id: character 1 for XD,
            // characters 2-3 for XK, characters 4-6 for LY. For a made-up Id "T2030010000AB" this
            // gives XD "2", XK "03" and LY "001".
            string strInitXD = string.Empty;
            string strInitXK = string.Empty;
            string strInitLY = string.Empty;
            if (!string.IsNullOrEmpty(strTbid))
            {
                // Any other length leaves all three codes empty, so each list below falls back to
                // its first entry.
                if (strTbid.Length == 13)
                {
                    strInitXD = strTbid.Substring(1, 1);
                    strInitXK = strTbid.Substring(2, 2);
                    strInitLY = strTbid.Substring(4, 3);
                }
            }
            // 学段
            XDLst = CommonHandle.GetConstData(ZalreMexEnums.ConstDataType.xd, "全部");
            // An XD code that is not in the list also falls back to the first entry rather than
            // leaving the selection null.
            if (!string.IsNullOrEmpty(strInitXD))
            {
                var initXd = XDLst.Any(a => a.Id == strInitXD);
                if (initXd)
                {
                    SelectXD = XDLst.Where(a => a.Id == strInitXD).FirstOrDefault();
                }
                else
                {
                    SelectXD = XDLst.FirstOrDefault();
                }
            }
            else
            {
                SelectXD = XDLst.FirstOrDefault();
            }

            // 学科
            if (SelectXD.Id != "-1")
            {
                RefreshOnlyXKsByXD(SelectXD.Id);
            }
            else
            {
                XKLst = CommonHandle.GetConstData(ZalreMexEnums.ConstDataType.xk, "全部");
            }
            if (!string.IsNullOrEmpty(strInitXK))
            {
                var initxk = XKLst.Any(a => a.Id == strInitXK);
                if (initxk)
                {
                    SelectXK = XKLst.Where(a => a.Id == strInitXK).FirstOrDefault();
                }
                else
                {
                    SelectXK = XKLst.FirstOrDefault();
                }
            }
            else
            {
                SelectXK = XKLst.FirstOrDefault();
            }

            // 应用领域
            LYLst = CommonHandle.GetConstData(ZalreMexEnums.ConstDataType.ly, "全部");
            if (!string.IsNullOrEmpty(strInitLY))
            {
                var initly = LYLst.Any(a => a.Id == strInitLY);
                if (initly)
                {
                    SelectLY = LYLst.Where(a => a.Id == strInitLY).FirstOrDefault();
                }
                else
                {
                    SelectLY = LYLst.FirstOrDefault();
                }
            }
            else
            {
                SelectLY = LYLst.FirstOrDefault();
            }
        }

        /// <summary>
        ///  初始化教材列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitTextbookData(string strTbid)
        {
            //教材数据
            TextBookInfoDataAccess dataAccess = new TextBookInfoDataAccess();

            //查询数据
            mALlTextBookInfo = dataAccess.GetAllTextBookInfo();

            // A null result leaves an empty master list and returns before filtering, so BookLst
            // and SelectBookInfo keep their earlier values (initially an empty collection and
            // null).
            if (mALlTextBookInfo == null)
            {
                mALlTextBookInfo = new List<TextBookInfoModel>();
                return;
            }

            //选中
            FilterTextBookData();
            // The requested book is looked up only in the filtered list, so SelectBookInfo becomes
            // null if the filters excluded it or it does not exist. SetChapterList then clears the
            // chapters.
            if (!string.IsNullOrEmpty(strTbid))
            {
                SelectBookInfo = BookLst.Where(a => a.Id == strTbid).FirstOrDefault();
            }
            else
            {
                SelectBookInfo = BookLst.FirstOrDefault();
            }
        }

        /// <summary>
        /// 过滤教材列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FilterTextBookData()
        {
            // Working on a copy keeps mALlTextBookInfo intact. Each active filter compares the
            // same Id slice that InitComboxData took from the textbook Id, so every textbook Id
            // must be at least seven characters long. The filters combine as AND.
            List<TextBookInfoModel> lstResult = new List<TextBookInfoModel>(mALlTextBookInfo);
            if (SelectXD != null && SelectXD.Id != "-1")
            {
                lstResult = lstResult.Where(a => a.Id.Substring(1, 1) == SelectXD.Id).ToList();
            }
            if (SelectXK != null && SelectXK.Id != "-1")
            {
                lstResult = lstResult.Where(a => a.Id.Substring(2, 2) == SelectXK.Id).ToList();
            }
            if (SelectLY != null && SelectLY.Id != "-1")
            {
                lstResult = lstResult.Where(a => a.Id.Substring(4, 3) == SelectLY.Id).ToList();
            }
            // A new collection is assigned rather than refilled, so the BookLst setter raises a
            // notification. SelectBookInfo is not reset here, so it can still point to a book no
            // longer in BookLst.
            BookLst = new ObservableCollection<TextBookInfoModel>(lstResult);
            // Only an empty result clears the chapters. A non-empty result keeps the previous
            // book's chapters until SetChapterList runs.
            if (BookLst.Count == 0)
            {
                this.ChapterList.Clear();
            }
        }

        /// <summary>
        /// 设置章节列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetChapterList(string strInitChapterid = "")
        {
            // With no book chosen the chapter tree is emptied instead of queried.
            if (mSelectBookInfo == null)
            {
                this.ChapterList.Clear();
                return;
            }
            GetChaptersByTbId(mSelectBookInfo.Id, strInitChapterid);
        }

        /// <summary>
        /// 根据课本ID获取章节列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChaptersByTbId(string strTbId, string strInitChapterid)
        {
            // Clearing first means a failed or empty lookup below leaves no chapters from the
            // previous book.
            ChapterList.Clear();

            ChaptersDataAccess objDataAccess = new ChaptersDataAccess();
            ChaptersModelList objChapterModelList = objDataAccess.GetChaptersByTbId(strTbId);

            if (objChapterModelList == null || objChapterModelList.Count == 0)
            {
                ChapterList.Clear();
                return;
            }

            // Only rows whose PId is empty or "0" become entries of ChapterList. Each root's
            // descendants are linked beneath it by ForeachPropertyNode, and a row whose PId
            // matches no row is never linked or shown. For rows A (PId "0"), B (PId A) and C (PId
            // B), ChapterList is [A], B's parent is A and C's parent is B.
            foreach (ChaptersModel chaptersModel in objChapterModelList)
            {
                if (string.IsNullOrEmpty(chaptersModel.PId) || chaptersModel.PId == "0")
                {
                    ForeachPropertyNode(objChapterModelList, chaptersModel, chaptersModel.ID);
                    ChapterList.Add(chaptersModel);
                }
                // The initial selection is marked on any row with a matching ID, including nested
                // rows, not only roots.
                if (!string.IsNullOrEmpty(strInitChapterid))
                {
                    if (strInitChapterid == chaptersModel.ID)
                    {
                        chaptersModel.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        ///  组装树结构数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ForeachPropertyNode(ChaptersModelList list, ChaptersModel node, string id)
        {
            if (list == null)
            {
                return;
            }
            // Each call scans the whole flat list for rows whose PId equals id, then recurses into
            // each of them. The work therefore grows with the number of rows times the number of
            // linked nodes.
            List<ChaptersModel> listSubs = list.Where(x => x.PId == id).ToList();
            if (listSubs.Count >= 0)
            {
                foreach (ChaptersModel nsee in listSubs)
                {
                    //设置父节点关系
                    nsee.ParentChapter = node;

                    ForeachPropertyNode(list, nsee, nsee.ID);
                }
            }
        }

        /// <summary>
        /// 获得当前勾选题目的章节信息
        /// 默认为当前选中章节ID以及其所有子孙ChapterID为一个选择
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetSelectedChapterAndChildIDs(ChaptersModel currentChapter)
        {
            // Walks the tree depth-first through SubChaptersList and returns the chapter's own ID
            // before its descendants. For A with children B and C, and D under B, the result is
            // [A, B, D, C].
            List<string> listChapterIDs = new List<string>();

            // A null chapter or empty ID yields an empty list. Because the recursion returns here
            // as well, a child with an empty ID adds nothing, and neither do its descendants.
            if (currentChapter == null || string.IsNullOrEmpty(currentChapter.ID))
            {
                return listChapterIDs;
            }
            string strChapterID = currentChapter.ID;
            listChapterIDs.Add(strChapterID);
            ChaptersModelList subChaptersList = currentChapter.SubChaptersList;

            if (subChaptersList.Count >= 0)
            {
                foreach (var item in subChaptersList)
                {
                    var subListIDs = GetSelectedChapterAndChildIDs(item);
                    listChapterIDs.AddRange(subListIDs);
                }
            }
            return listChapterIDs;
        }

        /// <summary>
        /// 清除所有章节信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearChapterInfo()
        {
            // Chapters are cleared only when no book is selected; otherwise the method changes
            // nothing.
            if (SelectBookInfo == null)
            {
                this.ChapterList.Clear();
                return;
            }
        }

        /// <summary>
        /// 刷新学科
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshOnlyXKsByXD(string xdId)
        {
            // Builds the subject list for one XD. The "-1" entry comes first if present, then each
            // subject whose Id is a key in GetXDCascadeXK(xdId), in xkModelLst order, then the
            // entry with Id "10". For example, a cascade of keys "03" and "05" gives ["-1", "03",
            // "05", "10"] when all those entries exist.
            var xkModelLst = CommonHandle.GetConstData(ZalreMexEnums.ConstDataType.xk, "全部");
            var lst = new MetaList();
            var dict = new SELMELIO.ZalreMex.Common.ConstDatasHelper();
            var xdLst = dict.GetXDs();

            // An empty xdId, a null XD dictionary, or an xdId that is not one of its keys falls
            // back to the full subject list.
            if (!string.IsNullOrEmpty(xdId))
            {
                //非空            
                if (xdLst != null)
                {
                    if (xdLst.ContainsKey(xdId))
                    {
                        //学段选择判断
                        var allModelList = xkModelLst.Where(o => o.Id == "-1");
                        if (allModelList != null)
                        {
                            if (allModelList.Count() > 0)
                            {
                                lst.Add(allModelList.First());
                            }
                        }
                        //学科范围
                        var dicts = dict.GetXDCascadeXK(xdId);
                        // An empty or null cascade still yields a list holding only the "-1" and
                        // "10" entries.
                        if (dicts != null && dicts.Count > 0)
                        {
                            foreach (var item in xkModelLst)
                            {
                                if (dicts.ContainsKey(item.Id))
                                {
                                    lst.Add(item);
                                }
                            }
                        }
                        //其他
                        var others = xkModelLst.Where(o => o.Id == "10");
                        if (others != null)
                        {
                            if (others.Count() > 0)
                            {
                                lst.Add(others.First());
                            }
                        }

                    }
                    else
                    {
                        //参数传入学段学科变更不存在
                        lst = xkModelLst;
                    }
                }
                else
                {
                    //学科查询为空
                    lst = xkModelLst;
                }
            }
            else
            {
                //学科COMBOX
                lst = xkModelLst;
            }
            // Assigning once at the end raises a single XKLst notification for the finished list.
            XKLst = lst;
        }
        #endregion 公有方法


    }
}
