/*
 * Carries a few values about a resource selection between pieces of UI code as plain get/set
 * properties with no validation. The booleans start false, and the strings and the list start
 * null.
 */
using System;
using System.Collections.Generic;


namespace SELMELIO.ZalreMex.Paramter
{
    public class MyResourceParamter
    {
        private Boolean m_bIsInnerFlg;
        private String m_isplayName;
        private Boolean m_bIsDrag;
        private List<String> m_chapteID;
        private String m_bookId;
        public bool IsInnerFlg
        {
            get { return m_bIsInnerFlg; }
            set { m_bIsInnerFlg = value; }
        }
        //班级显示名称
        public string DisplayName
        {
            get { return m_isplayName; }
            set { m_isplayName = value; }
        }
        public bool IsDrag
        {
            get { return m_bIsDrag; }
            set { m_bIsDrag = value; }
        }
        /// <summary>
        /// Hands back the stored list itself, so changes a caller makes to it are seen by every
        /// other holder of this object.
        /// </summary>
        public List<String> LstChapteID
        {
            get { return m_chapteID; }
            set { m_chapteID = value; }
        }
        public string BookID
        {
            get { return m_bookId; }
            set { m_bookId = value; }
        }
    }
}
