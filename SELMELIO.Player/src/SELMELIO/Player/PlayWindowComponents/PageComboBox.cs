using System;
using System.Linq;
using System.Windows.Controls;

namespace SELMELIO.Player.PlayWindowComponents
{
    /// <summary>
    /// 页码选择: the page list of a document window; choosing a page raises SelectionChangedEvent
    /// with its 1-based number.
    /// </summary>
    public class PageComboBox : ComboBox
    {
        private bool mSupress;

        public Action<int> SelectionChangedEvent { get; set; }

        /// <summary>The document the pages belong to.</summary>
        public string Source { get; private set; }

        public PageComboBox()
        {
            SelectionChanged += (s, e) =>
            {
                if (!mSupress && SelectedItem is int)
                {
                    SelectionChangedEvent?.Invoke((int)SelectedItem);
                }
            };
        }

        /// <summary>
        /// Starts the list of a document; its pages come with SetPageCount.
        /// </summary>
        public void SetPageItems(string source)
        {
            Source = source;
        }

        public void SetPageCount(int pageCount)
        {
            mSupress = true;
            ItemsSource = Enumerable.Range(1, Math.Max(pageCount, 0)).ToList();
            mSupress = false;
        }

        /// <summary>
        /// Shows a page as the current one without raising SelectionChangedEvent.
        /// </summary>
        public void SetCurPage(string page)
        {
            int pageNumber;
            if (int.TryParse(page, out pageNumber))
            {
                mSupress = true;
                SelectedItem = pageNumber;
                mSupress = false;
            }
        }
    }
}
