using System;

namespace SELMELIO.DragHelper
{
	/// <summary>
	/// Represents a data dropping event that is raised from a drag source.
	/// </summary>
	[Obsolete("Instead, use the Dragged event.")]
	public class DragSourceDroppedEventArgs : DragSourceDraggedEventArgs
	{ }
}
