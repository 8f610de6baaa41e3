namespace Student.Entity
{
    /// <summary>
    /// 打开练习传递的的数据
    /// </summary>
    public class OpenBookCompletedModel
    {
        public string classId { get; set; }
        /// <summary>
        /// 单元  chapterId 为 taskChildId  没有用
        /// </summary>
        public string taskChildId { get; set; }

        public string taskId { get; set; }

        /// <summary>
        /// Defaults apply whenever the caller does not set them.
        /// </summary>
        public string actionType { get; set; } = "look_resource";

        public string resourceType { get; set; } = "4";
    }
}
