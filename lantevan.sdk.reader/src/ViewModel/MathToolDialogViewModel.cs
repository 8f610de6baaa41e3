/*
 * Loads a JSON array of math-tool entries from a UTF-8 file and resolves their thumbnail and file
 * paths against the folder that holds that file. It shows the entries twelve per page, filtered by
 * tool category. ToolTypeList offers five fixed categories, where type 0 means all entries.
 * Choosing a category through SelectedType recounts pages and returns to page 1, and changing
 * CurrentPage refills ShowEmbedResList from the filtered EmbedResList. Previewing opens an entry's
 * file in a math browser window.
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
using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.ViewModel
{
    public class MathToolDialogViewModel : NotificationObject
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
                // Re-assigning the current page is ignored; ChangeToolView resets the backing
                // field so that a new filter still reloads.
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

        public ObservableCollection<MathToolModel> EmbedResList { get; set; }
        public ObservableCollection<MathToolModel> ShowEmbedResList { get; set; }
        public ObservableCollection<MathToolType> ToolTypeList { get; set; }
        public int PageSize { get; set; }

        public MathToolDialogViewModel()
        {
            EmbedResList = new ObservableCollection<MathToolModel>();
            ShowEmbedResList = new ObservableCollection<MathToolModel>();
            ToolTypeList = new ObservableCollection<MathToolType>();
            PreviewResItemCommand = new DelegateCommand<MathToolModel>(DoPreviewed);
            PageSize = 12;
            // Paged treats type 0 as no filter; types 1 to 4 must match MathToolModel.Type
            // exactly.
            ToolTypeList.Add(new MathToolType { Type = 0, Caption = "显示全部" });
            ToolTypeList.Add(new MathToolType { Type = 1, Caption = "数与代数" });
            ToolTypeList.Add(new MathToolType { Type = 2, Caption = "综合与实践" });
            ToolTypeList.Add(new MathToolType { Type = 3, Caption = "图形与几何" });
            ToolTypeList.Add(new MathToolType { Type = 4, Caption = "统计与概率" });
        }
        private MathToolType _selectedType;
        public MathToolType SelectedType
        {
            get { return _selectedType; }
            set
            {
                _selectedType = value;
                RaisePropertyChanged(() => SelectedType);
                // There is no equality check here, so re-selecting the same category still
                // recounts and reloads page 1.
                ChangeToolView();
            }
        }
        private void ChangeToolView()
        {
            // For example, 13 entries of the chosen type give ceiling(13/12) = 2 pages, and the
            // second page holds one entry.
            PageCount = (int)Math.Ceiling(Paged().Count() * 1.0 / PageSize);
            _currentPage = 0;
            CurrentPage = 1;
        }

        private void SetPageData()
        {
            IEnumerable<MathToolModel> data = Paged().Skip((_currentPage - 1) * PageSize).Take(PageSize);
            ShowEmbedResList.Clear();
            ShowEmbedResList.AddRange(data);

        }

        public static void DoPreviewed(MathToolModel obj)
        {
            if (obj == null)
            {
                return;
            }
            // A null entry is ignored; otherwise the entry's file path and Id are passed to
            // OpenH5Resource.
            BaseBookReader.Instance.mBookResHelper.OpenH5Resource(obj.FilePath, obj.Id, lantevan.sdk.utility.View.WindowObjectType.BrowserMath);
        }

        public MathToolDialogViewModel(string fileName)
            : this()
        {
            IList<MathToolModel> result = JsonConvert.DeserializeObject<IList<MathToolModel>>(File.ReadAllText(fileName, Encoding.UTF8));
            string baseFolder = Path.GetDirectoryName(fileName);

            result = result.Select(item =>
            {
                // Slashes are trimmed from both ends so Path.Combine does not treat the stored
                // path as rooted and drop the base folder; "/img/a.png" under folder "tools"
                // becomes "tools\img/a.png". Null paths stay null.
                item.ThumbUrl = item.ThumbUrl == null ? null : Path.Combine(baseFolder,
                    item.ThumbUrl.Trim('/', '\\'));
                item.FilePath = item.FilePath == null ? null : Path.Combine(baseFolder,
                    item.FilePath.Trim('/', '\\'));
                return item;
            }).ToList();
            EmbedResList.AddRange(result);
            // Selecting "show all" here is what loads the first page; a view model built with the
            // parameterless constructor shows nothing until a category is chosen.
            SelectedType = ToolTypeList[0];
        }

        public ICommand PreviewResItemCommand { get; set; }

        private IEnumerable<MathToolModel> Paged()
        {
            // No selection is treated like type 0 and returns every entry.
            if (_selectedType == null || _selectedType.Type == 0)
            {
                return EmbedResList;
            }
            return EmbedResList.Where(p => p.Type == _selectedType.Type);
        }
    }
}
