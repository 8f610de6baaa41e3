/*
 * Outgoing message that adds question id, type and answer, frame rate and stream address to the
 * shared class and session details.
 */
using SELMELIO.Networks;

namespace selmelio.NetBasis
{
    public class SendTcpMessage : SendMessageBase
    {
        /// <summary>
        /// Separate from the base class's string sessionId; setting one never changes the other.
        /// </summary>
        private uint sessionId;
        private string questionId; 
        private string questionType;
        private string questionAnswer; 
        private int frameRate;
        private string streamUrl;

        /// <summary>
        /// Hides the base string SessionId, so code holding a SendMessageBase reference reads and
        /// writes the string value, not this one.
        /// </summary>
        public uint SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }

        public string QuestionId
        {
            get { return questionId; }
            set { questionId = value; }
        }

        public string QuestionType
        {
            get { return questionType; }
            set { questionType = value; }
        }

        public string QuestionAnswer
        {
            get { return questionAnswer; }
            set { questionAnswer = value; }
        }

        public int FrameRate
        {
            get { return frameRate; }
            set { frameRate = value; }
        }

        public string StreamUrl
        {
            get { return streamUrl; }
            set { streamUrl = value; }
        }

        public SendTcpMessage()
        {

        }
    }
}
