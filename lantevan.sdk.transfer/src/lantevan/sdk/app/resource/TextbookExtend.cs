using SELMELIO.Models;

namespace lantevan.sdk.app.resource
{
    /// <summary>
    /// A book of my textbooks as the app is given it.
    /// </summary>
    public class TextbookExtend
    {
        public string TextbookId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The book's folder.
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// Download progress in percent.
        /// </summary>
        public int Progress { get; set; }

        public bool IsFinished { get; set; }

        /// <summary>
        /// The licence's expiry; "1101000" marks a book that is not activated.
        /// </summary>
        public string ExpireDate { get; set; }

        public static explicit operator TextbookExtend(TransferTextbookModel textbook)
        {
            return new TextbookExtend
            {
                TextbookId = textbook.TextBookId,
                Name = textbook.Name,
                LocalPath = textbook.LocalPath,
                Progress = textbook.TransProgress,
                IsFinished = textbook.IsTextbookFinished(),
                ExpireDate = textbook.ExpireDate
            };
        }
    }
}
