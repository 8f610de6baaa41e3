using System;
using System.Runtime.InteropServices;

namespace SELMELIO.Player.Web
{
    /// <summary>
    /// Exposed to COM so an embedded web page can call these methods by name (through
    /// XCMessageHandler in the browser); each hands the call on to the player that set the
    /// matching action.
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

        /// <summary>页码改变</summary>
        public Action<string> PageNumChanged { get; set; }

        /// <summary>加载完成: document type and page count</summary>
        public Action<int, int> LoadFinished { get; set; }

        /// <summary>激活窗口</summary>
        public Action Activated { get; set; }

        /// <summary>保存几何画板</summary>
        public Action<string, string> GGBSaved { get; set; }

        /// <summary>保存科目数据</summary>
        public Action<string> SubjectSaved { get; set; }

        /// <summary>签名链接</summary>
        public Action<string> SignUrlRequested { get; set; }

        public void pptPageNum(string pagenum)
        {
            PageNumChanged?.Invoke(pagenum);
        }

        public void loadFinish(int type, int pageCount)
        {
            LoadFinished?.Invoke(type, pageCount);
        }

        public void activateWin()
        {
            Activated?.Invoke();
        }

        public void wordPageNum(string pagenum)
        {
            PageNumChanged?.Invoke(pagenum);
        }

        /// <summary>
        /// pdf的pagePageNum
        /// </summary>
        /// <param name="pagenum"></param>
        public void pdfPageNum(string pagenum)
        {
            PageNumChanged?.Invoke(pagenum);
        }

        /// <summary>
        /// 保存图片与几何画板
        /// </summary>
        /// <param name="ggbBase64"></param>
        /// <param name="pngBase64"></param>
        public void SaveGGB(string ggbBase64, string pngBase64)
        {
            GGBSaved?.Invoke(ggbBase64, pngBase64);
        }

        /// <summary>
        /// 保存科目数据
        /// </summary>
        /// <param name="jsonData">jsonData</param>
        public void lantevanSubjectSave(string jsonData)
        {
            SubjectSaved?.Invoke(jsonData);
        }

        /// <summary>
        /// 新增展示签名的链接.
        /// </summary>
        /// <param name="url"></param>
        public void GetSignaurl(string url)
        {
            SignUrlRequested?.Invoke(url);
        }
    }
}
