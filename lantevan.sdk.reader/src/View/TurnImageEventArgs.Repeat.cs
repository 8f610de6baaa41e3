/*
 * Event data carrying only an image turn's direction, where true means a left turn.
 */
using System;

namespace lantevan.sdk.reader.View
{
    public class TurnImageEventArgs:EventArgs
    {
        public bool TurnLeft { get; set; }

        public TurnImageEventArgs(bool turnleft)
        {
            TurnLeft = turnleft;
        }
    }
}
