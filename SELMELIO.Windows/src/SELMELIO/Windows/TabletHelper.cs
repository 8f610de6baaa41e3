using System;
using System.Reflection;
using System.Windows.Input;

namespace SELMELIO.Windows
{
    /// <summary>
    /// 触摸支持: WPF's tablet (stylus) support switched off and back on, through the stylus logic's
    /// tablet removed/added handlers (WPF has no public switch for it).
    /// </summary>
    public static class TabletHelper
    {
        private static int mRemovedCount;

        /// <summary>
        /// Removes every tablet device from WPF's stylus input; touch then arrives as mouse input.
        /// </summary>
        public static void DisableWPFTabletSupport()
        {
            var devices = Tablet.TabletDevices;
            if (devices.Count == 0)
            {
                return;
            }
            object stylusLogic = GetStylusLogic();
            MethodInfo removed = stylusLogic?.GetType().GetMethod("OnTabletRemoved", BindingFlags.Instance | BindingFlags.NonPublic);
            if (removed == null)
            {
                return;
            }
            while (devices.Count > 0)
            {
                removed.Invoke(stylusLogic, new object[] { (uint)0 });
                mRemovedCount++;
            }
        }

        /// <summary>
        /// Gives back to WPF's stylus input the tablets that DisableWPFTabletSupport removed.
        /// </summary>
        public static void EnableWPFTabletSupport()
        {
            if (mRemovedCount == 0)
            {
                return;
            }
            object stylusLogic = GetStylusLogic();
            MethodInfo added = stylusLogic?.GetType().GetMethod("OnTabletAdded", BindingFlags.Instance | BindingFlags.NonPublic);
            if (added == null)
            {
                return;
            }
            for (; mRemovedCount > 0; mRemovedCount--)
            {
                added.Invoke(stylusLogic, new object[] { (uint)(mRemovedCount - 1) });
            }
        }

        private static object GetStylusLogic()
        {
            Type inputManagerType = typeof(InputManager);
            object stylusLogic = inputManagerType.InvokeMember("StylusLogic",
                BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, InputManager.Current, null);
            return stylusLogic;
        }
    }
}
