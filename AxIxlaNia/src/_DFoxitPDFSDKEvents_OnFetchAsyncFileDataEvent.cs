using IxlaNia;

namespace AxIxlaNia
{
    /// <summary>
    /// Changes a handler makes to offset, size or requestId are not returned to the control.
    /// </summary>
    public class _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEvent
    {
        public int offset;
        public int size;
        public int requestId;

        public _DFoxitPDFSDKEvents_OnFetchAsyncFileDataEvent(int offset, int size, int requestId)
        {
            this.offset = offset;
            this.size = size;
            this.requestId = requestId;
        }
    }
}
