namespace Student.Util.Download.Entity
{
    /// <summary>
    /// One object to move, with where it lives in the object store.
    /// </summary>
    public class BookObject
    {
        public object UserData { get; set; }

        public ObsInfo ObsInfo { get; set; }
    }
}
