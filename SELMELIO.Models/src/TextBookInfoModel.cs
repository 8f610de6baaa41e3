/*
 * Describes one textbook both as a row of the textbook_info table and as a JSON object, where each
 * persisted property pairs a Column name with an identical JsonProperty name. Selected,
 * DeleteFlag, Status and the two aliases are kept out of JSON. String fields get non-null
 * defaults, so a new instance already carries an empty id and name plus enum-name texts for modify
 * time and state.
 */
using SELMELIO.Attributes;
using Newtonsoft.Json;
using System;
using SELMELIO.Enums;

namespace SELMELIO.Models
{
    [Table("textbook_info")]
    public class TextBookInfoModel : BaseModel
    {
        /// <summary>
        /// Starts as an empty string rather than null, in line with the NotNull marking until a
        /// value is assigned.
        /// </summary>
        private string mId = "";

        [Column("id")]
        [JsonProperty("id")]
        [PrimaryKey]
        [Unique]
        [NotNull]
        public string Id
        {
            get
            {
                return this.mId;
            }
            set
            {
                this.mId = value;
            }
        }

        private string mName = "";

        [Column("name")]
        [JsonProperty("name")]
        [NotNull]
        public string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                this.mName = value;
            }
        }

        [Column("set_num")]
        [JsonProperty("set_num")]
        public int SetNum
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to the member name text of ModifyTimeEnum.LastModifyTime as returned by
        /// Enum.GetName, not its numeric value; MaxLength(32) below bounds this string.
        /// </summary>
        private string mModifyTime = Enum.GetName(typeof(ModifyTimeEnum), ModifyTimeEnum.LastModifyTime);

        [Column("s_modify_time")]
        [JsonProperty("s_modify_time")]
        [NotNull]
        [MaxLength(32)]
        public string ModifyTime
        {
            get
            {
                return this.mModifyTime;
            }
            set
            {
                this.mModifyTime = value;
            }
        }

        [Column("ex_content_version")]
        [JsonProperty("ex_content_version")]
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// Excluded from JSON and carries no Column attribute; starts false.
        /// </summary>
        [JsonIgnore]
        public bool Selected
        {
            get;
            set;
        }

        /// <summary>
        /// In memory the default is the name text of StateEnum.Selected, while the Default
        /// attribute below carries the text 110.
        /// </summary>
        private string mState = Enum.GetName(typeof(StateEnum), StateEnum.Selected);

        [JsonProperty("s_state")]
        [Column("s_state")]
        [Default("110")]
        public string State
        {
            get
            {
                return this.mState;
            }
            set
            {
                this.mState = value;
            }
        }

        /// <summary>
        /// Soft-delete flag of the local table (1: deleted), which SELMELIO.Data's queries filter on.
        /// </summary>
        [JsonIgnore]
        [Column("DeleteFlag")]
        [Default(0)]
        public int DeleteFlag { get; set; }

        /// <summary>
        /// Local status of the row, 0 for a listed book, which SELMELIO.Data's queries filter on.
        /// </summary>
        [JsonIgnore]
        [Column("Status")]
        [Default(0)]
        public int Status { get; set; }

        /// <summary>
        /// Id and Name under the names the SelvaRa textbook info (lantevan.sdk.utility) uses.
        /// </summary>
        [JsonIgnore]
        public string TextBookId { get { return Id; } set { Id = value; } }

        /// <summary>
        /// Setting BookName writes Name's backing field, so both always read the same value;
        /// JsonIgnore keeps the name from appearing twice in JSON.
        /// </summary>
        [JsonIgnore]
        public string BookName { get { return Name; } set { Name = value; } }
    }
}
