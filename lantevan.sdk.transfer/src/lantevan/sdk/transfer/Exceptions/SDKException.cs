using lantevan.sdk.transfer.Utility;

namespace lantevan.sdk.transfer.Exceptions
{
    public class SDKException : System.Exception
    {
        public string TextBookId { get; private set; }
        public string Message { get; private set; }
        public SDKErrorNoEnum ErrorCode { get; private set; }

        public SDKException(SDKErrorNoEnum error, string id, params string[] param)
            : base(BuildMessage(id, param))
        {
            TextBookId = id;
            Message = base.Message;
            ErrorCode = error;
        }

        /// <summary>
        /// Uses the language current at construction. Formatting runs only when values are given;
        /// a placeholder index beyond their count throws FormatException.
        /// </summary>
        private static string BuildMessage(string id, string[] param)
        {
            string text = TranslateUtility.I.GetText(id);
            return ((param != null) && param.Length > 0) ? string.Format(text, param) : text;
        }
    }
}
