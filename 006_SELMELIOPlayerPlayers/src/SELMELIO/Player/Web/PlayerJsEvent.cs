using System.Runtime.InteropServices;

namespace SELMELIO.Player.Web
{
    /// <summary>
    /// Exposed to COM so an embedded web page can call these methods by name; each body is empty,
    /// so such calls currently have no effect.
    /// </summary>
    [ComVisible(true)]
    public class PlayerJsEvent
    {
        /// <summary>
        /// Separator strings kept as public constants so callers that split combined messages use
        /// the same tokens.
        /// </summary>
        public const string mSepFunc = "??<*>()??";
        public const string mSepParam = "&&<*>&&";
        public const string SELMELIO_PRODUCT_NAME_TEACHER_PLAYER = "Lantevan_Player";

        public void pptPageNum(string pagenum)
        {

        }

        public void loadFinish(int type, int pageCount)
        {
        }

        public void activateWin()
        {


        }

        public void wordPageNum(string pagenum)
        {

        }

        /// <summary>
        /// pdf的pagePageNum
        /// </summary>
        /// <param name="pagenum"></param>
        public void pdfPageNum(string pagenum)
        {

        }

        /// <summary>
        /// 保存图片与几何画板
        /// </summary>
        /// <param name="ggbBase64"></param>
        /// <param name="pngBase64"></param>
        public void SaveGGB(string ggbBase64, string pngBase64)
        {

        }

        /// <summary>
        /// 保存科目数据
        /// </summary>
        /// <param name="jsonData">jsonData</param>
        public void lantevanSubjectSave(string jsonData)
        {

        }

        /// <summary>
        /// 新增展示签名的链接.
        /// </summary>
        /// <param name="url"></param>
        public void GetSignaurl(string url)
        {

        }
    }
}
