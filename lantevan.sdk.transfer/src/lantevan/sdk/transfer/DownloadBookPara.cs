using System.Net.Security;
using System.Security.Cryptography;
using SELMELIO.Models;
using SELMELIO.Utilities;
using lantevan.sdk.utility;
using lantevan.sdk.models;

namespace lantevan.sdk.transfer
{
    //下载参数对象
    internal class DownloadBookPara
    {
        /// <summary>
        /// 图书Id
        /// </summary>
        public string BookId { get; set; }

        /// <summary>
        /// 下载类型
        /// </summary>
        public int DownloadType { get; set; }

        /// <summary>
        /// 是否下载资源
        /// </summary>
        public bool IsDownloadResource { get; set; }

        /// <summary>
        /// 章节树
        /// </summary>
        public ChaptersModelList ChaptersTree { get; set; }

        /// <summary>
        /// 下载的教材
        /// </summary>
        public TransferTextbookModel textBookModel { get; set; }

        /// <summary>
        /// 是否开始下载
        /// </summary>
        public bool downloadIsStart { get; set; }

        /// <summary>
        /// 下载状态标志(0:开始 2:暂停后继续)
        /// </summary>
        public int StateFlg { get; set; }
    }
}
