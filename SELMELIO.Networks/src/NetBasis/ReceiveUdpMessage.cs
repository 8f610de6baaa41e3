/*
 * Received message carrying only the inherited user id and name.
 */
namespace selmelio.NetBasis
{
    public class ReceiveUdpMessage : ReceiveMessageBase
    {
        public ReceiveUdpMessage()
        {

        }
    }
}
