// Stand-in: the file-type icon and thumbnail values of CiphertextLogo are hidden (encoded) strings
// of the original code and are not in the repository; nothing is decoded or invented here, so
// every value is null, the same as ResourcesHelper's answer for an unknown extension.
using System;

namespace SELMELIO.Utilities.DataContract
{
    /// <summary>
    /// Icon (Ico_*) and thumbnail (Thumb_*) values by file type, read by ResourcesHelper.
    /// </summary>
    public class CiphertextLogo : IDisposable
    {
        public string Ico_m { get; private set; }
        public string Ico_jpeg { get; private set; }
        public string Ico_jpe { get; private set; }
        public string Ico_jpg { get; private set; }
        public string Ico_png { get; private set; }
        public string Thumb_jpeg { get; private set; }
        public string Thumb_jpe { get; private set; }
        public string Thumb_jpg { get; private set; }
        public string Thumb_png { get; private set; }

        public void Dispose()
        {
        }
    }
}
