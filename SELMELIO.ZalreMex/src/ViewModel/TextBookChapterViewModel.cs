/*
 * Loads a textbook's chapters and exposes only the top-level ones in ChapterList, with each nested
 * chapter linked to its parent through ParentChapter. InitData empties the list, fetches the flat
 * chapter list for the given id, and starts a recursive walk from each root that matches children
 * by PId.
 */
using SELMELIO.Models;
using SELMELIO.CalveNix;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class TextBookChapterViewModel :  BaseModel
    {
       	
		#region private & public
		private ObservableCollection<ChaptersModel> mChapterList;
	    public ObservableCollection<ChaptersModel> ChapterList
	    {
	        get { return mChapterList; }
	        set { mChapterList = value; OnPropertyChanged(() => ChapterList); }
	    }
	   
		#endregion
		public TextBookChapterViewModel()
	    {
		    ChapterList = new ObservableCollection<ChaptersModel>();
	    }
	    public void InitData(string strTbid)
	    {
		    if (ChapterList!=null)
		    {
                ChapterList.Clear();
		    }
	        ChaptersModelList chapters = GetChaptersByTbId(strTbid);
	        if (chapters == null) return;
	        foreach (ChaptersModel item in chapters)
	        {
	            // A chapter is a root when its PId is null, empty or "0". For example, a chapter
	            // with PId "5" is not added here and is reached only from the chapter whose ID is
	            // "5".
	            if (string.IsNullOrEmpty(item.PId) || item.PId == "0")
	            {
                    ForeachPropertyNode(chapters, item, item.ID);
                    ChapterList.Add(item);
	            }
	          
	        }
	    }

	    private ChaptersModelList GetChaptersByTbId(string strTbId)
	    {
	       return  new ChaptersDataAccess().GetChaptersByTbId(strTbId);
	    }
	    //递归设置parent   属性
	    private void ForeachPropertyNode(ObservableCollection<ChaptersModel> list, ChaptersModel node,string id)
	    {

            if (list == null) return;

            // Each call scans the whole flat list for entries whose PId equals the given id.
            List<ChaptersModel> subNodes = (from x in list
                                            where x.PId == id
                                            select x).ToList();
	        if (subNodes.Count < 0) return;
	        foreach (ChaptersModel subnode in subNodes)
	        {
	            // ParentChapter is set before recursing, so every level points back up to the node
	            // that found it.
	            subnode.ParentChapter = node;
	            ForeachPropertyNode(list, subnode, subnode.ID);
            }

	    }
    }
}
