/*
 * Carries a book id together with separate lists of chapter ids and chapter names.
 */
using System.Collections.Generic;

namespace SELMELIO.Models
{
    public class LantevanClassChaptersInfo
    {
        public string BookId { get; set; }
        public List<string> ChapterId { get; set; }
        public List<string> ChapterName { get; set; }
    }
}
