using System.Collections.Generic;
using SELMELIO.Models;

namespace lantevan.sdk.models.Textbooks
{
    /// <summary>
    /// Books are the same when their ids are.
    /// </summary>
    public class TextBookEqualityComparer : IEqualityComparer<TextBookInfoModel>
    {
        public bool Equals(TextBookInfoModel x, TextBookInfoModel y)
        {
            if (x == null || y == null)
                return x == y;
            return x.Id == y.Id;
        }

        public int GetHashCode(TextBookInfoModel book)
        {
            return book?.Id?.GetHashCode() ?? 0;
        }
    }
}
