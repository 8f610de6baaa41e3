using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// 激活用书 (tbuser/authedList.json, textbook/list.json): the books whose chapters the pickers
    /// offer.
    /// </summary>
    public class ActivedBooksResponse
    {
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code { get; set; }

        [JsonProperty("list")]
        public List<ActivedBook> BookList { get; set; } = new List<ActivedBook>();
    }
}
