namespace lantevan.sdk.reader.View.Controls
{
    /// <summary>
    /// The data of a book's toast: the book, the chapter read in it, its download status.
    /// </summary>
    public class UserToastInfo
    {
        public string textbookId { get; set; }

        public string chapterInfo { get; set; }

        public DownloadStatus status { get; set; }
    }
}
