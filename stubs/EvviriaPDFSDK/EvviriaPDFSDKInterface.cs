// Stand-in for the native PDF print SDK behind evviria.printmanager (its licence initialisation,
// document loading and page rendering). The SDK is not to be had, and its serial-and-key licence
// check stays in force: this stand-in accepts no serial and key, so it is never initialised, loads
// no document and renders nothing.
using System;

namespace evviria.printmanager
{
    public class EvviriaPDFSDKInterface
    {
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// 1 when the serial and key unlock the SDK, 2 when they are refused.
        /// </summary>
        public int Init(string sn, string key)
        {
            IsInitialized = false;
            return 2;
        }

        /// <summary>
        /// A document handle, or 0 when the document can't be loaded.
        /// </summary>
        public int LoadDocument(string fileName, string password)
        {
            return 0;
        }

        public int LoadDocument(byte[] data, string password)
        {
            return 0;
        }

        public int GetPageCount(int document)
        {
            return 0;
        }

        public bool RenderPage(int document, int pageIndex, IntPtr hdc, int left, int top, int width, int height, bool asBitmap)
        {
            return false;
        }

        public void CloseDocument(int document)
        {
        }
    }
}
