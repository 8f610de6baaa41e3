using Newtonsoft.Json.Linq;

namespace lantevan.sdk.books.Model
{
    /// <summary>
    /// A book API reply: whether it came, its JSON, and the file link it gives.
    /// </summary>
    public class HttpToken
    {
        public bool Result { get; set; }

        public JToken JsonData { get; set; }

        public string FileLink { get; set; }
    }
}
