#region

using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

#endregion

namespace lantevan.sdk.models
{
    /// <summary>
    /// Plain carrier for analytics about an opened resource; no JSON attributes, so it serializes
    /// with its property names as written.
    /// </summary>
    public class BookResAnalyticsData
    {
        public bool IsEmbeddedRes { get; set; }
        public string ResId { get; set; }
        public string BookId { get; set; }
        public string WinId { get; set; }
        public string PageId { get; set; }

        /// <summary>The id the resource's use is tracked under (usage statistics).</summary>
        public string IdTrackingStatistics { get; set; }

        /// <summary>Opened from a marker's resource menu.</summary>
        public bool IsPopMenuRes { get; set; }
    }
}
