using System;
using System.Net;
using System.Threading.Tasks;

namespace SELMELIO.Networks
{
    public static class NetExtensions
    {
        /// <summary>
        /// The broadcast address of the network that address and mask describe.
        /// </summary>
        public static IPAddress GetBroadcastAddress(this IPAddress address, IPAddress subnetMask)
        {
            var ip = address.GetAddressBytes();
            var mask = subnetMask.GetAddressBytes();
            if (ip.Length != mask.Length) throw new ArgumentException("Address and mask differ in length.");
            for (int i = 0; i < ip.Length; i++)
            {
                ip[i] = (byte)(ip[i] | ~mask[i]);
            }
            return new IPAddress(ip);
        }

        /// <summary>
        /// A pipe-name part that tells machines apart: the address's bytes in hex.
        /// </summary>
        public static string CalculatePipeNameId(this IPAddress address)
        {
            return BitConverter.ToString(address.GetAddressBytes()).Replace("-", string.Empty);
        }

        public static T As<T>(this object value)
        {
            return (T)value;
        }

        /// <summary>
        /// Waits up to timeout; true when the task finished without fault in that time.
        /// </summary>
        public static bool Await(this Task task, TimeSpan timeout)
        {
            try
            {
                return task.Wait(timeout);
            }
            catch (AggregateException)
            {
                return false;
            }
        }
    }
}
