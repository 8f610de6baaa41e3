using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Arguments for OnDoGoToRAction. Handler edits are discarded by the forwarding lambda.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnDoGoToRActionEvent
    {
        public string filePath;
        public Link_Dest dest;

        public _DFoxitPDFSDKEvents_OnDoGoToRActionEvent(string filePath, Link_Dest dest)
        {
            this.filePath = filePath;
            this.dest = dest;
        }
    }
}
