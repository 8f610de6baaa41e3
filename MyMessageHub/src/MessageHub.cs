using System.Collections.Generic;

namespace MyMessageHub
{
    public class MessageHub
    {
        /// <summary>
        /// One static pool shared by the whole process. Tag keys are case-sensitive, and a null tag
        /// throws ArgumentNullException.
        /// </summary>
        private static Dictionary<string,List<Operation>> MessagePool = new Dictionary<string, List<Operation>>();
        /// <summary>
        /// 注册消息
        /// </summary>
        /// <param name="tag">消息类型名称</param>
        /// <param name="dele">消息响应函数</param>
        public static void Register(string tag, Operation dele)
        {
            lock (MessagePool)
            { 
            if (MessagePool.ContainsKey(tag))
            {
                    foreach (var arr in MessagePool[tag])
                    {
                        // Delegate == compares target and method, so the same instance method on
                        // the same object is added only once.
                        if (arr == dele)
                            return;
                    }
                MessagePool[tag].Add(dele);
            }
            else
                MessagePool[tag] = new List<Operation>(){dele};
            }
        }
        /// <summary>
        /// 注销消息
        /// </summary>
        /// <param name="tag">消息类型名称</param>
        /// <param name="dele">消息响应函数，若为null则清除该消消息类型名称下所有的响应函数，若由响应函数则清除这个响应函数</param>
        public static void UnRegister(string tag, Operation dele = null)
        {
            lock (MessagePool)
            {
            if (MessagePool.ContainsKey(tag))
            {
                // A null handler removes the whole tag, not just one entry.
                if(dele!=null)
                    MessagePool[tag].Remove(dele);
                else
                    MessagePool.Remove(tag);
            }
            }
        }
        /// <summary>
        /// 触发消息
        /// </summary>
        /// <param name="tag">消息类型名称</param>
        /// <param name="args">参数</param>
        public static void Execute(string tag, params object[] args)
        {
            lock (MessagePool)
            {
                if (MessagePool.ContainsKey(tag) && MessagePool[tag] != null)
                {
                    // The lock stays held while handlers run. A handler that registers or
                    // unregisters this tag affects later calls, not the current dispatch.
                    foreach (Operation listener in MessagePool[tag].ToArray())
                    {
                        if (listener == null)
                            continue;
                        // The bool each handler returns is discarded.
                        listener(args);
                    }
                }
            }
        }
    }

    public delegate bool Operation(params object[] args);
}
