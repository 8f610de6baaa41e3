using System;
using System.Windows.Forms;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;

namespace lantevan.sdk.utility
{
    /// <summary>
    /// The teacher client's message window: a hidden window titled
    /// SdkConstants.SELMELIO_PRODUCT_NAME_TEACHER, to which web pages and the other clients send
    /// their commands (WM_COPYDATA, see WindowMessages); each message it gets is passed on to the
    /// subscribers.
    /// </summary>
    public class WndProcHelper : NativeWindow
    {
        private static readonly Lazy<WndProcHelper> mInstance = new Lazy<WndProcHelper>(() => new WndProcHelper());

        private WndProcHelper()
        {
            CreateHandle(new CreateParams { Caption = SdkConstants.SELMELIO_PRODUCT_NAME_TEACHER });
        }

        public static WndProcHelper Instance
        {
            get { return mInstance.Value; }
        }

        public event System.EventHandler<WinMessageArgs> OnMessageReceived;

        protected override void WndProc(ref Message m)
        {
            OnMessageReceived?.Invoke(this, new WinMessageArgs(m));
            base.WndProc(ref m);
        }
    }
}
