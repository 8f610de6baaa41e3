using System;
using SELMELIO.Models;

namespace lantevan.sdk.models.Textbooks
{
    /// <summary>
    /// A book of the local textbook table with its activation details (null where the table
    /// keeps none).
    /// </summary>
    public class TextBookInfoEntity : TextBookInfoModel
    {
        public bool IsInStore { get; set; }

        public bool IsNew { get; set; }

        public bool IsActivated { get; set; }

        public string BookCover { get; set; }

        public string BookType { get; set; }

        public string Edition { get; set; }

        public string Semester { get; set; }

        public string Volume { get; set; }

        public string VolumeName { get; set; }

        public string Subject { get; set; }

        public string SubjectName { get; set; }

        public string GradeCode { get; set; }

        public string GradeName { get; set; }

        public string Data_Version { get; set; }

        public DateTime? ActivationDate { get; set; }

        public DateTime? ActivationEndDate { get; set; }
    }
}
