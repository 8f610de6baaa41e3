
namespace SELMELIO.SelvaRa.Model
{
	/// <summary>
	/// Not mapped by JSON attributes, so property names are used as they stand.
	/// </summary>
	public class ResCommonNameResult
    {      
        /// <summary>
        /// 文件夹名称
        /// </summary>
        public string TxtName { get; set; }

        /// <summary>
        /// 自定义文件夹的地址
        /// </summary>
        public string CommonPath { get; set; }      
    }
}
