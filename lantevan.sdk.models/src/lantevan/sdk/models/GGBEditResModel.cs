/*
 * Holds the result of a GGB edit: an id, the file and thumbnail URLs, an embed flag, and a local
 * path that is kept out of JSON.
 */
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
    public class GGBEditResModel
    {
        private string _ggbId;
        private string _ggbUrl;
        private string _thumbUrl;
        /// <summary>
        /// Starts true, so JSON that omits IsEmbedResource leaves it true rather than false.
        /// </summary>
        private bool _isEmbedResource = true;
        private string _localGGB;

        public string GGBId
        {
            get { return _ggbId; }
            set { _ggbId = value; }
        }

        public string GGBUrl
        {
            get { return _ggbUrl; }
            set { _ggbUrl = value; }
        }

        public string ThumbUrl
        {
            get { return _thumbUrl; }
            set { _thumbUrl = value; }
        }

        public bool IsEmbedResource
        {
            get { return _isEmbedResource; }
            set { _isEmbedResource = value; }
        }

        /// <summary>
        /// Never written to or read from JSON, so it must be set in code after deserialization.
        /// </summary>
        [JsonIgnore]
        public string LocalGGB
        {
            get { return _localGGB; }
            set { _localGGB = value; }
        }
    }
}
