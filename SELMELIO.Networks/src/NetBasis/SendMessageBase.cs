/*
 * Carries the class and session details common to outgoing messages as plain string properties,
 * with no validation or conversion on set.
 */
using SELMELIO.Networks;

namespace selmelio.NetBasis
{
    /// <summary>
    /// The class is not abstract, yet its protected constructor still limits creation to derived
    /// classes such as the TCP and UDP send messages.
    /// </summary>
    public class SendMessageBase
    {
        private string hostAddr ;
        private string multiAddr;
        private string classId;
        private string className;
        private string teacherName;
        private string createTime;
        private string sessionId;

        public string HostAddr
        {
            get { return hostAddr; }
            set { hostAddr = value; }
        }

        public string MultiAddr
        {
            get { return multiAddr; }
            set { multiAddr = value; }
        }

        public string ClassId
        {
            get { return classId; }
            set { classId = value; }
        }

        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }

        public string TeacherName
        {
            get { return teacherName; }
            set { teacherName = value; }
        }

        /// <summary>
        /// Kept as a string; nothing here parses or formats it, so callers choose its text form.
        /// </summary>
        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }

        /// <summary>
        /// SendTcpMessage declares a uint property of the same name, which hides this one for code
        /// typed as that class.
        /// </summary>
        public string SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }

        protected SendMessageBase()
        {
        }
    }
}
