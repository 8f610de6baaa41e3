/*
 * Three flags, each defaulting to true, switch on topic sync, favorites sync and the user-data
 * check in an export.
 */
namespace lantevan.sdk.reader.Common.Package
{
    public class ExportContextParas
    {
        public bool NeedSyncTopics { get; set; } = true;

        public bool NeedSyncFavorites { get; set; } = true;

        public bool NeedCheckUserData { get; set; } = true;
    }
}
