// Stand-in for SimpleWifi (the Windows WLAN API wrapper, not served by any registry here): a plain
// stand-in that sees no access points and no WLAN interfaces.
using System;
using System.Collections.Generic;
using SimpleWifi.Win32.Interop;

namespace SimpleWifi
{
    public class AccessPoint
    {
        public string Name { get; set; }
        public bool IsConnected { get; set; }
    }

    public class Wifi
    {
        public IEnumerable<AccessPoint> GetAccessPoints()
        {
            return new AccessPoint[0];
        }
    }
}

namespace SimpleWifi.Win32
{
    public class WlanInterface
    {
        public Guid InterfaceGuid { get; set; }
        public WlanConnectionAttributes CurrentConnection { get; set; }
    }

    public class WlanClient
    {
        public IEnumerable<WlanInterface> Interfaces => new WlanInterface[0];
    }
}

namespace SimpleWifi.Win32.Interop
{
    public enum WlanInterfaceState
    {
        NotReady,
        Connected,
        Disconnected
    }

    public struct WlanConnectionAttributes
    {
        public WlanInterfaceState isState;
    }
}
