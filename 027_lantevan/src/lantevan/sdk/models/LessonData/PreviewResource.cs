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
        Shortcut,

        // The preview kinds under their display names (048's teaching and favourites).
        静态资源,
        动态资源,
        卡片,
        辅助资源
    }
}
