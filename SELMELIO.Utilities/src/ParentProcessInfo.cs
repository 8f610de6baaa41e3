using System;
using System.Runtime.InteropServices;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// PROCESS_BASIC_INFORMATION as NtQueryInformationProcess fills it; the parent's id is
    /// InheritedFromUniqueProcessId.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ParentProcessInfo
    {
        internal IntPtr ExitStatus;
        internal IntPtr PebBaseAddress;
        internal IntPtr AffinityMask;
        internal IntPtr BasePriority;
        internal IntPtr UniqueProcessId;
        internal IntPtr InheritedFromUniqueProcessId;
    }
}
