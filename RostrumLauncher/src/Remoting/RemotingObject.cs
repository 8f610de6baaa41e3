using System;

namespace RostrumLauncher.Remoting
{
    /// <summary>
    /// 进程间通讯对象：其他进程经 IPC 调用 SendMessage，启动程序由 serviceEvent 收到消息
    /// </summary>
    public class RemotingObject : MarshalByRefObject
    {
        public delegate void ServiceDelegate(string msg);

        public event ServiceDelegate serviceEvent;

        public void SendMessage(string msg)
        {
            serviceEvent?.Invoke(msg);
        }

        /// <summary>
        /// 启动程序运行期间对象一直有效
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
