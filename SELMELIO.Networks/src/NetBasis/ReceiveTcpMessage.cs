/*
 * Received message that adds an Answer string to the inherited user id and name.
 */
namespace selmelio.NetBasis
{
    public class ReceiveTcpMessage : ReceiveMessageBase
    {
        private string answer;

        public string Answer
        {
            get { return answer; }
            set { answer = value; }
        }

        public ReceiveTcpMessage()
        {

        }
    }
}
