namespace SELMELIO.Data
{
    /// <summary>
    /// Base of the MySelmelioDbEntities entity classes: the rowid of the row an entity was read
    /// from, by which its changes and removal are written back. It is no column of the table.
    /// </summary>
    public abstract class LocalEntity
    {
        public long RowId { get; set; }
    }
}
