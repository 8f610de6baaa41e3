using System;
using System.Windows;

namespace RisCaptureLib
{
    /// <summary>
    /// Lets the user pick part of the screen and what to do with it.
    /// </summary>
    public class ScreenCaputre
    {
        public event EventHandler<ScreenCaputredEventArgs> ScreenCaputred;

        public event EventHandler ScreenCaputreCancelled;

        /// <summary>
        /// Freezes the primary screen and shows it full screen with a selection of defaultSize in
        /// its centre, which the user drags anew or moves; the buttons under it, or Esc, end it.
        /// With no choice within timeOutSeconds it is cancelled.
        /// </summary>
        public void StartCaputre(int timeOutSeconds, Size? defaultSize)
        {
            var window = new CaptureWindow(timeOutSeconds, defaultSize);
            window.Captured += (s, e) => ScreenCaputred?.Invoke(this, e);
            window.Cancelled += (s, e) => ScreenCaputreCancelled?.Invoke(this, e);
            window.Show();
            window.Activate();
        }
    }
}
