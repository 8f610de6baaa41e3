using System.Collections.Generic;
using Newtonsoft.Json;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Model;

namespace lantevan.sdk.reader.Transfer
{
    /// <summary>
    /// The reply of the textbook-transfer endpoints (book info, chapters, resources); success is
    /// code 110.
    /// </summary>
    public class TextBookDownloadResult
    {
        [JsonProperty("textbook")]
        public TransferTextbookModel TextbookInfo { get; set; }

        [JsonProperty("resList")]
        public List<YResourcesModel> ResourceInfoList { get; set; }

        [JsonProperty("chapterList")]
        public List<ChaptersModel> ChapterInfoList { get; set; }

        [JsonProperty("filePC")]
        public FilePcModel FilePC { get; set; }

        [JsonProperty("preview")]
        public string Preview { get; set; }

        public int _APP_RESULT_OPT_CODE { get; set; }
    }
}
