using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// bDefault is copied back to the control once all handlers have run.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnExcuteMenuItemEvent
    {
        public string menuItemName;
        public bool bDefault;

        public _DFoxitPDFSDKEvents_OnExcuteMenuItemEvent(string menuItemName, bool bDefault)
        {
            this.menuItemName = menuItemName;
            this.bDefault = bDefault;
        }
    }
}
