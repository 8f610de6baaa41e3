/*
 * Carries exercise query parameters: chapter info, exercise type and page number. Null chapter
 * info or types are left out of the JSON. XD and XK are computed from the chapter's BookId through
 * extension methods and are never serialized.
 */
using Newtonsoft.Json;
using lantevan.Brivenex.Extensions;

namespace lantevan.Brivenex.Models
{
    public class ExerciseParam
    {
        [JsonProperty("ChaptersInfo", NullValueHandling = NullValueHandling.Ignore)]
        public ChaptersInfoEx ChaptersInfo { get; set; } = new ChaptersInfoEx();

        [JsonProperty("ExerciseType", NullValueHandling = NullValueHandling.Ignore)]
        public string ExerciseType { get; set; } = string.Empty;

        [JsonProperty("ExerciseTypes", NullValueHandling = NullValueHandling.Ignore)]
        public ExerciseType ExerciseTypes { get; set; } = new ExerciseType();

        [JsonProperty("PageNo")]
        public int PageNo { get; set; } = 1;

        [JsonIgnore]
        public int XD => ChaptersInfo.BookId.GetXD();

        [JsonIgnore]
        public int XK => ChaptersInfo.BookId.GetXK();
    }
}
