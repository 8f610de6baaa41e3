namespace lantevan.sdk.books.Model
{
    /// <summary>
    /// A request for a book's free pages (POST {FreeBookUrl}freemium); the reply's status stays
    /// "processing" until its file is ready.
    /// </summary>
    public class FreemiumModel
    {
        public const string Url = "freemium";

        public string version { get; set; }

        public string productOid { get; set; }

        public string returntype { get; set; }

        public string filter { get; set; }
    }
}
