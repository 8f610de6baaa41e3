/*
 * Event payload carrying the turn direction as one flag, settable after construction.
 */
using System;

namespace lantevan.sdk.reader.View
{
    public class TurnImageEventArgs : EventArgs
    {
        public bool TurnLeft { get; set; }
        public TurnImageEventArgs(bool turnleft)
        {
            TurnLeft = turnleft;
        }
    }
}
