/*
 * Turns the chapter tuples returned by TextbookViewModel.GetChapterInfo into ChapterInfoModel
 * objects for the page or pages the shared BaseBookReader instance is showing. Both overloads
 * first require that instance to exist and have a document open, and each call builds its own
 * TextbookViewModel.
 */
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using lantevan.sdk.reader.View.Textbook;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.Helpers
{
    class ChapterInfoHelpers
    {
        /// <summary>
        /// Returns zero, one or two chapters. It adds the current page's chapter when the page
        /// number is above zero. In double-sheet layout it also adds the right-hand page's chapter,
        /// unless that ChapterID is already listed. For example, pages 12 and 13 in one chapter
        /// give a single entry.
        /// </summary>
        internal static List<ChapterInfoModel> GetChapterInfo(string textbookId)
        {
            List<ChapterInfoModel> owList = new List<ChapterInfoModel>();
            // With no reader or no open document, the caller gets an empty list, not null.
            if (BaseBookReader.Instance == null || !BaseBookReader.Instance.IsDocOpened)
            {
                return owList;
            }
            var name = TextBookInfoDataHelper.Instance.GetTextBookName(textbookId);
            TextbookViewModel textbookViewModel = new TextbookViewModel();
            var pageNum = BaseBookReader.Instance.TextbookHelper.GetCurPageNum();
            if (pageNum > 0)
            {
                var tupleInfo = textbookViewModel.GetChapterInfo(textbookId, pageNum);
                if (tupleInfo != null)
                {
                    owList.Add(new ChapterInfoModel() { ChapterID = tupleInfo.Item1, ChapterName = tupleInfo.Item2 });
                }
                
            }

            if (BaseBookReader.Instance.IsDoubleSheet())
            {
                var doublePageNum = BaseBookReader.Instance.TextbookHelper.GetDoubleRightPageNum();
                var tupleInfo = textbookViewModel.GetChapterInfo(textbookId, doublePageNum);
                if (tupleInfo != null && owList.All(a => a.ChapterID != tupleInfo.Item1))
                {
                    owList.Add(new ChapterInfoModel() { ChapterID = tupleInfo.Item1, ChapterName = tupleInfo.Item2 });
                }
            }
            return owList;
        }
        /// <summary>
        /// Looks up the chapter of one given page. Null means there is no reader, no open document,
        /// or no chapter for that page.
        /// </summary>
        internal static ChapterInfoModel GetChapterInfo(string textbookId, int pageNum)
        {
            if (BaseBookReader.Instance == null || !BaseBookReader.Instance.IsDocOpened)
            {
                return null;
            }
            TextbookViewModel textbookViewModel = new TextbookViewModel();
            var tupleInfo = textbookViewModel.GetChapterInfo(textbookId, pageNum);
            if (tupleInfo != null)
            {
                return new ChapterInfoModel() { ChapterID = tupleInfo.Item1, ChapterName = tupleInfo.Item2 };
            }
            return null;
        }
    }
}
