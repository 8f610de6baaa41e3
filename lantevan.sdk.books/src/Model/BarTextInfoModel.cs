using lantevan.sdk.books.Common;

namespace lantevan.sdk.books.Model
{
    public class BarTextInfoModel
    {
        /// <summary>
        /// The server of free book pages (appSettings FreeBookUrl).
        /// </summary>
        public static string FREEBOOKURL
        {
            get { return ConfigurationClientParam.FreeBookUrl; }
        }
    }
}
