/*
 * Carries a list of book records, each holding an id, a page number and a time, all as strings. It
 * also carries a client type, each under the JSON key its attribute names.
 */
namespace SELMELIO.Models
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class OperationBookModel
    {
        [JsonProperty("bookid")]
        public string BookId {
            get;
            set;
        }

        [JsonProperty("pageNum")]
        public string PageNum {
            get;
            set;
        }

        [JsonProperty("time")]
        public string Time {
            get;
            set;
        }
    }

    public class OperationBookResultModel
    {
        [JsonProperty("listBookData")]
        public List<OperationBookModel> LstBookData { get; set; }

        [JsonProperty("clientType")]
        public string ClientType { get; set; }
    }
}
