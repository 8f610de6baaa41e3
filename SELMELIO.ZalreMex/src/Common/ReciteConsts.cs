/*
 * Holds the main process name as one shared read-only value.
 */
namespace SELMELIO.ZalreMex.Common
{
    public class ReciteConsts
    {
        public static readonly string SELMELIO_MAIN_PROCESS_NAME = "ZalreMex";
    }
}
