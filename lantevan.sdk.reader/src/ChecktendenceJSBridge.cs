/*
 * Declares a bridge class with an empty constructor whose only state is a private timestamp field
 * that starts at DateTime.MinValue.
 */
using Newtonsoft.Json.Linq;
using System;

namespace lantevan.sdk.reader
{
    public class ChecktendenceJSBridge
    {
        public ChecktendenceJSBridge()
        {
        }

#pragma warning disable 1701,1591
        /// <summary>
        ///  右键菜单的显示时间为依赖，执行命令时，应该以左键菜单显示时间为依赖
        /// </summary>
        DateTime lastExecCommand = DateTime.MinValue;
#pragma warning restore 1701,1591
        
    }
}
