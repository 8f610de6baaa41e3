using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// 章节数据访问: the chapters table, a flat list per book (PId links a chapter to its parent).
    /// </summary>
    public class ChaptersDataAccess
    {
        /// <summary>
        /// Orders by start page, then by level, so a parent comes before a child that starts on the
        /// same page. Nullable.Compare puts chapters with no start page first.
        /// </summary>
        private static readonly Comparison<ChaptersModel> BySort = (a, b) =>
        {
            int result = Nullable.Compare(a.DBStartIndex, b.DBStartIndex);
            return result != 0 ? result : a.Level.CompareTo(b.Level);
        };

        public ChaptersModelList GetChaptersByTbId(string tbId)
        {
            var list = new ChaptersModelList();
            foreach (var chapter in this.GetModels<ChaptersModel>(BySort, x => x.TbId == tbId))
            {
                list.Add(chapter);
            }
            return list;
        }

        /// <summary>
        /// 包含该页的最内层章节，没有时为null
        /// </summary>
        public ChaptersModel GetChaptersByPageNum(string tbId, int pageNum)
        {
            // A chapter with a null start or end page never matches, because lifted comparisons
            // with null are false. The highest Level among the chapters covering the page wins.
            return this.GetModels<ChaptersModel>(BySort, x => x.TbId == tbId && x.DBStartIndex <= pageNum && pageNum <= x.DBEndIndex)
                .OrderByDescending(x => x.Level).FirstOrDefault();
        }

        /// <summary>
        /// 该Id的章节，没有时为null
        /// </summary>
        public ChaptersModel GetChapterByID(string chapterId)
        {
            return this.GetModels<ChaptersModel>(BySort, x => x.ID == chapterId).FirstOrDefault();
        }

        public string GetKeywords(string chapterId)
        {
            return this.GetValue<string, ChaptersModel>(x => x.Keywords, BySort, x => x.ID == chapterId);
        }

        public int InsertChapterInfo(IEnumerable<ChaptersModel> chapters)
        {
            return chapters == null ? 0 : this.InsertAllData(chapters.ToList());
        }

        /// <summary>
        /// 用新的章节替换教材原有章节
        /// </summary>
        public int SaveChaptersByTbid(string tbId, IEnumerable<ChaptersModel> chapters)
        {
            // Deletes before inserting, so a null or empty list leaves the book with no chapters.
            // The result counts only the inserted rows.
            DeleteChaptersByTbId(tbId);
            return InsertChapterInfo(chapters);
        }

        public int DeleteChaptersByTbId(string tbId)
        {
            return this.Delete<ChaptersModel>(x => x.TbId == tbId);
        }

        public int DelChaptersByTbid(IEnumerable<string> tbIds)
        {
            var set = new HashSet<string>(tbIds ?? Enumerable.Empty<string>());
            // The HashSet drops duplicate ids. A null or empty list returns 0 without calling
            // Delete.
            return set.Count == 0 ? 0 : this.Delete<ChaptersModel>(x => set.Contains(x.TbId));
        }

        /// <summary>The chapters of a book (GetChaptersByTbId) as a plain list.</summary>
        public List<ChaptersModel> GetLstChaptersByTbId(string tbId)
        {
            return GetChaptersByTbId(tbId).ToList();
        }
    }
}
