// Stand-in for Microsoft.DwayneNeed (not served by any registry here): the decorator that lets WPF
// content overlap a hosted window. Plain: it shows its child as a Decorator does, with no redirection.
using System.Windows.Controls;

namespace Microsoft.DwayneNeed.Interop
{
    public class AirspaceDecorator : Decorator
    {
    }
}
