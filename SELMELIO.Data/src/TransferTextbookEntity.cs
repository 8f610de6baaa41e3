using SELMELIO.Attributes;

namespace SELMELIO.Data
{
    /// <summary>
    /// A row of the textbook_transfer table: how a book is opened. JsonVersion "V2" books sync
    /// their FDF data first; ResVersion is a JSON object of the book's file (TBFilePath) and where
    /// it was opened from (EntrySource); State "0" is a book to be loaded again; OtherData is the
    /// last synced data of OtherType (FDF).
    /// </summary>
    [Table("textbook_transfer")]
    public class TransferTextbookEntity
    {
        [PrimaryKey]
        [Column("textbook_id")]
        public string TextbookId { get; set; }

        [Column("json_version")]
        public string JsonVersion { get; set; }

        [Column("res_version")]
        public string ResVersion { get; set; }

        [Column("state")]
        public string State { get; set; }

        [Column("other_type")]
        public string OtherType { get; set; }

        [Column("other_data")]
        public string OtherData { get; set; }

        [Column("other_sync")]
        public int OtherSync { get; set; }
    }
}
