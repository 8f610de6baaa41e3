/*
 * Contract for logging reading activity: opening and closing books by id, an optional open time,
 * and resource events.
 */
using System;

namespace lantevan.sdk.reader.Interfaces
{
    public interface IDataStatistic
    {
        DateTime? OpenBooktime { get; set; }
        void OpenBook(string bookid);
        void CloseBook(string bookid);

        void OpenAnnotRes(string resId, string resType);
        void UploadCreateResData(string resId, string zynrlx);
    }
}
