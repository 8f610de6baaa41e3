// Stand-in for Helios (the TCP/UDP socket reactor, not served by any registry here): a small
// working replacement over System.Net.Sockets with the members this code base calls.
using System;

namespace Helios.Exceptions
{
    public class HeliosConnectionException : Exception
    {
        public HeliosConnectionException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}
