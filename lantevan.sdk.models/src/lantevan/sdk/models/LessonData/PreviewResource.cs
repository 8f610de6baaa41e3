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

        // The preview kinds under their display names (lantevan.sdk.reader's lesson preparation): one value each
        // with the kind teaching and the package export read.
        静态资源 = StaticClips,
        动态资源 = DynamicClips,
        卡片 = Card,
        辅助资源 = AnnotContent
    }
}
