using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.DragHelper
{
    /// <summary>
    /// Provides data for the DragSource.GiveFeedback attached event.
    /// </summary>
    public class DragSourceGiveFeedbackEventArgs : DragSourceEventArgsBase
    {
        #region Declarations

        /// <summary>
        /// The context and the native event args are held separately: drag data and preview
        /// settings come from the context's data object, while effects and cursor choice come from
        /// the WPF event args.
        /// </summary>
        private IDragSourceGiveFeedbackEventArgsContext _context;
        /// <summary>
        /// Only read or written through the properties below, so its lifetime matches the WPF
        /// GiveFeedback event being wrapped.
        /// </summary>
        private GiveFeedbackEventArgs _giveFeedbackEventArgs;

        #endregion Declarations

        internal DragSourceGiveFeedbackEventArgs(IDragSourceGiveFeedbackEventArgsContext context)
        {
            _context = context;
            _giveFeedbackEventArgs = context.GiveFeedbackEventArgs;
        }

        #region Properties

        /// <summary>
        /// Gets the valid, original drag drop effects allowed.
        /// </summary>
        public DragDropEffects AllowedEffects
        {
            // Taken from the data object rather than the event args, so it keeps the effects fixed
            // when the drag began, even if a target narrows them.
            get { return _context.DataObject.AllowedEffects; }
        }

        /// <summary>
        /// Gets the data object that is being dragged.
        /// </summary>
        public object Data
        {
            get { return _context.DataObject.Data; }
        }

        /// <summary>
        /// Gets the drag drop effect that is yet to be chosen.
        /// </summary>
        public DragDropEffects Effects
        {
            // Read only here; the effect is decided by drop targets, and this event only reports
            // it for feedback.
            get { return _giveFeedbackEventArgs.Effects; }
        }

        /// <summary>
        /// Gets or sets whether default drag drop cursors are used.
        /// </summary>
        public bool UseDefaultCursors
        {
            get { return _giveFeedbackEventArgs.UseDefaultCursors; }
            // Setting this to false passes through to the WPF args and tells WPF that the handler
            // supplies its own cursor for this feedback round.
            set { _giveFeedbackEventArgs.UseDefaultCursors = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to use auto generated visual feedback.
        /// </summary>
        public bool IsAutoVisualFeedbackAllowed
        {
            get
            {
                // Stored on the shared data object, not on these args, so a value set here
                // persists into later GiveFeedback and QueryContinueDrag events of the same drag.
                return _context.DataObject.IsAutoVisualFeedbackAllowed;
            }
            set
            {
                _context.DataObject.IsAutoVisualFeedbackAllowed = value;
            }
        }

        /// <summary>
        /// Gets or sets the visual presenter that represents the
        /// item being dragged.
        /// </summary>
        public object VisualFeedback
        {
            get
            {
                // All preview settings below are attached values on the data object, so every
                // event args instance for one drag reads and writes the same state.
                return GetVisualFeedback(_context.DataObject);
            }
            set
            {
                SetVisualFeedback(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the data template defining the visual
        /// presentation of the object being dragged.
        /// </summary>
        public DataTemplate VisualFeedbackTemplate
        {
            get
            {
                return GetVisualFeedbackTemplate(_context.DataObject);
            }
            set
            {
                // A template set here is stored alongside any selector; which of the two wins is
                // decided by the code that builds the preview.
                SetVisualFeedbackTemplate(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the data template selector for selecting
        /// the visual presenter of the object being dragged.
        /// </summary>
        public DataTemplateSelector VisualFeedbackTemplateSelector
        {
            get
            {
                return GetVisualFeedbackTemplateSelector(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackTemplateSelector(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the data context of the visual presenter
        /// of object being dragged.
        /// </summary>
        public object VisualFeedbackDataContext
        {
            get
            {
                return GetVisualFeedbackDataContext(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackDataContext(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the offset of the visual presenter of
        /// the object being dragged.
        /// </summary>
        public Point VisualFeedbackOffset
        {
            get
            {
                // The offset is kept as a Point on the data object, so a change applies to every
                // later position update of the preview.
                return GetVisualFeedbackOffset(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackOffset(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the visual presenter of
        /// the object being dragged.
        /// </summary>
        public double VisualFeedbackOpacity
        {
            get
            {
                // Passed straight through without clamping; any range handling is left to the
                // preview element that consumes it.
                return GetVisualFeedbackOpacity(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackOpacity(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the visual presenter
        /// of the object being dragged.
        /// </summary>
        public Visibility VisualFeedbackVisibility
        {
            get
            {
                // Hiding the preview this way keeps its settings on the data object, so setting it
                // visible again restores the same preview.
                return GetVisualFeedbackVisibility(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackVisibility(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the visual presenter of
        /// the object being dragged.
        /// </summary>
        public double VisualFeedbackWidth
        {
            get
            {
                return GetVisualFeedbackWidth(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackWidth(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the height of the visual presenter of
        /// the object being dragged.
        /// </summary>
        public double VisualFeedbackHeight
        {
            get
            {
                return GetVisualFeedbackHeight(_context.DataObject);
            }
            set
            {
                // Explicit size and the min/max limits are stored independently; no check here
                // keeps min below max or size within them.
                SetVisualFeedbackHeight(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the min width of the visual presenter of
        /// the object being dragged.
        /// </summary>
        public double VisualFeedbackMinWidth
        {
            get
            {
                return GetVisualFeedbackMinWidth(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackMinWidth(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the min height of the visual presenter of
        /// the object being dragged.
        /// </summary>
        public double VisualFeedbackMinHeight
        {
            get
            {
                return GetVisualFeedbackMinHeight(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackMinHeight(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the max width of the visual presenter of
        /// the object being dragged.
        /// </summary>
        public double VisualFeedbackMaxWidth
        {
            get
            {
                return GetVisualFeedbackMaxWidth(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackMaxWidth(_context.DataObject, value);
            }
        }

        /// <summary>
        /// Gets or sets the max height of the visual presenter of
        /// the object being dragged.
        /// </summary>
        public double VisualFeedbackMaxHeight
        {
            get
            {
                return GetVisualFeedbackMaxHeight(_context.DataObject);
            }
            set
            {
                SetVisualFeedbackMaxHeight(_context.DataObject, value);
            }
        }

        #endregion Properties
    }
}
