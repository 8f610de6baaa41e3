/*
 * Holds one text-search hit for display as a list row: the matched text, a numeric page index, a
 * page label string and the FindResult it came from. Each setter stores the new value and then
 * calls OnPropertyChanged for that property. The setters do not compare old and new values, so
 * assigning an unchanged value still raises a notice.
 */
using IxlaNia;
using SELMELIO.Models;

namespace lantevan.sdk.reader.ViewModel
{
    public class PDFTextSearchResult : BaseModel
    {
        private string mText;
        public string Text
        {
            get { return mText; }
            set 
            {
                this.mText = value;
                this.OnPropertyChanged(() => this.Text);

            }
        }

        /// <summary>
        /// TextPageIndex is the key that TextSearchViewModel uses for its position sort.
        /// </summary>
        private int mTextPageIndex;
        public int TextPageIndex
        {
            get { return mTextPageIndex; }
            set
            {
                this.mTextPageIndex = value;
                this.OnPropertyChanged(() => this.TextPageIndex);
            }
        }

        private string mTextPage;
        public string TextPage
        {
            get { return mTextPage; }
            set
            {
                this.mTextPage = value;
                this.OnPropertyChanged(() => this.TextPage);
            }
        }

        /// <summary>
        /// Nothing in this class reads SearchResult; it is only stored and raises change notices.
        /// </summary>
        private FindResult mSearchResult;
        public FindResult SearchResult
        {
            get { return mSearchResult; }
            set
            {
                this.mSearchResult = value;
                this.OnPropertyChanged(() => this.SearchResult);
            }
        }
    }
}
