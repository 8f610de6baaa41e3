/*
 * Holds the sender's user id and name shared by received messages; the protected constructor means
 * only derived classes create instances.
 */
using System;

namespace selmelio.NetBasis
{
    public abstract class ReceiveMessageBase
    {
        private string userId;
        private string userName;

        public String UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public String UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        protected ReceiveMessageBase()
        {
        }
    }
}
