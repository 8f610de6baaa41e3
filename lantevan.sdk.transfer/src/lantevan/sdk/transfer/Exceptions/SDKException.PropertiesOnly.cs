using System;

namespace lantevan.sdk.transfer.Exceptions
{
    /// <summary>
    /// SDK异常类
    /// </summary>
    public class SDKException : Exception
    {
        /// <summary>
        /// 课本Id
        /// </summary>
        public string TextBookId { get; private set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        public new string Message { get; private set; }

        /// <summary>
        /// 异常码
        /// </summary>
        public SDKErrorNoEnum ErrorCode { get; private set; }
    }
}
