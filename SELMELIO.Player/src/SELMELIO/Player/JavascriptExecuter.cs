using SELMELIO.Player.CefWebPlayer;

namespace SELMELIO.Player
{
    /// <summary>
    /// The players' page scripts.
    /// </summary>
    public static class JavascriptExecuter
    {
        /// <summary>
        /// Forgets the bound viewer page, once its player is gone.
        /// </summary>
        public static void Clear()
        {
            ScriptRunner.Clear();
        }
    }
}
