namespace lantevan.sdk.reader.ViewModel
{
    public partial class CreateResViewModel
    {
        /// <summary>
        /// The file picker's filter (e.g. "word文档|*.doc;*.docx" for a lesson plan); empty offers
        /// every resource type.
        /// </summary>
        public string FileterExt { get; set; }
    }
}
