/*
 * Models a server time reply in two levels: ServerTimeResponse carries an integer result code and
 * a nested ServerTimeResponseData, which gives the time both as a long timestamp and as a string.
 */
namespace SELMELIO.SelvaRa.Common
{
    public class ServerTimeResponse
    {
        private int _appResultOptCode;
        private ServerTimeResponseData _data;

        public int _APP_RESULT_OPT_CODE
        {
            get { return _appResultOptCode; }
            set { _appResultOptCode = value; }
        }
        /// <summary>
        /// Null until assigned, so callers must check it before reading timeStamp or timeString.
        /// </summary>
        public ServerTimeResponseData data
        {
            get { return _data; }
            set { _data = value; }
        }
    }

    public class ServerTimeResponseData
    {
        private long _timeStamp;
        private string _timeString;

        public long timeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }
        public string timeString
        {
            get { return _timeString; }
            set { _timeString = value; }
        }
    }
}
