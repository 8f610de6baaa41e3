using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the show flag and the response code of a save prompt.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnShowSavePromptEvent
    {
        public bool show;
        public short response;

        /// <summary>
        /// Both fields are writable, so a handler can change them afterwards.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnShowSavePromptEvent(bool show, short response)
        {
            this.show = show;
            this.response = response;
        }
    }
}
