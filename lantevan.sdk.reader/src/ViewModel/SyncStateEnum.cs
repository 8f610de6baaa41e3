/*
 * Has two states: None, the default zero value, and Syncing, which is 1.
 */
namespace lantevan.sdk.reader.ViewModel
{
    public enum SyncStateEnum
    {
        None,
        Syncing
    }
}
