using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Holds the password and cancel flag of a password prompt event.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnOpenPasswordEvent
    {
        public string password;
        public bool cancel;

        /// <summary>
        /// Both fields are writable, so a handler can change them afterwards.
        /// </summary>
        public _DFoxitPDFSDKEvents_OnOpenPasswordEvent(string password, bool cancel)
        {
            this.password = password;
            this.cancel = cancel;
        }
    }
}
