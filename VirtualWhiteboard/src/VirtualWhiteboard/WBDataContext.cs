/*
 * Gives any code one shared, statically created view model, pen control, helper and focus flag.
 */
using VirtualWhiteboard.Model.Control;
using VirtualWhiteboard.ViewModels;
using System.Windows.Interop;

namespace VirtualWhiteboard
{
    public class WBDataContext
    {
        public static ViewModel viewModel = new ViewModel();

        public static PenColorAndSizeSetControl penColorAndSizeSet = new PenColorAndSizeSetControl();

        /// <summary>
        /// Stays null until some code assigns it, unlike the fields created here.
        /// </summary>
        public static EraserSizeControl eraserSizeControl;

        public static HelperMethod helperMethod = new HelperMethod();

        public static bool IsFocusing = true;
    }
}
