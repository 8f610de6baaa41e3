using System;
using System.Runtime.InteropServices;
using System.Windows;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using lantevan.sdk.utility;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// The GeoGebra board: the tool's GeoGebra page in the H5 player. When the page saves it sends
    /// "SaveGGB??&lt;*&gt;()??file&amp;&amp;&lt;*&gt;&amp;&amp;picture" (both base64) to the message window;
    /// the save function stores them and the page is told the result (saveGGBResult(0) on
    /// success, 1 otherwise).
    /// </summary>
    public class GGBToolWindow : H5ViewPlayer
    {
        private const int WM_COPYDATA = 0x004A;
        private const string mSepFunc = "??<*>()??";
        private const string mSepParam = "&&<*>&&";

        private readonly Func<string, string, int> mSaveFunc;

        public GGBToolWindow(string url, Func<string, string, int> saveFunc) : base(url, "GeoGebra")
        {
            mSaveFunc = saveFunc;
            WndProcHelper.Instance.OnMessageReceived += OnMessageReceived;
            Closed += (sender, e) => WndProcHelper.Instance.OnMessageReceived -= OnMessageReceived;
        }

        private void OnMessageReceived(object sender, WinMessageArgs e)
        {
            if (e.Message.Msg != WM_COPYDATA || mSaveFunc == null || !IsActive)
            {
                return;
            }
            var cds = (WinApi.CopyDataStruct)Marshal.PtrToStructure(e.Message.LParam, typeof(WinApi.CopyDataStruct));
            string[] funcAndParams = (cds.lpData ?? string.Empty).Split(new[] { mSepFunc }, StringSplitOptions.None);
            if (funcAndParams[0] != "SaveGGB" || funcAndParams.Length < 2)
            {
                return;
            }
            string[] paras = funcAndParams[1].Split(new[] { mSepParam }, StringSplitOptions.None);
            int result = 1;
            try
            {
                result = mSaveFunc(paras[0], paras.Length > 1 ? paras[1] : string.Empty);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("保存GGB失败：" + ex);
            }
            Dispatcher.BeginInvoke(new Action(() => cefBrowser.ExecuteJavaScript("javascript:saveGGBResult(" + result + ");", cefBrowser.Address, 0)));
        }
    }
}
