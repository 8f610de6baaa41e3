using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// iconFilePath, as the last handler leaves it, is handed back to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnGetIconFilePathEvent
    {
        public string iconFilePath;

        public _DFoxitPDFSDKEvents_OnGetIconFilePathEvent(string iconFilePath)
        {
            this.iconFilePath = iconFilePath;
        }
    }
}
