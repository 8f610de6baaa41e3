// Stand-in for uPLibrary M2Mqtt (uPLibrary.Networking.M2Mqtt.Messages), which no package registry serves
// for .NET Framework: the quality-of-service level the callers name.
namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public abstract class MqttMsgBase
    {
        /// <summary>
        /// QoS 0: sent once, not acknowledged.
        /// </summary>
        public const byte QOS_LEVEL_AT_MOST_ONCE = 0x00;
    }
}
