/*
 * Callback that takes one message string and returns a bool to the caller.
 */
namespace SELMELIO.ZalreMex.PackPorts
{
    public delegate bool ShowQuestionMessgae(string strMessage);
}
