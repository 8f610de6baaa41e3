using Newtonsoft.Json;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// Review state of one resource on the current pages: state 0 not reviewed, 1 passed,
    /// 2 failed. A resource of a pop-up menu belongs to the main resource parent_id; the main
    /// resource is its own parent and lists its resources in res_rel_ids, its overall result
    /// being main_state.
    /// </summary>
    public class AuditRes_List
    {
        public string id { get; set; }

        public string parent_id { get; set; }

        public int state { get; set; }

        public int main_state { get; set; }

        /// <summary>"left,top,right,bottom" in page coordinates.</summary>
        public string position { get; set; }

        /// <summary>Page number of the resource.</summary>
        public int page { get; set; }

        public string res_rel_ids { get; set; }

        [JsonProperty("is_pop_menu_res")]
        public bool IsPopMenuRes { get; set; }

        [JsonIgnore]
        public bool IsMainRes
        {
            get { return !string.IsNullOrEmpty(id) && id == parent_id; }
        }

        /// <summary>Above 1 for highlights joined by a line break (TextbookOverlay stacks them by it).</summary>
        public int ex_linksort { get; set; }
    }
}
