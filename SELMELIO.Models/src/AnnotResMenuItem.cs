/*
 * Describes one right-click menu entry for an annotation: its display text, an index, and the
 * annotation data it acts on. AnnotContentModel.Menu holds lists of these, so the two types
 * reference each other.
 */
using SELMELIO.Enums;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;

namespace SELMELIO.Models
{
    #region 数据模型

    /// <summary>
    /// 右键菜单数据模型
    /// </summary>
    public class AnnotResMenuItem 
    {
        private string header;

        /// <summary>
        /// Identifies which modify action the entry selects. No range check is made here.
        /// </summary>
        private int index;

        private AnnotContentModel annotContent;

        /// <summary>
        /// 标注修改菜单项名字
        /// </summary>
        public string Header { get => header; set => header = value; }
        /// <summary>
        /// 修改标注菜单项对应的Index
        /// </summary>
        public int Index { get => index; set => index = value; }
        /// <summary>
        /// 标注菜单对应的标注数据
        /// </summary>
        public AnnotContentModel AnnotContent { get => annotContent; set => annotContent = value; }
    }

    #endregion 数据模型
}
