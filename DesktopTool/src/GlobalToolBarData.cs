/*
 * Holds application-wide static references to the horizontal and vertical toolbars and their view
 * models, plus one slot for an OnlineMsgNav dialog.
 */
using Rostrum.Controls;
using Rostrum.Entity;

namespace DesktopTool
{
    public class GlobalToolBarData
    {
        public static OnlineMsgNav OnlineMsgNavDlg = null;

        public static HorizonToolBar HToolBarInstance
        {
            set
            {
                // Setting a toolbar also caches its DataContext as the view model, so the
                // DataContext must be assigned before the toolbar is stored here. A DataContext of
                // another type leaves the view model null.
                m_HToolBarInstance = value;
                m_HToolBarViewModelInstance = m_HToolBarInstance.DataContext as HorizonToolBarViewModel;
            }
            get
            {
                return m_HToolBarInstance;
            }
        }

        /// <summary>
        /// Read-only: it changes only through the HToolBarInstance setter, and a later DataContext
        /// change on the toolbar is not picked up.
        /// </summary>
        public static HorizonToolBarViewModel HToolBarViewModelInstance
        {
            get
            {
                return m_HToolBarViewModelInstance;
            }
        }

        public static VerticalToolBar VToolBarInstance
        {
            set
            {
                m_VToolBarInstance = value;
                // Same rule as the horizontal toolbar: store the toolbar only after its
                // DataContext is set.
                m_VToolBarViewModelInstance = m_VToolBarInstance.DataContext as VerticalToolBarViewModel;
            }
            get
            {
                return m_VToolBarInstance;
            }
        }

        public static VerticalToolBarViewModel VToolBarViewModelInstance
        {
            get
            {
                return m_VToolBarViewModelInstance;
            }
        }

        //水平工具条实例
        private static HorizonToolBar m_HToolBarInstance = null;
        //水平工具条数据实例
        private static HorizonToolBarViewModel m_HToolBarViewModelInstance = null;

        //垂直工具条实例
        private static VerticalToolBar m_VToolBarInstance = null;
        //垂直工具条数据实例
        private static VerticalToolBarViewModel m_VToolBarViewModelInstance = null;
    }
}
