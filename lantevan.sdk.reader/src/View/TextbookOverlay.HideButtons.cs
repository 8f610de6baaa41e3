using System.Windows;

namespace lantevan.sdk.reader.View
{
    public partial class TextbookOverlay
    {
        /// <summary>
        /// Hides the overlay's own operation buttons (paging and feedback), for a host that pages
        /// through its own toolbar (the courseware module's textbook preview).
        /// </summary>
        public void HideOperationBtn()
        {
            SetPageButtonVisible(false);
            btnFeedback.Visibility = Visibility.Collapsed;
        }
    }
}
