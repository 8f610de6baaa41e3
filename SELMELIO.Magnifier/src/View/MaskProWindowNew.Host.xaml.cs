using System;
using System.Windows;
using SELMELIO.Models;

namespace SELMELIO.Magnifier.SpotLight.View
{
    /// <summary>
    /// What the reader (the host) hands the paged mask window and reads back from it.
    /// </summary>
    public partial class MaskProWindowNew
    {
        /// <summary>
        /// When set, closing the window calls it instead of closing; the host restores the page and
        /// then closes the window.
        /// </summary>
        public EventHandler DialogClosed;

        /// <summary>
        /// The document last saved (the one handed to SaveAction).
        /// </summary>
        public FillRectDataRoot FillRect { get; set; }

        /// <summary>
        /// The page resource the window shows (for usage statistics).
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// The id of the saved document.
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// The page's scroll offsets in the reader when the window was opened.
        /// </summary>
        public double PageScrollX { get; set; }

        public double PageScrollY { get; set; }

        public bool IsDygjLazyInit { get; set; }

        public bool isShowMaskGridLinesWhenInit { get; set; }

        /// <summary>
        /// The reader window that opened this one.
        /// </summary>
        public Window ReferWin { get; set; }
    }
}
