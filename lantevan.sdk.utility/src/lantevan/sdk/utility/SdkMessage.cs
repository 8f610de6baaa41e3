using System.Collections.Generic;
using lantevan.sdk.models;

namespace lantevan.sdk.utility
{
    /// <summary>
    /// A message between the SDK's windows and its host: a command with its arguments, or an
    /// event (error, warning, state change) with its data as JSON.
    /// </summary>
    public class SdkMessage
    {
        public SdkCommand Command { get; set; }

        public object[] Args { get; set; }

        public List<dynamic> Parameters { get; set; }

        public AccessTokenModel AccToken { get; set; }

        public SdkMessageType Type { get; set; }

        public SdkEvents EventType { get; set; }

        public string UserData { get; set; }
    }
}
