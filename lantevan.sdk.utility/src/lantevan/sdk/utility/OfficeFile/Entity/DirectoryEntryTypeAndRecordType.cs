/*
 * Enums that give names to fixed byte and uint codes for directory entries and records, each
 * member with an explicit value.
 */
namespace lantevan.sdk.utility.OfficeFile.Entity
{
    public enum DirectoryEntryType : byte
    {
        Stream = 2,
        Storage = 1,
        Invalid = 0,
        Root = 5
    }
    public enum RecordType : uint
    {
        /// <summary>
        /// Values mix decimal and hex, and DocumentContainer's 1000 is 0x3E8. A cast from a uint
        /// with no matching member stays an unnamed value rather than becoming Unknown.
        /// </summary>
        Unknown = 0,
        DocumentContainer = 1000,
        ListWithTextContainer = 0xff0,
        PersistAtom = 0x3f3,
        TextHeaderAtom = 0xf9f,
        EndDocumentAtom = 0x3ea,
        MainMasterContainer = 0x3f8,
        DrawingContainer = 0x40c,
        SlideContainer = 0x3ee,
        HeadersFootersContainer = 0xfd9,
        SlideAtom = 0x3ef,
        NotesContainer = 0x3f0,
        TextCharsAtom = 0xfa0,
        TextBytesAtom = 0xfa8,
        CString = 0xfba
    }
}
