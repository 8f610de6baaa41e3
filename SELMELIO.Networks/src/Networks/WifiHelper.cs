/*
 * Finds the active Wi-Fi adapter and stores its interface, connected network name and IPv4 address
 * in a lazily created shared instance. Init must run before these properties mean anything. It
 * checks the adapter against three sources: the .NET interface list, SimpleWifi's connected access
 * point, and the native WLAN interface state matched by GUID. If any check says not connected,
 * Reset clears all three properties.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net;
using WindowsFirewallHelper;

using SimpleWifi;
using SimpleWifi.Win32;
using SimpleWifi.Win32.Interop;
using System.Runtime.InteropServices;

namespace SELMELIO.Networks
{
    public class WifiHelper
    {
        // Singleton
        private static readonly Lazy<WifiHelper> singleton = new Lazy<WifiHelper>(() => new WifiHelper());
        public static WifiHelper Instance { get { return singleton.Value; } }

        private string wifiName;
        private IPAddress wifiIP;
        private NetworkInterface wifiInterface;

        public WifiHelper()
        {
        }

        public void Init()
        {
            OperationalStatus wifiStatus = OperationalStatus.Unknown;

            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            // When several wireless adapters are up, the last one listed wins.
            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                if(networkInterface.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && networkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    wifiStatus = networkInterface.OperationalStatus;
                    NetworkInterface = networkInterface;
                }
            }

            if(wifiStatus == OperationalStatus.Up)
            {
                Wifi wifi = new Wifi();
                // Null when SimpleWifi reports no connected access point, which later forces a
                // Down status.
                AccessPoint connectedAp = wifi.GetAccessPoints().Where(ap => ap.IsConnected).FirstOrDefault();

                string exceptionMessage = "";
                WlanInterface wlanInterface = null;
                try
                {
                    // The adapter Id is parsed as a GUID to match the native WLAN interface; a
                    // parse failure or no match leaves wlanInterface null.
                    Guid guid = new Guid(this.NetworkInterface.Id);
                    wlanInterface = new WlanClient().Interfaces.Where(wi => wi.InterfaceGuid == guid).FirstOrDefault();
                    exceptionMessage = "";
                }
                catch(Exception ex)
                {
                    exceptionMessage = ex.Message;
                }

                try
                {
                    // With wlanInterface null this throws and is caught, so the state check is
                    // skipped rather than failing Init.
                    WlanConnectionAttributes wctAttributes = wlanInterface.CurrentConnection;

                    if(wctAttributes.isState != WlanInterfaceState.Connected)
                    {
                        wifiStatus = OperationalStatus.Down;
                    }
                }
                catch(Exception ex)
                {
                    exceptionMessage = ex.Message;
                }

                if(connectedAp == null)
                {
                    wifiStatus = OperationalStatus.Down;
                }

                if (this.NetworkInterface.OperationalStatus == OperationalStatus.Up)
                {
                    IPInterfaceProperties iPInterfaceProperties = this.NetworkInterface.GetIPProperties();
                    this.WifiName = connectedAp != null ? connectedAp.Name : "";

                    // The last IPv4 unicast address is kept; IPv6 addresses are ignored.
                    foreach (IPAddressInformation addressInfo in iPInterfaceProperties.UnicastAddresses)
                    {
                        if (addressInfo.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            this.WifiIP = addressInfo.Address;
                        }
                    }
                }

                // Catches an adapter that no longer reports Up when read again here, even if the
                // other checks passed.
                if(this.NetworkInterface.OperationalStatus != OperationalStatus.Up && wifiStatus == OperationalStatus.Up)
                {
                    wifiStatus = OperationalStatus.Down;
                }
            }

            // Unknown, meaning no wireless adapter was up, also ends here.
            if(wifiStatus != OperationalStatus.Up)
            {
                this.Reset();
            }
        }

        /// <summary>
        /// The name becomes an empty string rather than null, the same value used when no access
        /// point is connected.
        /// </summary>
        private void Reset()
        {
            this.NetworkInterface = null;
            this.WifiIP = null;
            this.WifiName = "";

        }

        public string WifiName { 
            get 
            {
                return wifiName;
            } 
            private set
            {
                wifiName = value;
            }
        }

        public IPAddress WifiIP
        {
            get
            {
                return wifiIP;
            }
            private set
            {
                wifiIP = value;
            }
        }

        public NetworkInterface NetworkInterface
        {
            get
            {
                return wifiInterface;
            }
            private set
            {
                wifiInterface = value;
            }
        }
    }
}
