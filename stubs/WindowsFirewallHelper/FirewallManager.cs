// Stand-in for WindowsFirewallHelper (Windows firewall rules, not served by any registry here): a plain
// stand-in that keeps the rules it is given in memory and does not touch the system firewall.
using System;
using System.Collections.Generic;
using WindowsFirewallHelper.Addresses;

namespace WindowsFirewallHelper
{
    [Flags]
    public enum FirewallProfiles
    {
        Domain = 1,
        Private = 2,
        Public = 4
    }

    public enum FirewallAction
    {
        Block,
        Allow
    }

    public enum FirewallDirection
    {
        Inbound,
        Outbound
    }

    public class FirewallRule
    {
        public string Name { get; set; }
        public FirewallProfiles Profiles { get; set; }
        public FirewallAction Action { get; set; }
        public string ApplicationName { get; set; }
        public FirewallDirection Direction { get; set; }
        public ushort[] LocalPorts { get; set; }
        public IAddress[] LocalAddresses { get; set; }
        public IAddress[] RemoteAddresses { get; set; }
    }

    public class FirewallManager
    {
        public static FirewallManager Instance { get; } = new FirewallManager();

        public ICollection<FirewallRule> Rules { get; } = new List<FirewallRule>();

        public FirewallRule CreateApplicationRule(FirewallProfiles profiles, string name, FirewallAction action, string applicationName, FirewallDirection direction)
        {
            return new FirewallRule { Profiles = profiles, Name = name, Action = action, ApplicationName = applicationName, Direction = direction };
        }
    }
}

namespace WindowsFirewallHelper.Addresses
{
    public interface IAddress
    {
    }

    public class SingleIP : IAddress
    {
        public static SingleIP Any { get; } = new SingleIP();
    }
}
