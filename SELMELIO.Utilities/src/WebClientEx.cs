using System;
using System.Net;

namespace SELMELIO.Utilities
{
    /// <summary>A WebClient whose requests time out (Timeout, default 30 s) and keep their cookies.</summary>
    public class WebClientEx : WebClient
    {
        private readonly CookieContainer mCookies = new CookieContainer();

        public int Timeout { get; set; } = 30000;

        /// <summary>Downloads to a file; false (and no file) when the download fails.</summary>
        public bool DownloadFileEx(string address, string fileName)
        {
            try
            {
                DownloadFile(address, fileName);
                return true;
            }
            catch (Exception)
            {
                try
                {
                    if (System.IO.File.Exists(fileName))
                    {
                        System.IO.File.Delete(fileName);
                    }
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>Streams a download into a part file; the file appears only once it is whole.</summary>
        public void DownloadBigFile(string address, string fileName)
        {
            var folder = System.IO.Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }
            var part = fileName + ".part";
            DownloadFile(address, part);
            if (System.IO.File.Exists(fileName))
            {
                System.IO.File.Delete(fileName);
            }
            System.IO.File.Move(part, fileName);
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            request.Timeout = Timeout;
            if (request is HttpWebRequest http)
            {
                http.CookieContainer = mCookies;
                http.ReadWriteTimeout = Timeout;
            }
            return request;
        }
    }
}
