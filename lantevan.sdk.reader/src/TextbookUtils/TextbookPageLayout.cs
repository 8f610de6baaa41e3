/*
 * A two-valued layout choice, where Single is the default zero value.
 */
using System;

namespace lantevan.sdk.reader.TextbookUtils
{
    public enum TextbookPageLayout
    {
        Single,
        Double
    }
}
