namespace lantevan.Brivenex.Common
{
    /// <summary>
    /// 课件模块的页面
    /// </summary>
    public class AppType
    {
        /// <summary>
        /// The key under which a list remembers the user's chapter (the shared lists read it as
        /// DesktopProductIDEnum.教学学习课件).
        /// </summary>
        public enum Type
        {
            teacher_shared_course_ware_list = 1006
        }
    }
}
