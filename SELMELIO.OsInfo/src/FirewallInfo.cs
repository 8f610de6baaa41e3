using System;
using System.Linq;
using Microsoft.Win32;

namespace SELMELIO.OsInfo
{
    /// <summary>
    /// 防火墙状态: read from the Windows firewall policy in the registry; Unknown where there is none.
    /// </summary>
    public class FirewallInfo
    {
        private const string PolicyKey = @"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy";

        public enum Status
        {
            Unknown,
            Off,
            OnWithoutRules,
            OnWithRules
        }

        /// <summary>
        /// Rules whose name starts with this mark the app's own rules.
        /// </summary>
        public string RuleNamePrefix { get; }

        public FirewallInfo(string ruleNamePrefix)
        {
            RuleNamePrefix = ruleNamePrefix;
        }

        public Status CurrentStatus
        {
            get
            {
                try
                {
                    using (var policy = Registry.LocalMachine.OpenSubKey(PolicyKey))
                    {
                        if (policy == null) return Status.Unknown;
                        var enabled = new[] { "DomainProfile", "StandardProfile", "PublicProfile" }
                            .Any(profile => Convert.ToInt32(policy.OpenSubKey(profile)?.GetValue("EnableFirewall") ?? 0) != 0);
                        if (!enabled) return Status.Off;
                        using (var rules = policy.OpenSubKey("FirewallRules"))
                        {
                            var hasRules = rules != null && rules.GetValueNames()
                                .Any(name => (rules.GetValue(name) as string)?.Contains("|Name=" + RuleNamePrefix) == true);
                            return hasRules ? Status.OnWithRules : Status.OnWithoutRules;
                        }
                    }
                }
                catch (Exception)
                {
                    return Status.Unknown;
                }
            }
        }
    }
}
