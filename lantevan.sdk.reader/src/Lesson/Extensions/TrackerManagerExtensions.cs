/*
 * Adds a KeyPoint extension on ITracker that takes a LessonKeyPoint and an optional text. Also
 * holds a helper that describes the code location two stack frames above it.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.Utilities;
using lantevan.sdk.reader.Enums;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    public static class TrackerManagerExtensions
    {
        private static string InvokerContent()
        {
            try
            {
                // Frame 0 is this method, frame 1 its caller and frame 2 the caller's caller. The
                // line reads 0 without debug symbols, and any exception yields an empty string.
                StackFrame stackFrame = new StackTrace().GetFrame(2);
                MethodBase methodBase = stackFrame.GetMethod();
                string className = methodBase.ReflectedType.Name;
                return $"Native Offset:{stackFrame.GetNativeOffset()};\tLine:{stackFrame.GetFileLineNumber()};\tClassName:{className};\tMethodName:{methodBase.Name}";
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static void KeyPoint(this ITracker tracker, LessonKeyPoint key,
            string passive=null
            )
        {
        }
    }
}
