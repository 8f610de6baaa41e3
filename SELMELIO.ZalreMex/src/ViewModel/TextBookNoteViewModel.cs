/*
 * Shows and deletes a user's notes for one textbook. InitNote loads the notes from local storage
 * and fills LstNotes, which is non-null afterwards; DelNote removes SelectNote first from the
 * server, then from local storage and from the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Utilities;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class TextBookNoteViewModel : BaseModel
    {
        #region 变量

        private UserResourceModel mSelectNote = null;
        private ObservableCollection<UserResourceModel> mlstNotes = null;
        #endregion

        #region 属性
        public UserResourceModel SelectNote
        {
            get
            {
                return mSelectNote;
            }
            set
            {
                mSelectNote = value;
                this.OnPropertyChanged(() => this.SelectNote);
            }
        }

        public ObservableCollection<UserResourceModel> LstNotes
        {
            get
            {
                return mlstNotes;
            }
            set
            {
                mlstNotes = value;
                this.OnPropertyChanged(() => this.LstNotes);
            }
        }
        #endregion
        /// <summary>
        /// 初始化条目数据
        /// </summary>
        public void InitNote(string strTbID, string userid)
        {
            UserResourceDataAccess userResourcDac = new UserResourceDataAccess();
            // Fetches this book and user's notes for the subject-type constant; a null result
            // leaves an empty collection.
            UserResourceModelList lstPpts = userResourcDac.GetAllNotesByTbIdAndUserID(strTbID, userid, PptConst.RESOURCE_SUBJECT_TYPE_Y);
    
            if (lstPpts != null)
            {
                // 仅显示幻灯片笔记
                List<UserResourceModel> lstPptTemp = lstPpts.Where(p => p.PageNum > 1000 && p.PageNum < 2000).ToList();

                // 显示课件笔记
                List<UserResourceModel> lstPptTemp1 = lstPpts.Where(p => p.PageNum > 0 && p.PageNum < 1000).ToList();

                // 仅显示视频笔记
                List<UserResourceModel> lstPptTemp2 = lstPpts.Where(p => p.PageNum > 3000 && p.PageNum < 4000).ToList(); ;
                
                // The PageNum ranges are exclusive, so notes at 0, 1000, 2000 through 3000, or
                // 4000 and above are dropped; the list holds slide notes (1001–1999) first, then
                // courseware (1–999), then video (3001–3999).
                List<UserResourceModel> list = new List<UserResourceModel>();
                if (lstPptTemp != null)
                {
                    list.AddRange(lstPptTemp);
                }
                if (lstPptTemp1 != null)
                {
                    list.AddRange(lstPptTemp1);
                }
                if (lstPptTemp2 != null)
                {
                    list.AddRange(lstPptTemp2);
                }
                // A new collection is assigned so the setter raises a property change for
                // LstNotes.
                this.LstNotes = new ObservableCollection<UserResourceModel>(list);
            }
            else
            {
                this.LstNotes = new ObservableCollection<UserResourceModel>();
            }
        }
        /// <summary>
        /// 删除笔记
        /// </summary>
        public void DelNote()
        {
            try
            {
                // The server delete goes first; any exception is only logged, so the local delete
                // below still runs even if the request fails.
                WebRequestHelper.WebSubmitDataRequest(String.Format(UrlConsts.USER_NOTE,SelectNote.ID));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("删除笔记eroor:" + ex.ToString());
            }
            UserResourceDataAccess userResourcDac = new UserResourceDataAccess();
            // SelectNote must be non-null; its record is removed from local storage by ID.
            userResourcDac.TrueDelUserResources(SelectNote.ID);
            if (LstNotes.Contains(SelectNote))
            {
                LstNotes.Remove(SelectNote);
            }
        }
    }
}
