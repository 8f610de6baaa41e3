/*
 * Backs a dialog for choosing a span of textbook pages and sending them to a browser page.
 * InitData must run first: it builds one page model per page number from the chapter list and sets
 * the initial page and span from the selected chapter. Paging, zoom and insert run through the
 * bound commands. DoInsert serializes the chosen pages, runs a script in the owning browser
 * window, logs an analytics event and sets DialogResult true; Close sets it false.
 */
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.Models;
using lantevan.Brivenex.Windows;
using lantevan.sdk.reader.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using static SELMELIO.DataAnalytics.Bootstrap.TrackerUtils;

namespace lantevan.Brivenex.ViewModels
{
    public class InsertTextbookViewModel : NotificationObject
    {
        public InsertTextbookViewModel(Window win)
        {
            ScaleImgCommand = new DelegateCommand<string>(DoScaled);
            TurnPageCommand = new DelegateCommand<string>(DoTurnedPage);
            InserPagesCommand = new DelegateCommand(DoInsert);
            CloseCommand = new DelegateCommand(() =>
            {
                DialogResult = false;
            });

            mWin = win;
        }

        #region Property
        /// <summary>
        /// Class path used as the FromPos prefix in the analytics event sent by DoInsert.
        /// </summary>
        private static readonly string mClassPath = GetClassOrMethodFullPath("lantevan", "Brivenex", "ViewModels", "InsertTextbookViewModel");

        private Window mWin;

        private double _currentImgScale = 1.0;
        public double CurrentImgScale
        {
            get { return this._currentImgScale; }
            set
            {
                if (value == _currentImgScale)
                    return;

                this._currentImgScale = value;
                RaisePropertyChanged(() => CurrentImgScale);
            }
        }
        public double ImgMaxScale { get; set; } = 3.0;

        public string BookId { get; set; } = string.Empty;

        public double ImgMinScale { get; set; } = 0.1;

        public List<TextbookPageModel> TextbookPagesModel { get; set; } = new List<TextbookPageModel>();

        public double ScaleFactor { get; set; } = 0.01;

        public TextbookChapterViewModel TextBookVm { get; internal set; }

        private TextbookPageModel _currentPage;

        public string ChapterId { get; set; } = string.Empty;

        /// <summary>
        /// Setting a different page resets the zoom to 1.0 through DoScaled("1"); setting the same
        /// page does nothing.
        /// </summary>
        public TextbookPageModel CurrentPage
        {
            get { return this._currentPage; }
            set
            {
                if (value == this._currentPage)
                    return;

                this._currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
                DoScaled("1");
            }
        }

        public TextbookPageModel InsertFirstPage { get; set; }

        public TextbookPageModel InsertLastPage { get; set; }

        public ICommand ScaleImgCommand { get; set; }

