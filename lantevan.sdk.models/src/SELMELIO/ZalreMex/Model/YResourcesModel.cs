using SELMELIO.Models;

namespace SELMELIO.ZalreMex.Model
{
    /// <summary>
    /// 教材资源: a row of the resources table, or an embedded ("Ys") resource of a page read from
    /// TeachingBookResource, whose module type and content path fill Ex_ysType and FilePath.
    /// </summary>
    public class YResourcesModel : ResourcesModel
    {
        /// <summary>
        /// 内嵌资源类别（阅读、笔记、绘制、文件、补充、题）
        /// </summary>
        public string Ex_ysType { get; set; }

        public string ModuleType
        {
            get { return Ex_ysType; }
            set { Ex_ysType = value; }
        }

        public string ContentPath
        {
            get { return FilePath; }
            set { FilePath = value; }
        }

        public int PageNumber
        {
            get { return PageNum; }
            set { PageNum = value; }
        }

        public string Content { get; set; }

        public string Type { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public string ImagePath { get; set; }

        public string ImageDesc { get; set; }

        public string DefinitionPath { get; set; }
    }
}
