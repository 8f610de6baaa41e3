using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the chosen menu index and the signature field of a signature context menu.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnSigContextMenuIndexEvent
    {
        public short menuIndex;
        public object signatureField;

        /// <summary>
        /// signatureField is an untyped object here and is stored without any cast.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnSigContextMenuIndexEvent(short menuIndex, object signatureField)
        {
            this.menuIndex = menuIndex;
            this.signatureField = signatureField;
        }
    }
}
