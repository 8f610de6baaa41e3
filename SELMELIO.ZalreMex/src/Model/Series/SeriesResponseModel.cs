/*
 * Reads a reply that holds a list of strings, with errCode deciding success.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Model.Series
{
    public class SeriesResponseModel
    {
        [JsonProperty("errMsg")]
        public string ErrMsg { get; set; }
        [JsonProperty("data")]
        public IList<string> Data { get; set; }
        [JsonProperty("errCode")]
        public int ErrCode { get; set; }

        public bool IsSuccess
        {
            // Only errCode 1 counts as success; a missing errCode deserializes to 0 and reads as
            // failure.
            get { return ErrCode == 1; }
        }
    }
}
