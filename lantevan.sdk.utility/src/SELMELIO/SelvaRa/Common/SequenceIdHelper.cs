using System.Threading;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Ids that go up by one for each call, unique within the run.
    /// </summary>
    public static class SequenceIdHelper
    {
        private static long mId;

        public static long GetId()
        {
            return Interlocked.Increment(ref mId);
        }
    }
}
