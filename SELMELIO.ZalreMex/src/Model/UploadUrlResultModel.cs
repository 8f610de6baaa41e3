/*
 * Holds a result code and a URL; the properties carry no JsonProperty attribute, so a serializer
 * matches keys by these exact names.
 */
namespace SELMELIO.ZalreMex.Model
{
    public class UploadUrlResultModel
    {
        private string result;

        public string _APP_RESULT_OPT_CODE
        {
            get { return result; }
            set { result = value; }
        }

        private string resultUrl;

        public string RESULT_URL
        {
            get { return resultUrl; }
            set { resultUrl = value; }
        }
    }
}
