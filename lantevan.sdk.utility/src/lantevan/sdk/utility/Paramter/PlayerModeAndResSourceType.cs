/*
 * Two plain enums with implicit values: PlayerMode runs from 0 to 3 and ResSourceType from 0 to 6.
 */
namespace lantevan.sdk.utility.Paramter
{
    public enum PlayerMode
    {
        Normal,
        Mini,
        Edit,
        Slider
    }
    public enum ResSourceType
    {
        ShareRes,
        SyncRes,
        MyRes,
        CourseRes,
        collection,
        lesson,
        resource
    }
}
