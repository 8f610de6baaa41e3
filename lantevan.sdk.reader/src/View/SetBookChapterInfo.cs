/*
 * A delegate receiving five strings packed into one Tuple argument.
 */
using System;

namespace lantevan.sdk.reader.View
{
    public delegate void SetBookChapterInfo(Tuple<string, string, string, string, string> tupleInfo);
}
