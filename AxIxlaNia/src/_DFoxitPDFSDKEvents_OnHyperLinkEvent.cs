using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the arguments of one hyperlink event as public fields.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnHyperLinkEvent
    {
        public string linkType;
        public string linkTarget;
        public Link_Dest dest;
        /// <summary>
        /// cancel is a writable field, so a handler can change it after construction.
        /// </summary>
        public bool cancel;

        /// <summary>
        /// Stores all four arguments unchanged; null strings or dest are kept as null.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnHyperLinkEvent(string linkType, string linkTarget, Link_Dest dest, bool cancel)
        {
            this.linkType = linkType;
            this.linkTarget = linkTarget;
            this.dest = dest;
            this.cancel = cancel;
        }
    }
}
