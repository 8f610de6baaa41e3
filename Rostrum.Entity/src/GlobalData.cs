using System.Collections.Generic;

namespace Rostrum.Entity
{
    /// <summary>
    /// What the teacher client knows after sign-in, shared by its parts.
    /// </summary>
    public class GlobalData
    {
        /// <summary>
        /// The signed-in user.
        /// </summary>
        public static Account.Account User { get; set; }

        /// <summary>
        /// The signed-in user's local settings.
        /// </summary>
        public static UserSettings CurrentUserSettings { get; set; } = new UserSettings();

        /// <summary>
        /// True while the sign-in window is the one shown; the toolbars clear it.
        /// </summary>
        public static bool IsLoginWindow = true;

        /// <summary>
        /// The teacher has consented to share data with the homework service.
        /// </summary>
        public static bool HWAuthorize;

        /// <summary>
        /// The consent text shown before the homework service opens.
        /// </summary>
        public static string AuthorizeData;

        /// <summary>
        /// The teacher has consented to share data with the partner classroom app.
        /// </summary>
        public static bool IseedAuthorize;

        /// <summary>
        /// The partner classroom app's button is on the toolbar.
        /// </summary>
        public static bool isLikeSeed;

        /// <summary>
        /// The AI lesson assistant's page, from the user's function list.
        /// </summary>
        public static string AIpreparationURL;

        /// <summary>
        /// The AI lesson assistant is open.
        /// </summary>
        public static bool IsOpenAIpreparation;

        /// <summary>
        /// The window handle (as text) of the page that last asked for key hooks.
        /// </summary>
        public static string Hwnd;

        /// <summary>
        /// The window handles (as text) of the pages that asked for key hooks.
        /// </summary>
        public static List<string> Prlist = new List<string>();
    }
}