        private bool? _dialogResult = null;
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                this._dialogResult = value;
                RaisePropertyChanged(() => DialogResult);
            }
        }

        public ICommand TurnPageCommand { get; set; }

        public ICommand InserPagesCommand { get; set; }

        public ICommand CloseCommand { get; set; }

        #endregion Property

        private void DoInsert()
        {
            // Both ends of the span are needed; without either, nothing is sent and the dialog
            // stays open.
            if (InsertFirstPage == null || InsertLastPage == null)
                return;

            // The span may be chosen in either direction: first 10 and last 7 give min 7, max 10
            // and isUpward false, so the list is reversed to pages 10, 9, 8, 7.
            int minNumber = Math.Min(InsertFirstPage.Page, InsertLastPage.Page);
            int maxNumber = Math.Max(InsertFirstPage.Page, InsertLastPage.Page);
            var isUpward = InsertLastPage.Page >= InsertFirstPage.Page;
            var listTextbookPage = TextbookPagesModel.Where(p => p.Page >= minNumber && p.Page <= maxNumber).ToList();
            if (!isUpward)
                listTextbookPage.Reverse();

            var param = JsonConvert.SerializeObject(new BookPagesPair<string, List<TextbookPageModel>>(BookId, listTextbookPage));
            // The JSON is placed inside a single-quoted JavaScript string literal.
            var script = $"insertTextbookCallback('{param}')";

            var courseId = string.Empty;
            // Only these two window types receive the script and supply the course id; with any
            // other owner the script is not run but the event is still logged and the dialog still
            // succeeds.
            if (mWin is CefWindow cefWindow)
            {
                courseId = CefWindow.Instance.CourseId;
                CefWindow.Instance.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
            }
            else if (mWin is CefEditeWindow cefEditeWindow)
            {
                var temp = mWin as CefEditeWindow;
                courseId = temp.CourseId;
                temp.cefBrowser.Browser.GetMainFrame().ExecuteJavaScript(script, null, 0);
            }

            SELMELIO.DataAnalytics.Bootstrap.TrackerManager
                    .Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity
                    {
                        ActionId = "jx400024",
                        FromPos = $"{mClassPath}.DoInsert",
                        Params = $"课件Id:{courseId} 书籍Id:{BookId} 页码:{minNumber}-{maxNumber}"
                    });

            DialogResult = true;
        }

        /// <summary>
        /// Page numbers missing from TextbookPagesModel are ignored, which keeps paging from going
        /// past either end.
        /// </summary>
        public void GotoPageByPageNum(int pageNum)
        {
            var willGotoPage = TextbookPagesModel.FirstOrDefault(p => p.Page == pageNum);
            if (willGotoPage == null)
                return;

            CurrentPage = willGotoPage;
            DoScaled("1");
        }

        /// <summary>
        /// The argument is a signed offset: on page 5, "-1" goes to 4 and "1" to 6. CurrentPage
        /// must already be set, so InitData has to run first.
        /// </summary>
        private void DoTurnedPage(string needTurnedPage)
        {
            var willTurnedPage = CurrentPage.Page + needTurnedPage.ToInt();
            GotoPageByPageNum(willTurnedPage);
        }

        private void DoScaled(string factor)
        {
            var scaleFacotr = Convert.ToDouble(factor);
            // The limit is checked before the step, so the scale can go past ImgMaxScale or
            // ImgMinScale by at most one step.
            if (scaleFacotr > 1 && CurrentImgScale < ImgMaxScale)
            {
                CurrentImgScale += ScaleFactor;
                return;
            }
            if (scaleFacotr < 1 && CurrentImgScale > ImgMinScale)
            {
                CurrentImgScale -= ScaleFactor;
                return;
            }
            if (scaleFacotr == 1)
                CurrentImgScale = 1.0;
        }

        public void InitData()
        {
            if (TextBookVm == null)
                return;

            // Only chapters with indexes below 1000 set the page range. First and Last throw if no
            // chapter qualifies.
            var r12Chapters = TextBookVm.ChapterList.Where(p => p.StartIndex.ToInt() < 1000).ToList();
            var r13Chapters = TextBookVm.ChapterList.Where(p => p.EndIndex.ToInt() < 1000).ToList();
            var firstChapter = r12Chapters.OrderBy(p => p.StartIndex.ToInt()).First();
            var lastChapter = r13Chapters.OrderBy(p => p.EndIndex.ToInt()).Last();

            var min = firstChapter.StartIndex.ToInt();
            var max = lastChapter.EndIndex.ToInt();

            // One model per page from min to max inclusive, for example 1 to 120 gives 120 pages,
            // each with two image URLs.
            TextbookPagesModel = Enumerable.Range(min, max - min + 1).Select(p => new TextbookPageModel
            {
                Page = p,
                HDImgUrl = GetTextbookHDPageImage(this.BookId, p),
                ThumbImgUrl = GetTextbookThumbPageImage(this.BookId, p),
            }).ToList();

            var chapter = TextBookVm.GetChapterById(BookId, ChapterId);
            var startChapterIndex = chapter?.StartIndex.ToInt();
            var endChapterIndex = chapter?.EndIndex.ToInt();
            // With no matching chapter, the first page becomes the current page and the start of
            // the span. A chapter start outside the built range leaves both null.
            InsertFirstPage = CurrentPage = !startChapterIndex.HasValue ? TextbookPagesModel.FirstOrDefault() : TextbookPagesModel.FirstOrDefault(p => p.Page == startChapterIndex.Value);
            // With no chapter end, the span shrinks to the single first page.
            InsertLastPage = !endChapterIndex.HasValue ? InsertFirstPage : TextbookPagesModel.FirstOrDefault(p => p.Page == endChapterIndex.Value);
        }

        private static string GetTextbookHDPageImage(string bookid, int page) => GetTextbookPageImage(bookid, page, "13");

        private static string GetTextbookThumbPageImage(string bookid, int page) => GetTextbookPageImage(bookid, page, "12");

        /// <summary>
        /// The URL is built from a shared-resource base, the size segment, the book id and the page
        /// number, then forced to https.
        /// </summary>
        private static string GetTextbookPageImage(string bookid, int page, string hd) => new Uri(TransFileCommonHelper.GetResUrl(DeviceFlags.HttpRes, $"{ExplorerHelper.PubCloudDir}/{hd}/{bookid}/{page:2000}.JPG")).ToCleanUrl().Replace("http://", "https://");
    }
}
