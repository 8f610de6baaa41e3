/*
 * Data classes for journal version records: an id, periodical and resource version numbers, and an
 * isLocal flag defaulting to true.
 */
namespace lantevan.sdk.journal.ViewModel
{
    public class JournalVersionRoot
    {
        public JournalVersion[] Property1 { get; set; }
    }

    public class JournalVersion
    {
        public string id { get; set; }

        public int periodical_vertion { get; set; }

        public int resources_vertion { get; set; }

        public bool isLocal { get; set; } = true;
    }
}
