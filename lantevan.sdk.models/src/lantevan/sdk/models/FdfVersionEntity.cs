/*
 * Holds a flag and a per-page list of FdfVersion entries. Each entry pairs a page number with a
 * modification time, kept as an unparsed string, and a flag for a local change.
 */
using System.Collections.Generic;

namespace lantevan.sdk.models
{
    public class FdfVersionEntity
    {
        private bool _isProcessOriFdf;

        public bool IsProcessOriFdf
        {
            get { return _isProcessOriFdf; }
            set { _isProcessOriFdf = value; }
        }

        /// <summary>
        /// Null until assigned, and nothing here enforces an entry order or unique page numbers.
        /// </summary>
        private List<FdfVersion> _textbookpagefdfversion;

        public List<FdfVersion> TextbookPageFdfVersion
        {
            get { return _textbookpagefdfversion; }
            set { _textbookpagefdfversion = value; }
        }
    }
    public class FdfVersion
    {
        private int _pagenum;

        public int PageNum
        {
            get { return _pagenum; }
            set { _pagenum = value; }
        }

        private string _modifytime;

        public string ModifyTime
        {
            get { return _modifytime; }
            set { _modifytime = value; }
        }

        private bool _islocalchanged;

        public bool IsLocalChanged
        {
            get { return _islocalchanged; }
            set { _islocalchanged = value; }
        }
    }
}
