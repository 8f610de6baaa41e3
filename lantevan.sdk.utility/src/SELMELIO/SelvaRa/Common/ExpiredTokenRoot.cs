/*
 * Holds a token error reply as a status code and a message, plus public static code strings to
 * compare a reply's status code against; each property only stores and returns its backing field,
 * with no check or conversion.
 */
namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// 
    /// <!--  {
    ///	         "statusCode":"ERR-INVALID-TOKEN",
    ///	         "msg":"Invalid token"
    ///	      }    --> 
    /// 
    /// </summary>
    public class ExpiredTokenRoot
    {
        private string _statusCode;
        private string _msg;

        /// <summary>
        /// ERR-INVALID-TOKEN
        /// </summary>
        public static string ExpiredTokenCode              = "ERR-INVALID-TOKEN";
        /// <summary>
        /// ERR-INVALID-TOKEN
        /// </summary>
        public static string InvalidTokenCode              = "ERR-INVALID-TOKEN";
        /// <summary>
        /// ERR-14
        /// </summary>
        public static string InvalidOS                     = "ERR-14";
        /// <summary>
        /// The lowercase name matches the statusCode key of the JSON body shown in the class
        /// summary; it stays null until set.
        /// </summary>
        public string statusCode
        {
            get { return _statusCode; }
            set { _statusCode = value; }
        }
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }
}
