namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// Action ids the in-reader window logs when one of its resource panels is shown (the name is
    /// the id, as with ActionEnum).
    /// </summary>
    public static class ReaderActionType
    {
        public const string LOAD_RES_M_RES = "LOAD_RES_M_RES";
        public const string LOAD_RES_M_SUBS = "LOAD_RES_M_SUBS";
        public const string LOAD_RES_M_LESSON = "LOAD_RES_M_LESSON";
        public const string LOAD_RES_M_COURSE = "LOAD_RES_M_COURSE";
    }
}
