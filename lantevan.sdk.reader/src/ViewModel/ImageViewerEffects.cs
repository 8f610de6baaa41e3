/*
 * Lists three effects numbered from 1, so the default value 0 has no named member.
 */
namespace lantevan.sdk.reader.ViewModel
{
    public enum ImageViewerEffects
    {
        Wipe=1,
        Translate,
        Fade
    }
}
