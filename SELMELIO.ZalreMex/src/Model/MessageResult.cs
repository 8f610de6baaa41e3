/*
 * Groups a MessageModel list with State and Errmsg strings; nothing here checks or fills them.
 */
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Model
{
    public class MessageResult
    {
        public List<MessageModel> Result { get; set; }

        public string State { get; set; }

        public string Errmsg { get; set; }
    }
}
