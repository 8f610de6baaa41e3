namespace SELMELIO.LocalDB.Proxy
{
    /// <summary>
    /// The cache database of the local media proxy (SELMELIO.HttpProxy), opened with its key.
    /// </summary>
    public class ProxySQLiteConnection : SQLiteConnection
    {
        public ProxySQLiteConnection(string databasePath, string password)
            : base(databasePath)
        {
            SetKey(password);
        }
    }
}
