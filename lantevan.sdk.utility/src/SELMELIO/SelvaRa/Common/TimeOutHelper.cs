using System;
using System.Threading;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Runs the added handlers once, the given number of seconds after StartEvent.
    /// </summary>
    public class TimeOutHelper
    {
        private readonly int mSeconds;
        private Action mHandlers;
        private Timer mTimer;

        public TimeOutHelper(int seconds)
        {
            mSeconds = seconds;
        }

        public void AddHandler(Action handler)
        {
            mHandlers += handler;
        }

        public void StartEvent()
        {
            mTimer = new Timer(_ =>
            {
                mTimer.Dispose();
                mHandlers?.Invoke();
            }, null, mSeconds * 1000, Timeout.Infinite);
        }
    }
}
