namespace lantevan.sdk.reader.Common
{
    /// <summary>The reply of textbook/tById.json: the result code and the book with its dependent components.</summary>
    public class BookRelysRootobject
    {
        public int _APP_RESULT_OPT_CODE { get; set; }

        public BookRelysTextbook textbook { get; set; }
    }

    /// <summary>A book of textbook/tById.json: ex_rely lists the ids of the components it needs, comma-separated.</summary>
    public class BookRelysTextbook
    {
        public string id { get; set; }

        public string ex_rely { get; set; }
    }
}
