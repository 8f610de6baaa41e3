/*
 * Plain data holder for an identifier, a zip file string, a preview image string and a WPF Rect,
 * with no change notification.
 */
using SELMELIO.Models;
using Newtonsoft.Json;
using System.Windows;

namespace lantevan.sdk.models
{
    /// <summary>
    /// 创建模板并保存
    /// </summary>
    public class PDFEditDataModel
    {
        /// 创建模板并保存Type
        public const string Type_PDFEditResultModel = "PDFEditResultModel";
        public string TypeIdentity
        {
            // Built from typeof rather than GetType, so a subclass would still report this class's
            // full name.
            get { return typeof(PDFEditDataModel).FullName; }
        }

        public string Uid { get; set; }
        public string ZipFile { get; set; }
         /// 预览图
        public string PreviewImg { get; set;}
         public Rect Rect { get; set; }
    }
}
