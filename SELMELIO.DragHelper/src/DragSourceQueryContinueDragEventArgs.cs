using System;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.DragHelper
{
    /// <summary>
    /// Provides data for the DragSource.QueryContinueDrag attached event.
    /// </summary>
    public class DragSourceQueryContinueDragEventArgs : DragSourceEventArgsBase
    {
        #region Declarations

        /// <summary>
        /// Same split as in the feedback args: drag data and preview settings via the context's
        /// data object, continue-or-cancel state via the WPF event args.
        /// </summary>
        private IDragSourceQueryContinueDragEventArgsContext _context;
        /// <summary>
        /// Wraps the WPF QueryContinueDrag args so handlers can change the action without seeing
        /// the native event.
        /// </summary>
        private QueryContinueDragEventArgs _queryContinueDragEventArgs;

        #endregion Declarations

        internal DragSourceQueryContinueDragEventArgs(IDragSourceQueryContinueDragEventArgsContext context)
        {
            _context = context;
            _queryContinueDragEventArgs = context.QueryContinueDragEventArgs;
        }

        #region Properties

        /// <summary>
        /// Gets the valid, original drag drop effects allowed.
        /// </summary>
        public DragDropEffects AllowedEffects
        {
            // Comes from the data object, so it reports the effects fixed at the start of the
            // drag, not those a target chose.
            get { return _context.DataObject.AllowedEffects; }
        }

        /// <summary>
        /// Gets the data object that is being dragged.
        /// </summary>
        public object Data
        {
            // The same data object instance is returned for every event in one drag, so handlers
            // see one shared payload.
            get { return _context.DataObject.Data; }
        }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        public DragAction Action
        {
            get { return _queryContinueDragEventArgs.Action; }
            // Writing this goes straight into the WPF args; setting Cancel or Drop here decides
            // whether the drag goes on, stops or completes.
            set { _queryContinueDragEventArgs.Action = value; }
        }

        /// <summary>
        /// Gets whether or not the escape key has been pressed.
        /// </summary>
        public bool EscapePressed
        {
            // Read-only; a handler that wants Escape to end the drag must set Action itself based
            // on this value.
            get { return _queryContinueDragEventArgs.EscapePressed; }
        }

        /// <summary>
        /// Gets the mouse button state.
        /// </summary>
        public DragDropKeyStates KeyStates
        {
            // Holds mouse button and modifier key flags together, so tests for one button should
            // mask the flag rather than compare for equality.
            get { return _queryContinueDragEventArgs.KeyStates; }
        }

        /// <summary>
        /// Gets or sets whether or not to use auto generated visual feedback.
        /// </summary>
        public bool IsAutoVisualFeedbackAllowed
        {
            get
            {
                // Shared with the GiveFeedback args through the data object, so turning auto
                // feedback off here also affects feedback events that follow.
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
                // Every preview property reads and writes attached values on the data object, so
                // changes made while querying continuation are seen by later events of the same
                // drag.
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
                // Both a template and a selector can be stored at once; this setter does not clear
                // the other.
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
                // Setting a data context here lets the preview bind to something other than the
                // dragged data, without altering the data itself.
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
                return GetVisualFeedbackOffset(_context.DataObject);
            }
            set
            {
                // The offset is applied relative to the pointer by the preview code and persists
                // until set again.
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
                return GetVisualFeedbackOpacity(_context.DataObject);
            }
            set
            {
                // Stored as given; no clamp to the 0 to 1 range is applied here.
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
                return GetVisualFeedbackVisibility(_context.DataObject);
            }
            set
            {
                // Changing visibility does not clear the other preview settings, so the preview
                // can be hidden and shown again mid drag.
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
                // Size and min/max limits are stored separately with no consistency check, so
                // conflicting values are passed on to layout as they are.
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
