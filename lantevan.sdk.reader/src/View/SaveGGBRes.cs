/*
 * A delegate returning a bool and two strings; its pngBase64 argument may be omitted.
 */
using System;

namespace lantevan.sdk.reader.View
{
    public delegate Tuple<bool,string,string> SaveGGBRes(string ggbBase64,string title,string resId,string savePath, string pngBase64 = "");
}
