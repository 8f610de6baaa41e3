/*
 * Empty holder class with no members.
 */
namespace SELMELIO.DataAnalytics.Utility
{
    class Constants
    {
    }
}
