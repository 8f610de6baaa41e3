/*
 * Names numbered summary-information properties as uint codes.
 */
namespace lantevan.sdk.utility.OfficeFile.Summary
{
    public enum SummaryInformationType : uint
    {
        Unknown = 0,
        CodePage = 1,
        Title = 2,
        Subject = 3,
        Author = 4,
        Keyword = 5,
        Commenct = 6,
        Template = 7,
        LastAuthor = 8,
        Reversion = 9,
        EditTime = 10,
        /// <summary>
        /// Codes 11 and 17 (0x11) have no member, so casting them yields an unnamed value, not
        /// Unknown.
        /// </summary>
        CreateDateTime = 12,
        LastSaveDateTime = 13,
        PageCount = 14,
        WordCount = 15,
        CharCount = 0x10,
        ApplicationName = 0x12,
        Security = 0x13
    }
}
