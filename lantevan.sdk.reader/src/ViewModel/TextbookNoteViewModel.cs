/*
 * Loads and deletes one user's notes for a textbook. InitNote fetches notes from
 * UserResourceDataAccess, then groups, orders and optionally filters them into LstNotes. DelNote
 * removes SelectNote from the server, then from local storage and from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.Logs;
using System.Collections.ObjectModel;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using lantevan.sdk.utility;

namespace lantevan.sdk.reader.ViewModel
{
    public class TextbookNoteViewModel : BaseModel
    {
        private UserResourceModel mSelectNote;
        /// <summary>
        /// 选中的笔记
        /// </summary>
        public UserResourceModel SelectNote
        {
            get
            {
                return mSelectNote;
            }
            set
            {
                mSelectNote = value;
                OnPropertyChanged(() => SelectNote);
            }
        }
        private ObservableCollection<UserResourceModel> mlstNotes;

        /// <summary>
        /// The setter raises a change notification, so views bound to this property see a new
        /// list when it is assigned.
        /// </summary>
        public ObservableCollection<UserResourceModel> LstNotes
        {
            get
            {
                return mlstNotes;
            }
            set
            {
                mlstNotes = value;
                OnPropertyChanged(() => LstNotes);
            }
        }

        public void InitNote(string strTbID, string userid, int[] pageRange = null)
        {
            UserResourceDataAccess dataAccess = new UserResourceDataAccess();
            var d = dataAccess.GetAllNotesByTbIdAndUserID(strTbID, userid, "1");
            if (d != null)
            {
                // Notes are grouped by PageNum band: 1001–1999 first, then 1–999, then 3001–3999,
                // each band sorted by page. Pages outside these bands, such as 0, 1000, 2000–3000
                // or 4000 and above, are dropped. Example: pages 5, 1002, 3005 and 2500 come out
                // as 1002, 5, 3005.
                var notesList1 = d.Where(a => a.PageNum > 1000 && a.PageNum < 2000).OrderBy(a => a.PageNum).ToList();
                var notesList2 = d.Where(a => a.PageNum > 0 && a.PageNum < 1000).OrderBy(a => a.PageNum).ToList();
                var notesList3 = d.Where(a => a.PageNum > 3000 && a.PageNum < 4000).OrderBy(a => a.PageNum).ToList();
                var temp = new List<UserResourceModel>();
                temp.AddRange(notesList1);
                temp.AddRange(notesList2);
                temp.AddRange(notesList3);
                // pageRange is an inclusive pair applied after grouping. Elements past the second
                // are ignored, and a null or one-element array means no filter.
                if (pageRange != null && pageRange.Length >= 2)
                {
                    temp = temp.Where(item => item.PageNum >= pageRange[0] && item.PageNum <= pageRange[1]).ToList();
                }
                LstNotes = new ObservableCollection<UserResourceModel>(temp);
            }
            else
            {
                // When storage returns null, LstNotes still gets an empty collection, so after
                // InitNote it is not null.
                LstNotes = new ObservableCollection<UserResourceModel>();
            }
        }

        /// <summary>
        /// 删除笔记
        /// </summary>
        public void DelNote()
        {
            try
            {
                // Any exception from the server call is logged and swallowed, so the local delete
                // below still runs when the server delete fails.
                WebRequestHelper.HttpGetRequest(
                    string.Format(WebApiConstants.DELETE_RESOURCE_URL + "?id={0}", SelectNote.ID), 30000, 0, false);
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("删除云端笔记失败！" + e.ToString());
            }

            UserResourceDataAccess dataAccess = new UserResourceDataAccess();
            // The local record is deleted outright rather than flagged.
            dataAccess.TrueDelUserResources(SelectNote.ID);
            if (LstNotes.Contains(SelectNote))
            {
                LstNotes.Remove(SelectNote);
            }
        }
    }
}
