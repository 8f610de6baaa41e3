namespace SELMELIO.Utilities
{
    using System;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    /// <summary>
    /// Abstract helper class for obtaining information about
    /// a host computer's Internet Protocol (IP) configuration.
    /// </summary>
    public abstract class IpAddressHelper
    {
        /// <summary>
        /// Provides access to a random number generator.
        /// </summary>
        private static Random rnd;

        /// <summary>
        /// Initializes static members of the <see cref="IpAddressHelper"/> class.
        /// </summary>
        static IpAddressHelper()
        {
            // Created once and shared, because Random instances made close together in .NET
            // Framework share a tick-count seed and repeat sequences.
            IpAddressHelper.rnd = new Random();
        }
    }
}
