using System.Configuration;

namespace Rostrum.Util
{
    /// <summary>
    /// The client's web APIs, against the server that the WebServerUrl setting names.
    /// </summary>
    public class HttpEngine
    {
        public static FileTransferApi.FileTransferApi fileTransferApi = new FileTransferApi.FileTransferApi(ConfigurationManager.AppSettings["WebServerUrl"]);
    }
}
