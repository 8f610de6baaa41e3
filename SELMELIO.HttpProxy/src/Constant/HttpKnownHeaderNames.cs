/*
 * Declares a static class in this namespace that has no members.
 */
namespace SELMELIO.HttpProxy.Constant
{
    static class HttpKnownHeaderNames
    {
    }
}
