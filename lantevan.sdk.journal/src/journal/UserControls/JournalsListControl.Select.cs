using System.Collections.Generic;
using System.Windows.Controls;
using lantevan.sdk.journal.ViewModel;
using lantevan.sdk.utility;

namespace lantevan.sdk.journal.UserControls
{
    /// <summary>
    /// The selected journal of the list.
    /// </summary>
    public partial class JournalsListControl
    {
        private JournalCenterModel GetSelectItem()
        {
            return lstbMyTextBooks.SelectedItem as JournalCenterModel;
        }

        /// <summary>
        /// Selects the journal; toasts about it refresh its entry.
        /// </summary>
        private void SetSelectItem(JournalCenterModel journal)
        {
            lstbMyTextBooks.SelectedItem = journal;
            this.TBViewModel.SelectBookInfo = journal;
            currentTextbookId = journal.ID;
        }

        /// <summary>
        /// Selects the journal of a clicked entry; with open, asks the host to open it
        /// (SdkCommand.BookSelected with the journal and true).
        /// </summary>
        private void SetSelectGridItem(Grid grid, bool open)
        {
            var journal = grid.DataContext as JournalCenterModel;
            if (journal == null)
                return;
            this.SetSelectItem(journal);
            if (open)
            {
                SELMELIO.Utilities.MessageBus.Default.Send(new SdkMessage()
                {
                    Command = SdkCommand.BookSelected,
                    Parameters = new List<dynamic>() { journal, true }
                });
            }
        }
    }
}
