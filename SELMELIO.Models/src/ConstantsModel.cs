/*
 * Describes a name/content record stored in the constants table and exchanged as JSON, plus a
 * response wrapper holding a list of such records and a result code.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SELMELIO.Models
{
    [Table("constants")]
    public class ConstantsModel : BaseModel
    {
        [JsonProperty("ID"),Column("id"),NotNull,PrimaryKey,Unique]
        public int ID { get; set; }

        [JsonProperty("Name"),Column("name"),MaxLength(100),NotNull]
        public string Name { get; set; }

        [JsonProperty("Content"), Column("content"), MaxLength(500), NotNull]
        public string Content { get; set; }

        /// <summary>
        /// The JSON key s_modify_time differs from the property name, and both timestamps are kept
        /// as strings of at most 32 characters rather than as dates.
        /// </summary>
        [JsonProperty("s_modify_time"), Column("s_modify_time"), MaxLength(32), NotNull]
        public string ModifyTime { get; set; }

        [JsonProperty("Update_Time"), Column("update_time"), MaxLength(32), NotNull]
        public string Update_Time { get; set; }


        
    }
    public class ConstantsModelList:List<ConstantsModel>
    { 
    
    }
    public class ConstantsModelResult
    {
        [JsonProperty("conList")]
        public List<ConstantsModel> LstConsts { get; set; }

        /// <summary>
        /// The result code is typed as a string here.
        /// </summary>
        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string RequestCode { get; set; }
}
}
