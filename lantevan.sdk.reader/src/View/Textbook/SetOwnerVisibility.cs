/*
 * A delegate passing a WPF Visibility value: Visible, Hidden or Collapsed.
 */
using System.Windows;

namespace lantevan.sdk.reader.View.Textbook
{
    public delegate void SetOwnerVisibility(Visibility state);
}
