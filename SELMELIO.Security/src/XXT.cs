using System;

namespace SELMELIO.Security
{
    /// <summary>
    /// Keys of the XXTEA transfers.
    /// </summary>
    public static class XXT
    {
        /// <summary>
        /// A new random key on each read (a GUID without dashes), for a single file part.
        /// </summary>
        public static string guidkey
        {
            get { return Guid.NewGuid().ToString("N"); }
        }
    }
}
