using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// A row of the bookmark table (BookMarkModel's), with the delete, upload and status flags of BookmarkDataAccess.
    /// </summary>
    [Table("bookmark")]
    public class bookmark : LocalEntity
    {
        [Column("id")]
        public string id { get; set; }

        [Column("tb_id")]
        public string tbid { get; set; }

        [Column("userid")]
        public string userid { get; set; }

        [Column("filename")]
        public string filepath { get; set; }

        [Column("page_num")]
        public int pageitem { get; set; }

        [Column("mark_name")]
        public string bookmarkitem { get; set; }

        [Column("last_modify_time")]
        public string modifytime { get; set; }

        [Column("delflg")]
        public int delflg { get; set; }

        [Column("upflg")]
        public int upflg { get; set; }

        [Column("status")]
        public int status { get; set; }
    }
}
