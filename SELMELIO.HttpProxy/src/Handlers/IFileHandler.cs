/*
 * Declares one method for handling a listener request along with its proxy parameters.
 */
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.NetBasisLib.Net;

namespace SELMELIO.HttpProxy.Handlers
{
    /// <summary>
    /// 文件处理接口
    /// </summary>
    interface IFileHandler
    {
        void Handle(HttpListenerContext client, HttpProxyParas requestParas);
    }
}
