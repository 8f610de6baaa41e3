/*
 * Extends ChaptersInfo with a single extra ChapterId that can be merged into the chapter list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    public class ChaptersInfoEx : ChaptersInfo
    {
        public string ChapterId { get; set; } = string.Empty;

        public List<string> AggregateChapterId()
        {
            var ids = new List<string>();
            ids.AddRange(ChaptersId);
            // ChaptersId comes first and ChapterId is appended if non-empty; [a, b] with c gives
            // [a, b, c], and duplicates are kept.
            if (!string.IsNullOrEmpty(ChapterId))
            {
                ids.Add(ChapterId);
            }
            return ids;
        }
    }
}
