using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// Device transforms, mouse capture and saving of visuals.
    /// </summary>
    public static class VisualHelper
    {
        /// <summary>
        /// Device pixels to device-independent units for the visual's screen (identity before the
        /// visual is shown).
        /// </summary>
        public static Matrix GetTransformFromDevice(this Visual visual)
        {
            var source = PresentationSource.FromVisual(visual);
            return source?.CompositionTarget?.TransformFromDevice ?? Matrix.Identity;
        }

        /// <summary>
        /// Device-independent units to device pixels for the visual's screen (identity before the
        /// visual is shown).
        /// </summary>
        public static Matrix GetTransformToDevice(Visual visual)
        {
            var source = PresentationSource.FromVisual(visual);
            return source?.CompositionTarget?.TransformToDevice ?? Matrix.Identity;
        }

        /// <summary>
        /// The element's size in device pixels.
        /// </summary>
        public static Size GetAbsoluteWindowSizeFromWindow(FrameworkElement element)
        {
            var matrix = GetTransformToDevice(element);
            return new Size(element.ActualWidth * matrix.M11, element.ActualHeight * matrix.M22);
        }

        /// <summary>
        /// Lets go of a mouse capture left behind inside the element once the buttons are up, so
        /// the next click reaches its target.
        /// </summary>
        public static void CorrectMouseCapture(this UIElement element)
        {
            var captured = Mouse.Captured as DependencyObject;
            if (captured == null || Mouse.LeftButton == MouseButtonState.Pressed)
                return;
            if (captured == element || (captured is Visual v && element.IsAncestorOf(v)))
                Mouse.Capture(null);
        }

        /// <summary>
        /// Writes the bitmap to the stream as PNG.
        /// </summary>
        public static void SaveAsPng(System.Drawing.Bitmap bitmap, Stream stream)
        {
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        /// The element itself or its nearest ancestor of type T (through the visual tree, or the
        /// logical tree where an element has no visual parent); null when there is none.
        /// </summary>
        public static DependencyObject VisualUpwardSearch<T>(this DependencyObject source) where T : DependencyObject
        {
            while (source != null && !(source is T))
            {
                var parent = source is Visual || source is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(source) : null;
                source = parent ?? LogicalTreeHelper.GetParent(source);
            }
            return source;
        }

        /// <summary>
        /// The first descendant of type T whose name is name (any name when name is empty),
        /// searched depth first; null when there is none.
        /// </summary>
        public static T FindFirstVisualChild<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            if (parent == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var element = child as T;
                if (element != null && (string.IsNullOrEmpty(name) || (element as FrameworkElement)?.Name == name))
                    return element;
                var found = FindFirstVisualChild<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Every descendant of type T, searched depth first (an element before its children).
        /// </summary>
        public static List<T> GetChildObjects<T>(DependencyObject parent) where T : DependencyObject
        {
            var list = new List<T>();
            if (parent == null)
                return list;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T element)
                    list.Add(element);
                list.AddRange(GetChildObjects<T>(child));
            }
            return list;
        }
    }
}
