namespace lantevan.sdk.books.Model
{
    /// <summary>
    /// 图书详情: a book's description as the book API or the book's files give it.
    /// </summary>
    public class BookDetailDtpModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The cover: its address in a reply, the local file once read.
        /// </summary>
        public string Cover { get; set; }

        /// <summary>
        /// The book's scene icon classes, space-separated.
        /// </summary>
        public string UseceneiconclassDescription { get; set; }
    }
}
