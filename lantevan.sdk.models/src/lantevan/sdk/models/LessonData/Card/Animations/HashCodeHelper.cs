namespace lantevan.sdk.models.LessonData.Card.Animations
{
    /// <summary>
    /// Combines the hash codes of several values into one.
    /// </summary>
    internal static class HashCodeHelper
    {
        internal static int CombineHashCodes(params object[] values)
        {
            unchecked
            {
                int hash = 17;
                foreach (var value in values)
                    hash = hash * 31 + (value == null ? 0 : value.GetHashCode());
                return hash;
            }
        }
    }
}
