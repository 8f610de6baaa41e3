namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// The table of hidden strings that resource editing reads by number. The strings are hidden in
    /// the code and nothing here decodes them: each number gives the placeholder
    /// "selmelio_magic&lt;number&gt;" (README, Hidden strings).
    /// </summary>
    public class MagicStringHepler
    {
        public static MagicStringHepler Instance { get; } = new MagicStringHepler();

        public string GetString(int id)
        {
            return "selmelio_magic" + id;
        }
    }
}
