/*
 * Lists row and column edits for a table, each with a one-character Description attribute.
 */
using System.Windows;
using System.Windows.Controls;

namespace lantevan.sdk.reader.XCard.YateRichEditor.Controls
{
    //表格操作行列选项
    public enum OperationTable
    {
        /// <summary>
        /// The two append members take values 0 and 1, and the two delete members take 2 and 3, in
        /// declaration order.
        /// </summary>
        [System.ComponentModel.Description("\uE7BC")]
        AppendRow,
        [System.ComponentModel.Description("\uE7BF")]
        AppendColumn,
        [System.ComponentModel.Description("\uE7B3")]
        DeleteRow,
        [System.ComponentModel.Description("\uE7B4")]
        DeleteColumn
    } 
}
