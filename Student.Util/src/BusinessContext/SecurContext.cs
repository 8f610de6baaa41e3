using System.Configuration;

namespace Student.BusinessContext
{
    public static class SecurContext
    {
        /// <summary>
        /// The key of the books' encrypted PDF index, handed to the program at run time (appSettings
        /// "PdfKey"); no key is kept in the code.
        /// </summary>
        public static string GetPdfKey()
        {
            return ConfigurationManager.AppSettings["PdfKey"];
        }
    }
}
