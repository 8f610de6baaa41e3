namespace Student
{
    /// <summary>
    /// What a task page sends with openbook: the book and page to open, and the task it belongs to.
    /// </summary>
    public class TeachInfoModel
    {
        public string BookID { get; set; }

        public string Page { get; set; }

        public string taskId { get; set; }

        public string classId { get; set; }

        public string taskChildId { get; set; }
    }
}
