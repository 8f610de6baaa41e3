/*
 * Finds the TreeViewItem for an item at any depth by asking the root generator first, then
 * searching each child container's own generator depth-first. Returns null when no generated
 * container holds the item.
 */
using System.Windows.Controls;

namespace lantevan.sdk.reader.Lesson.Extensions;

public static class TreeViewExtensions
{
    public static TreeViewItem ContainerFromItemRecursive(this ItemContainerGenerator root, TreeView tree, object? item)
    {
        if (root.ContainerFromItem(item) is TreeViewItem container)
        {
            return container;
        }

        foreach (var subItem in root.Items)
        {
            var subContainer = root.ContainerFromItem(subItem) as TreeViewItem;
            var resultContainer = subContainer?.ItemContainerGenerator.ContainerFromItemRecursive(tree, item);
            if (resultContainer != null)
            {
                return resultContainer;
            }
        }

        return null;
    }
}
