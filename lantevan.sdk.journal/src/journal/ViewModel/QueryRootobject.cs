/*
 * Shapes a query response for Newtonsoft.Json to fill: QueryRootobject carries the error number,
 * message and a QueryData payload, which holds the totals, page position and a list of BooksList
 * entries.
 */
using Newtonsoft.Json;
using lantevan.sdk.models;

namespace lantevan.sdk.journal.ViewModel
{
    public class QueryRootobject
    {
        [JsonProperty("errno")]
        public string ErrorNo { get; set; }
        [JsonProperty("data")]
        public QueryData Data { get; set; }

        [JsonProperty("errmsg")]
        public string ErrorMsg { get; set; }
    }
    public class QueryData
    {
        /// <summary>
        /// Counts arrive as strings, as do errno and page numbers, so callers must parse them
        /// before doing arithmetic.
        /// </summary>
        [JsonProperty("total")]
        public string Total { get; set; }

        [JsonProperty("page")]
        public QureyPage Page { get; set; }

        [JsonProperty("list")]
        public BooksList[] BookList { get; set; }

    }

    public class QureyPage
    {
        [JsonProperty("total")]
        public string Total { get; set; }

        [JsonProperty("current")]
        public string Current { get; set; }
    }

    public class BooksList
    {
        /// <summary>
        /// Maps the snake_case key cover_img_url onto CoverImgUrl.
        /// </summary>
        [JsonProperty("cover_img_url")]
        public string CoverImgUrl { get; set; }

        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("detail")]
        public BookDetail Detail { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
 

    }

}
