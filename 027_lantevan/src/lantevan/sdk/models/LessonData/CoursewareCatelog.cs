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
        AliveResource
    }
}
