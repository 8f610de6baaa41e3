using System.Windows;

namespace lantevan.sdk.reader.View
{
    /// <summary>Asks the host to create a sharing group from the new-resource window (its owner).</summary>
    public delegate void CreateGroupData(Window owner);
}
