/*
 * Builds a chapter tree for one textbook from the flat chapter list that ChaptersDataAccess
 * returns. InitData clears the bound collection and fetches every chapter for the book id. Each
 * chapter whose PId is empty or "0" then has its descendants attached by the recursive
 * ForeachPropertyNode before it is added as a root. GetChapterById fetches the flat list again on
 * each call and searches it, so it does not use the tree built by InitData.
 */
using SELMELIO.Models;
using SELMELIO.CalveNix;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// 目录树ViewModle
    /// </summary>
    public class TextbookChapterViewModel : BaseModel
    {
        /// <summary>
        /// Holds only the root chapters. Child chapters hang below them in SubChaptersList (the tree
        /// the chapter list shows), with ParentChapter links, both set during InitData.
        /// </summary>
        private ObservableCollection<ChaptersModel> mChapterList;
        /// <summary>
        /// 目录树存储的集合
        /// </summary>
        public ObservableCollection<ChaptersModel> ChapterList
        {
            get
            {
                return mChapterList;
            }
            set
            {
                mChapterList = value;
                OnPropertyChanged(() => ChapterList);
            }
        }

        /// <summary>
        /// 构造函数，初始化属性
        /// </summary>
        public TextbookChapterViewModel()
        {
            mChapterList = new ObservableCollection<ChaptersModel>();
        }

        /// <summary>
        /// 根据书本编号初始化数据列表
        /// </summary>
        /// <param name="strTbid">书本编号</param>
        public void InitData(string strTbid)
        {
            if (ChapterList != null)
            {
                ChapterList.Clear();
            }
            ChaptersModelList tempdata = GetChaptersByTbId(strTbid);
            if (tempdata == null)
            {
                return;
            }
            foreach (var item in tempdata)
            {
                // A chapter counts as a root when its parent id is null, empty or "0". All other
                // chapters are reached only through their ancestors, so a chapter whose PId
                // matches no ID in the list never appears in the tree.
                if (string.IsNullOrEmpty(item.PId) || item.PId == "0")
                {
                    // Descendants are linked before the root joins ChapterList, so the node is
                    // already complete when the collection raises its add notification.
                    ForeachPropertyNode(tempdata, item, item.ID);
                    ChapterList.Add(item);
                }
            }
        }

        /// <summary>
        /// 获取目录树数据
        /// </summary>
        /// <param name="strTbId">当前教材编号</param>
        private ChaptersModelList GetChaptersByTbId(string strTbId)
        {
            ChaptersDataAccess dataAccess = new ChaptersDataAccess();
            return dataAccess.GetChaptersByTbId(strTbId);
        }
        /// <summary>
        /// 根据章节ID获取章节对象
        /// </summary>
        /// <param name="strTbId">当前教材编号</param>
        public ChaptersModel GetChapterById(string strTbId, string chapterId)
        {
            // Returns the first chapter in the freshly fetched list whose ID equals chapterId, or
            // null if none matches.
            return GetChaptersByTbId(strTbId).FirstOrDefault(p => p.ID == chapterId);
        }

        /// <summary>
        /// 构造树节点
        /// </summary>
        /// <param name="list">所有树节点的集合</param>
        /// <param name="node">树节点</param>
        /// <param name="id">当前节点在数据库中的编号</param>
        private void ForeachPropertyNode(ObservableCollection<ChaptersModel> list, ChaptersModel node, string id)
        {
            if (list == null)
            {
                return;
            }

            // Each call scans the whole flat list for direct children. For example, root A with
            // children B and C leads to calls for A, B and C, and each of them walks every item.
            List<ChaptersModel> tempresult = list.Where(x => x.PId == id).ToList();

            if (tempresult.Count >= 0)
            {
                // Every visited node gets a new SubChaptersList that replaces any earlier one, so
                // leaves end up with an empty list rather than null.
                node.SubChaptersList = new ChaptersModelList();
                foreach (var item in tempresult)
                {
                    // The back-link makes each child point to the node whose list now holds it.
                    item.ParentChapter = node;
                    node.SubChaptersList.Add(item);
                    // Recursing with the child's own ID attaches its children depth first.
                    ForeachPropertyNode(list, item, item.ID);
                }

            }
        }
    }

}
