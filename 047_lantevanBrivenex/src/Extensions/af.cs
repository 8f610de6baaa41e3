using Newtonsoft.Json;

namespace lantevan.Brivenex.Extensions
{
    /// <summary>
    /// Two values sent to a page together: the book (a) and its pages (f), as
    /// insertTextbookCallback reads them.
    /// </summary>
    public class af<TA, TF>
    {
        public af(TA a, TF f)
        {
            this.a = a;
            this.f = f;
        }

        [JsonProperty("a")]
        public TA a { get; }

        [JsonProperty("f")]
        public TF f { get; }
    }
}
