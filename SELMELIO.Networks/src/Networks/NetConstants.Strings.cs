namespace SELMELIO.Networks
{
    public abstract partial class NetConstants
    {
        /// <summary>
        /// Stand-in for the obfuscator's hidden string table, which is not in the code: it decodes
        /// nothing and gives each id a placeholder name, not the original text.
        /// </summary>
        private static object LoadResourceString(int id)
        {
            return "selmelio_res" + id;
        }
    }
}
