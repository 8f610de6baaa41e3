/*
 * Loads a JSON array of tool entries from a UTF-8 file and maps each entry's thumbnail and file
 * path through GetResUrl with the local device flag. It then exposes the entries a page at a time
 * for a dialog. EmbedResList holds every loaded entry, while ShowEmbedResList holds only the
 * current page and is refilled whenever CurrentPage changes. Searching recounts pages from the
 * keyword matches and jumps back to page 1, and previewing opens an entry's file in a math browser
 * window.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Newtonsoft.Json;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using lantevan.sdk.models;
using SELMELIO.SelvaRa.Common;
using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.ViewModel
{
    public class ExperimentDialogViewModel : NotificationObject
    {
        private int _pageCount = 1;
        private int _currentPage = 0;
        public MathToolModel Selected { get; set; }
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value;
                RaisePropertyChanged(() => PageCount);
            }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Assigning the value already held does nothing, so no reload happens; callers
                // that must force a refresh reset the backing field first.
                if (value == _currentPage)
                {
                    return;
                }
                _currentPage = value;
                RaisePropertyChanged(() => CurrentPage);
                SetPageData();
            }
        }

        private string _keyword = string.Empty;

        public string Keyword
        {
            get { return _keyword; }
            set
            {
                // Setting the keyword alone does not filter; the shown list changes only when
                // SearchKeywordCommand runs DoSearched.
                _keyword = value;
                RaisePropertyChanged(() => Keyword);
            }
        }

        public ObservableCollection<MathToolModel> EmbedResList { get; set; }
        public ObservableCollection<MathToolModel> ShowEmbedResList { get; set; }
        public int PageSize { get; set; }

        public ExperimentDialogViewModel()
        {
            EmbedResList = new ObservableCollection<MathToolModel>();
            ShowEmbedResList = new ObservableCollection<MathToolModel>();
            PreviewResItemCommand = new DelegateCommand<MathToolModel>(DoPreviewed);
            SearchKeywordCommand = new DelegateCommand(DoSearched);
            PageSize = 12;
        }

        private void DoSearched()
        {
            // The page count rounds up: 25 matches with a page size of 12 gives 25/12 ≈ 2.08, so 3
            // pages, and no matches gives 0 pages.
            PageCount = (int)Math.Ceiling(Paged(_keyword).Count() * 1.0 / PageSize);
            // Clearing the backing field makes the next assignment differ from it, so SetPageData
            // runs even when page 1 was already shown.
            _currentPage = 0;
            CurrentPage = 1;
        }

        private void SetPageData()
        {
            // Pages are 1-based: page 3 with size 12 skips 24 entries and takes what remains, at
            // most 12.
            IEnumerable<MathToolModel> data = Paged(_keyword).Skip((_currentPage - 1) * PageSize).Take(PageSize);
            ShowEmbedResList.Clear();
            ShowEmbedResList.AddRange(data);

        }

        public static void DoPreviewed(MathToolModel obj)
        {
            if (obj == null)
            {
                return;
            }
            BaseBookReader.Instance.mBookResHelper.OpenH5Resource(obj.FilePath, obj.Id, lantevan.sdk.utility.View.WindowObjectType.BrowserMath);
        }

        public ExperimentDialogViewModel(string fileName)
            : this()
        {
            // The parameterless constructor has already run through this(), so PageSize is 12
            // before the page count below is computed.
            IList<MathToolModel> result = JsonConvert.DeserializeObject<IList<MathToolModel>>(File.ReadAllText(fileName, Encoding.UTF8));
            result = result.Select(item =>
            {
                item.ThumbUrl = SELMELIO.SelvaRa.Common.TransFileCommonHelper.GetResUrl(SELMELIO.Models.DeviceFlags.Local, item.ThumbUrl);
                item.FilePath = SELMELIO.SelvaRa.Common.TransFileCommonHelper.GetResUrl(SELMELIO.Models.DeviceFlags.Local, item.FilePath);
                return item;
            }).ToList();
            EmbedResList.AddRange(result);
            PageCount = (int)Math.Ceiling(EmbedResList.Count * 1.0 / PageSize);
            // Because _currentPage starts at 0, this assignment always passes the equality check
            // and loads the first page.
            CurrentPage = 1;
        }

        public ICommand PreviewResItemCommand { get; set; }
        public ICommand SearchKeywordCommand { get; set; }

        private IEnumerable<MathToolModel> Paged(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return EmbedResList;
            }
            // Matching works both ways: the keyword "angle" matches the title "angle ruler", and
            // the keyword "angle ruler tool" matches the title "angle ruler".
            return EmbedResList.Where(p => p.Title.Contains(key) || key.Contains(p.Title));
        }
    }
}
