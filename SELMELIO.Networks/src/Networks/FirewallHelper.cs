/*
 * Creates Windows Firewall allow rules for an executable, covering the domain, private and public
 * profiles and any local or remote address. The "current app" methods pass the entry assembly's
 * path, and the in/out-bound methods fix the direction. All of them end in CreateAppRule.
 * CreateAppRule first calls RemoveAppRule to delete rules with the same name and direction, then
 * builds and adds the new rule, so calling it again replaces the rule rather than duplicating it.
 * Any failure inside CreateAppRule is written to the debug log and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Runtime.CompilerServices;

namespace SELMELIO.Networks
{
    using System.Reflection;
    using WindowsFirewallHelper;
    using WindowsFirewallHelper.Addresses;

    /// <summary>
    /// 防火墙辅助器
    /// </summary>
    public class FirewallHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateCurrentAppRule(string ruleName)
        {
            // Direction is omitted here, so CreateAppRule receives default(FirewallDirection)
            // rather than null.
            CreateAppRule(Assembly.GetEntryAssembly().Location, ruleName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateCurrentAppInBoundRule(string ruleName)
        {
            CreateAppInBoundRule(Assembly.GetEntryAssembly().Location, ruleName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateCurrentAppOutBoundRule(string ruleName)
        {
            CreateAppOutBoundRule(Assembly.GetEntryAssembly().Location, ruleName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateAppInBoundRule(string exePath, string ruleName)
        {
            Log.AppLogHandle.ShowDebugLog("CreateAppInBoundRule:ruleName:" + ruleName + "|exePath:" + exePath);
            CreateAppRule(exePath, ruleName, FirewallDirection.Inbound);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateAppOutBoundRule(string exePath, string ruleName)
        {
            Log.AppLogHandle.ShowDebugLog("CreateAppOutBoundRule:ruleName:" + ruleName + "|exePath:" + exePath);
            CreateAppRule(exePath, ruleName, FirewallDirection.Outbound);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateAppRule(string exePath, string ruleName, FirewallDirection? direction = default(FirewallDirection))
        {
            // Omitting the argument supplies default(FirewallDirection), not null, so this
            // fallback applies only when null is passed explicitly.
            if (!direction.HasValue)
            {
                direction = FirewallDirection.Inbound; // 默认为入站规则
            }
            try
            {
                // Removal runs inside the try, so an error while deleting old rules is only logged
                // and no new rule is added.
                RemoveAppRule(ruleName, direction.Value);
                FileInfo fi = new FileInfo(exePath);
                // The full path of exePath is passed; the path need not exist, and FileInfo throws
                // only on a malformed path.
                var rule = FirewallManager.Instance.CreateApplicationRule(
                    FirewallProfiles.Domain | FirewallProfiles.Private | FirewallProfiles.Public,
                    ruleName,
                    FirewallAction.Allow,
                    fi.FullName,
                    direction.Value
                    );
                // No local ports are set: the rule covers every port the application uses.
                rule.LocalAddresses = new IAddress[] { SingleIP.Any };
                rule.RemoteAddresses = new IAddress[] { SingleIP.Any };
                // The rule's addresses are set before it is added to the Rules collection.
                FirewallManager.Instance.Rules.Add(rule);
            }
            catch (Exception ex)
            {
                Log.AppLogHandle.ShowDebugLog("ex:" + ex.ToString() + "|ruleName:" + ruleName + "|exePath:" + exePath);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveAppRule(string ruleName, FirewallDirection direction = default(FirewallDirection))
        {
            // 移除当前可执行程序的规则
            var currentExePath = Assembly.GetEntryAssembly().Location;
            var rules = FirewallManager.Instance.Rules;
            // ToList copies the matching rules first, so Rules is not changed while it is being
            // enumerated.
            rules.Where(rule => rule.Direction == direction && rule.Name == ruleName && CheckNeedDeleteRule(rule, currentExePath)).ToList().ForEach(rule => FirewallManager.Instance.Rules.Remove(rule));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckNeedDeleteRule(object rule, object exePath)
        {
            // Returning true means rules match on name and direction alone, and the path argument
            // has no effect on which rules are removed.
            return true;
        }
    }
}
