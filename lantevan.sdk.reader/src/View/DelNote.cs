/*
 * A void delegate that takes a page number and an id string.
 */
using System.Windows;

namespace lantevan.sdk.reader.View
{
    public delegate void DelNote(int nPageNum, string id);
}
