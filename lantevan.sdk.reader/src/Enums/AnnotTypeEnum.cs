using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.Enums
{
    /// <summary>
    /// Video content types of an embedded resource: a video the reader plays from the local
    /// store, and a video played through the cloud (opened as the first).
    /// </summary>
    public enum AnnotTypeEnum
    {
        Video = AnnotContentType.Video,
        Video2 = 11
    }
}
