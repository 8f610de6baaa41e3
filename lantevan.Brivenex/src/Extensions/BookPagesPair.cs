using Newtonsoft.Json;

namespace lantevan.Brivenex.Extensions
{
    /// <summary>
    /// Two values sent to a page together: the book (a) and its pages (f), as
    /// insertTextbookCallback reads them.
    /// </summary>
    public class BookPagesPair<TA, TF>
    {
        public BookPagesPair(TA book, TF pages)
        {
            Book = book;
            Pages = pages;
        }

        [JsonProperty("a")]
        public TA Book { get; }

        [JsonProperty("f")]
        public TF Pages { get; }
    }
}
