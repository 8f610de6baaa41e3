namespace lantevan.sdk.models.LessonData
{
    /// <summary>
    /// Resource type of a courseware page's preview.
    /// </summary>
    public enum PreviewResource
    {
        StaticResource,
        StaticImage,
        StaticClips,
        DynamicImage,
        DynamicClips,
        Image,
        Card,
        WordCard,
        EmbedOtherResource,
        UserResource,
        UserAnno,
        AnnotContent,
        AtmosTopic,
        HtmlRes,
        NqResource,
        Shortcut
    }
}
