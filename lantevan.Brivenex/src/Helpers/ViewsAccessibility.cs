/*
 * Looks up open WPF windows, or elements in their logical trees, whose DataContext is the very
 * same object as a given one. Both lookups scan Application.Current.Windows and return null when
 * nothing matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace lantevan.Brivenex.Helpers {
    public static class ViewsAccessibility {
        /// <summary>
        /// Object == compares references here, so an equal but distinct data context never matches.
        /// </summary>
        public static T GetCorresponingWindow<T>( this object dataContext ) where T : Window => Application.Current.Windows.OfType<T>().FirstOrDefault( window => window.DataContext == dataContext );
        /// <summary>
        /// The windows themselves are not candidates, only their logical descendants.
        /// </summary>
        public static TElement GetCorresponingElement<TElement>( object dataContext ) where TElement : FrameworkElement => Application.Current.Windows.OfType<Window>().SelectMany( FindLogicalChildren<TElement> ).ToList().FirstOrDefault( p => p.DataContext == dataContext );
        private static IEnumerable<T> FindLogicalChildren<T>( DependencyObject depObj ) where T : DependencyObject {
            if ( depObj is null ) yield break;
            foreach ( var rawChild in LogicalTreeHelper.GetChildren( depObj ) ) {
                // Logical children can be plain content such as strings, which have no tree below
                // them.
                if ( !( rawChild is DependencyObject child ) ) continue;
                if ( child is T element ) {
                    yield return element;
                }
                // Recursion continues below a match, giving depth-first order with parents before
                // nested matches.
                foreach ( var descendant in FindLogicalChildren<T>( child ) ) {
                    yield return descendant;
                }
            }
        }
    }
}
