/*
 * A bindable menu entry in which every setter except Icon stores its field and then raises
 * BaseModel's OnPropertyChanged so bound views refresh. Icon raises no notification, so a change
 * to it after construction is not announced.
 */
using SELMELIO.Enums;
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.Model
{
	public class MenuItemModel : BaseModel
	{

		private string mIcon = string.Empty;

		public string Icon
		{
			get { return mIcon; }
			set { mIcon = value; }
		}

		private string mContent = string.Empty;

		public string Content
		{
			get { return mContent; }
			set { mContent = value; OnPropertyChanged(() => Content); }
		}

		private MainMenuEnums mPageIndex;

		public MainMenuEnums PageIndex
		{
			get { return mPageIndex; }
			set { mPageIndex = value; OnPropertyChanged(() => PageIndex); }
		}

		private int mNoticeCount;

		public int NoticeCount
		{
			get { return mNoticeCount; }
			// Keeps IsShowNoticeCount in step with the count: 3 turns it on, while 0 or any
			// negative value turns it off. The flag's notification fires before NoticeCount's own.
			set {
				mNoticeCount = value;
				if (mNoticeCount > 0) {
					IsShowNoticeCount = true;
				} else {
					IsShowNoticeCount = false;
				}
				OnPropertyChanged(() => NoticeCount);
			}
		}

		private bool mIsShowNoticeCount;

		public bool IsShowNoticeCount
		{
			get { return mIsShowNoticeCount; }
			set { mIsShowNoticeCount = value; OnPropertyChanged(() => IsShowNoticeCount); }
		}

		private bool mIsMenuEnnabled = true;

		public bool IsMenuEnnabled
		{
			get { return mIsMenuEnnabled; }
			set { mIsMenuEnnabled = value; OnPropertyChanged(() => IsMenuEnnabled); }
		}

		private int mIconFontSize = 20;

		public int IconFontSize
		{
			get { return mIconFontSize; }
			set { mIconFontSize = value; OnPropertyChanged(() => IconFontSize); }
		}

		/// <summary>
		/// Assigns through the properties, so notifications fire during construction; setting
		/// NoticeCount to 0 also sets IsShowNoticeCount to false.
		/// </summary>
		public MenuItemModel(string strIcon, string strConent, MainMenuEnums menuPageIndex, int iconFontSize = 20)
		{
			Icon = strIcon;
			Content = strConent;
			PageIndex = menuPageIndex;
			NoticeCount = 0;
			IconFontSize = iconFontSize;
		}
	}
}
