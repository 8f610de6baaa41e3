using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using lantevan.sdk.books.Common;
using lantevan.sdk.books.Model;

namespace lantevan.sdk.books.ViewModel
{
    /// <summary>
    /// Where the book detail comes from: the book API when it is set (BookApiUrl), else the book's
    /// files beside the program.
    /// </summary>
    public partial class BookDetailDtpViewModel
    {
        private static readonly byte[] m_Bytes = ConfigurationClientParam.ContentKey;

        private static readonly byte[] m_Iv = ConfigurationClientParam.ContentIv;

        private bool IsHttp
        {
            get { return !string.IsNullOrEmpty(ConfigurationClientParam.ApiUrl); }
        }

        private string RequestApiVersion
        {
            get { return ConfigurationClientParam.ApiVersion; }
        }

        private string ServiceResourceApiUrl
        {
            get { return ConfigurationClientParam.ServiceResourceApiUrl; }
        }

        /// <summary>
        /// The files this view model added (pictures and picture lists), as (action, path).
        /// </summary>
        public List<KeyValuePair<string, string>> FileModelChanges { get; } = new List<KeyValuePair<string, string>>();

        private void SetFileModelChanges(string action, string path)
        {
            lock (FileModelChanges)
            {
                FileModelChanges.Add(new KeyValuePair<string, string>(action, path));
            }
        }

        private static string Path_Combine(string relativePath)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativePath);
        }

        /// <summary>
        /// The book's description from its encrypted books\big{id}\json\detail\book.json.
        /// </summary>
        private BookDetailDtpModel GetBook(string id)
        {
            return EncryptHelper.LoadContentFromFile(Path_Combine($@"books\big{id}\json\detail\book.json"), m_Bytes, m_Iv)?.ToObject<BookDetailDtpModel>();
        }

        private static bool InternetCheckConnect()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
