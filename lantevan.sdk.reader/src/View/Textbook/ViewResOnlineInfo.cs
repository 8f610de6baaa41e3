using System.Collections.Generic;

namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// Where a resource viewed online lies on the file server: its images, or its file.
    /// </summary>
    public class ViewResOnlineInfo
    {
        public List<ViewResOnlineImage> images_url { get; set; }

        public string file_path_d { get; set; }
    }
}
