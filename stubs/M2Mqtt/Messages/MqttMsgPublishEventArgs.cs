// Stand-in for uPLibrary M2Mqtt (uPLibrary.Networking.M2Mqtt.Messages), which no package registry serves
// for .NET Framework: a message that arrived on a subscribed topic.
using System;

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public class MqttMsgPublishEventArgs : EventArgs
    {
        public MqttMsgPublishEventArgs(byte[] message)
        {
            Message = message;
        }

        /// <summary>
        /// The message's payload.
        /// </summary>
        public byte[] Message { get; }
    }
}
