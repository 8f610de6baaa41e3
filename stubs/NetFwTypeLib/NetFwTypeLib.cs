// Stand-in for NetFwTypeLib (the COM interop of the Windows firewall policy, HNetCfg.FwPolicy2 and
// HNetCfg.FWRule): plain interfaces and enums so the code compiles; they are not the COM interfaces,
// so the firewall objects that Windows hands out cannot be cast to them.
namespace NetFwTypeLib
{
    public enum NET_FW_ACTION_
    {
        NET_FW_ACTION_BLOCK,
        NET_FW_ACTION_ALLOW
    }

    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_TCP = 6,
        NET_FW_IP_PROTOCOL_UDP = 17
    }

    public enum NET_FW_RULE_DIRECTION_
    {
        NET_FW_RULE_DIR_IN = 1,
        NET_FW_RULE_DIR_OUT
    }

    public interface INetFwRule
    {
        string Name { get; set; }
        string ApplicationName { get; set; }
        NET_FW_ACTION_ Action { get; set; }
        int Protocol { get; set; }
        bool Enabled { get; set; }
        string InterfaceTypes { get; set; }
        string LocalPorts { get; set; }
        NET_FW_RULE_DIRECTION_ Direction { get; set; }
    }

    public interface INetFwRule3 : INetFwRule
    {
    }

    public interface INetFwRules
    {
        void Add(INetFwRule rule);
    }

    public interface INetFwPolicy2
    {
        INetFwRules Rules { get; }
    }
}
