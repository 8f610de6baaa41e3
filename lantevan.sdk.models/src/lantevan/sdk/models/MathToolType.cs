/*
 * Pairs a numeric tool type with a caption. A new instance starts as type 1 with the preset
 * caption string, and either value can be overwritten freely.
 */
using System;

namespace lantevan.sdk.models
{
    public class MathToolType
    {
        private int _Type = 1;
        /// <summary>
        /// 工具的类型
        /// </summary>
        public int Type
        {
            get { return _Type;}
            set { _Type = value; }
        }
        private string _caption = "字母式";
        /// <summary>
        /// 说明
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

     
    }
}
