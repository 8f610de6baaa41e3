/*
 * Newtonsoft.Json shape for an answer file: a version string, an fdf_data flag and a list of
 * per-topic answers, each bound to its JSON key through JsonProperty.
 */
using System.Collections.Generic;
using SELMELIO.Models;
using Newtonsoft.Json;
namespace lantevan.sdk.models
{
    public class AnswerDataJsonModel
    {
        private string _version;
        private bool _fdfData;
        private List<TopicAnswerModel> _data;

        /// <summary>
        /// The property name differs from its key; the attribute string, not TimeVersion, decides
        /// what is read and written.
        /// </summary>
        [JsonProperty("version")]
        public string TimeVersion
        {
            get { return _version; }
            set { _version = value; }
        }

        [JsonProperty("fdf_data")]
        public bool FdfData
        {
            get { return _fdfData; }
            set { _fdfData = value; }
        }

        /// <summary>
        /// Stays null when the JSON has no data key, so check before iterating.
        /// </summary>
        [JsonProperty("data")]
        public List<TopicAnswerModel> LstAnswerData
        {
            get { return _data; }
            set { _data = value; }
        }

    }

}
