namespace lantevan.sdk.books.Model
{
    /// <summary>
    /// A request for the download link of a licensed file (POST {BookApiUrl}file/link).
    /// </summary>
    public class ImageRequestModel
    {
        public const string Url = "file/link";

        public string productOid { get; set; }

        public string oid { get; set; }
    }
}
