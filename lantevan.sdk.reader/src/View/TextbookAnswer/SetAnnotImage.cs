/*
 * A delegate taking a topic resource, an image path, and a nullable bool that allows an unset
 * state.
 */
using SELMELIO.Models;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    public delegate void SetAnnotImage(TopicResourceModel topticRes, string imagePath, bool? isRgiht);
}
