/*
 * Maps one resource record from snake_case JSON keys onto plain properties. Nothing here checks or
 * combines the values, so each property holds exactly what the reply supplied.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model.BRecite
{
    public class BReciteResModel
    {
        private string _fileEcryCode;
        private string _fileName;
        private string _filePath;
        private string _floderId;
        /// <summary>
        /// Stays 0 when resource_type is missing from the JSON, since an int field cannot be null.
        /// </summary>
        private int _resType;

        [JsonProperty("file_ecry_code")]
        public string FileEcryCode
        {
            get { return _fileEcryCode; }
            set { _fileEcryCode = value; }
        }

        [JsonProperty("file_name")]
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        [JsonProperty("file_path")]
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// The key is spelled floder_id and must keep that spelling to match the incoming JSON.
        /// </summary>
        [JsonProperty("floder_id")]
        public string FloderId
        {
            get { return _floderId; }
            set { _floderId = value; }
        }

        [JsonProperty("resource_type")]
        public int ResType
        {
            get { return _resType; }
            set { _resType = value; }
        }
    }
}
