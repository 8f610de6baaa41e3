using Newtonsoft.Json;

namespace lantevan.sdk.journal.ViewModel
{
    /// <summary>
    /// The periodical details of a journal in the server's list.
    /// </summary>
    public class BookDetail
    {
        [JsonProperty("per_year")]
        public string PeriodicalYear { get; set; }

        [JsonProperty("per_month")]
        public string PeriodicalMonth { get; set; }

        [JsonProperty("per_amount")]
        public int PeriodicalAmount { get; set; }

        [JsonProperty("per_pub_date")]
        public string PeriodicalPublicationDate { get; set; }
    }
}
