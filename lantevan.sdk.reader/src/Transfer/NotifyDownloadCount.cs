/*
 * A parameterless void delegate used purely as a notification signal.
 */
namespace lantevan.sdk.reader.Transfer
{
   public delegate void NotifyDownloadCount();
}
