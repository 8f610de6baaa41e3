/*
 * Forwards diagnostic messages and exceptions to Debugger.Write only while one process-wide static
 * flag is on, and otherwise silently drops them.
 */
using System;

namespace SELMELIO.DataAnalytics.Debugging
{
    class DebugTracer
    {
        #region Private Fields
        static bool isDebuggerEnabled;
        #endregion

        #region Internal Properties
        /// <summary>
        /// Starts false, so nothing is written until a caller sets it.
        /// </summary>
        internal static bool IsDebuggerEnabled
        {
            get
            {
                return isDebuggerEnabled;
            }
            set
            {
                isDebuggerEnabled = value;
            }
        }
        #endregion

        #region Public Methods
        internal static void Write(Object message)
        {
            if (IsDebuggerEnabled)
            {
                Debugger.Write(message);
            }
        }

        /// <summary>
        /// Takes the same path as Write, and the exception object is passed on unchanged.
        /// </summary>
        internal static void LogException(Object ex)
        {
            if (IsDebuggerEnabled)
            {
                Debugger.Write(ex);
            }
        }
        #endregion
    }
}
