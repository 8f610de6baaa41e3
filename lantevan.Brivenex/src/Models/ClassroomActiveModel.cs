/*
 * Holds the lab activities read from the labList JSON key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace lantevan.Brivenex.Models
{
    public class ClassroomActiveModel
    {
        [JsonProperty("labList")]
        public List<LabList> LabList { get; set; }
        
    }
}
