/*
 * Holds the JSON response for a textbook download: Newtonsoft maps each keyed field (textbook,
 * resource list, chapter list, PC file, url, preview, catalog list) onto a typed property for
 * callers to read.
 */
using System.Collections.Generic;
using SELMELIO.Models;
using Newtonsoft.Json;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class TextBookDownloadResult
    {
        [JsonProperty("textbook")]
        public TransferTextbookModel TextbookInfo
        {
            get;
            set;
        }

        [JsonProperty("resList")]
        public List<YResourcesModel> ResourceInfoList
        {
            get;
            set;
        }

        [JsonProperty("chapterList")]
        public List<ChaptersModel> ChapterInfoList
        {
            get;
            set;
        }

        [JsonProperty("filePC")]
        public FilePcModel FilePC
        {
            get;
            set;
        }

        [JsonProperty("url")]
        public string Url
        {
            get;
            set;
        }

        [JsonProperty("preview")]
        public string Preview
        {
            get;
            set;
        }

        [JsonProperty("cataloglist")]
        public List<TextbookCatalogModel> CatalogList { get; set; }  


        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft binds it by its own member name rather than
        /// by a short key like the other properties.
        /// </summary>
        public int _APP_RESULT_OPT_CODE
        {
            get;
            set;
        }
    }
}
