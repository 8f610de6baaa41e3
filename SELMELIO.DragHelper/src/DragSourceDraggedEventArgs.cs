using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;


namespace SELMELIO.DragHelper
{
	/// <summary>
	/// Represents a data draggedEventArgs event that is raised from a drag source.
	/// </summary>
	public class DragSourceDraggedEventArgs : DragSourceEventArgsBase
	{
		/// <summary>
		/// Every getter except FinalEffects reads through this context on each call. Nothing is
		/// cached in the event args, so a value reflects whatever the context holds when it is
		/// read.
		/// </summary>
		private IDragSourceDraggedEventArgsContext _context;
		/// <summary>
		/// FinalEffects is the only value stored on the args themselves rather than taken from the
		/// context.
		/// </summary>
		private DragDropEffects _finalEffects;

		protected DragSourceDraggedEventArgs()
		{
		}

		internal DragSourceDraggedEventArgs(IDragSourceDraggedEventArgsContext context, DragDropEffects finalEffects)
		{
			this._context = context;
			this.FinalEffects = finalEffects;
		}

		/// <summary>
		/// Gets the allowed effects of the operation in process.
		/// </summary>
		public DragDropEffects AllowedEffects
		{
			get
			{
				// DragDropEffects is a flags enumeration, so this may combine several effects,
				// such as Copy and Move.
				return this._context.AllowedEffects;
			}
		}

		/// <summary>
		/// Gets the data to be dragged.
		/// </summary>
		public object Data
		{
			get
			{
				return this._context.Data;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the built in visual feedback is allowed to display
		/// visual visualFeedback.
		/// </summary>
		public bool IsAutoVisualFeedbackAllowed
		{
			get
			{
				return this._context.IsAutoVisualFeedbackAllowed;
			}
		}

		/// <summary>
		/// Gets the element that will act as visual visualFeedback to represent the data being
		/// dragged.
		/// </summary>
		public object VisualFeedback
		{
			// This may be a Visual or any other object. VisualFeedbackTemplate and
			// VisualFeedbackTemplateSelector only come into play for the non-Visual case.
			get { return this._context.VisualFeedback; }
		}

		/// <summary>
		/// Gets the data template used to display visual visualFeedback if VisualFeedback is
		/// not a Visual instance. Otherwise, null.
		/// </summary>
		public DataTemplate VisualFeedbackTemplate
		{
			get
			{
				return this._context.VisualFeedbackTemplate;
			}
		}

		/// <summary>
		/// Gets the data template selector that will be used to dynamically select a data
		/// template based on the data type of the object to be dragged.
		/// </summary>
		public DataTemplateSelector VisualFeedbackTemplateSelector
		{
			get
			{
				return this._context.VisualFeedbackTemplateSelector;
			}
		}

		/// <summary>
		/// Gets the data context of the visual visualFeedback element, if VisualFeedback
		/// is a framework element.
		/// </summary>
		public object VisualFeedbackDataContext
		{
			get
			{
				return this._context.VisualFeedbackDataContext;
			}
		}

		/// <summary>
		/// Gets the offset that should be applied to the visual visualFeedback.
		/// </summary>
		public Point VisualFeedbackOffset
		{
			get
			{
				return this._context.VisualFeedbackOffset;
			}
		}

		/// <summary>
		/// Gets the opacity (0-1) of the visual visualFeedback.
		/// </summary>
		public double VisualFeedbackOpacity
		{
			get
			{
				return this._context.VisualFeedbackOpacity;
			}
		}

		/// <summary>
		/// Gets the visibility of the visual visualFeedback.
		/// </summary>
		public Visibility VisualFeedbackVisibility
		{
			get
			{
				return this._context.VisualFeedbackVisibility;
			}
		}

		/// <summary>
		/// Gets the width of the visual visualFeedback.
		/// </summary>
		public double VisualFeedbackWidth
		{
			get
			{
				return this._context.VisualFeedbackWidth;
			}
		}

		/// <summary>
		/// Gets the height of the visual visualFeedback.
		/// </summary>
		public double VisualFeedbackHeight
		{
			get
			{
				return this._context.VisualFeedbackHeight;
			}
		}

		/// <summary>
		/// Gets the minimum width of the visual visualFeedback.
		/// </summary>
		public double VisualFeedbackMinWidth
		{
			// The minimum and maximum sizes are passed through unchanged. This class does not
			// check them against VisualFeedbackWidth and VisualFeedbackHeight.
			get
			{
				return this._context.VisualFeedbackMinWidth;
			}
		}

		/// <summary>
		/// Gets the minimum height of the visual visualFeedback.
		/// </summary>
		public double VisualFeedbackMinHeight
		{
			get
			{
				return this._context.VisualFeedbackMinHeight;
			}
		}

		/// <summary>
		/// Gets the maximum width of the visual visualFeedback.
		/// </summary>
		public double VisualFeedbackMaxWidth
		{
			get
			{
				return this._context.VisualFeedbackMaxWidth;
			}
		}

		/// <summary>
		/// Gets the maximum height of the visual visualFeedback.
		/// </summary>
		public double VisualFeedbackMaxHeight
		{
			get
			{
				return this._context.VisualFeedbackMaxHeight;
			}
		}

		/// <summary>
		/// Gets the effects that will be applied at the end of the drag drop operation.
		/// </summary>
		public DragDropEffects FinalEffects
		{
			get { return this._finalEffects; }
			// The setter is private, so event handlers can read FinalEffects but cannot change it.
			// The obsolete DragSourceDroppedEventArgs inherits this same read-only behaviour.
			private set { this._finalEffects = value; }
		}
	}
}
