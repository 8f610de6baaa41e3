namespace lantevan.sdk.models.LessonData
{
    /// <summary>
    /// Where a courseware page came from (client side only).
    /// </summary>
    public enum CoursewareCatelog
    {
        Permanent,
        Official,
        UserResource,
        UserRes,
        StaticImage,
        AliveResource,

        // The catalogue names the reader's favourites and teaching navigation use (lantevan.sdk.reader).
        我的资源,
        授课导航
    }
}
