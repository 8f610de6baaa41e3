/*
 * Outgoing message carrying only the inherited class and session details.
 */
namespace selmelio.NetBasis
{
    public class SendUdpMessage : SendMessageBase
    {
        public SendUdpMessage()
        {

        }
    }
}
