using SELMELIO.Models;

namespace lantevan.sdk.models.Textbooks
{
    /// <summary>
    /// An activated book as the device books reply gives it, with its activation dates as text.
    /// </summary>
    public class TextBookInfoResult : TextBookInfoModel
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

        public string ActivationDate { get; set; }

        public string ActivationEndDate { get; set; }
    }
}
