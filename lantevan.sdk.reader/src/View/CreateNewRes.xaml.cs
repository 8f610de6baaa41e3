/*
 * Collects the details of a new user resource (file, keywords, textbook chapter and sharing
 * scope), validates them and saves them on a background worker. The constructor only stores the
 * chapter parameter; Window_Loaded builds CreateResViewModel from it, binds it as DataContext,
 * wires its callbacks, works out connectivity and subscribes the remaining events, so most
 * handlers depend on Loaded having run. The sharing checkboxes and the group control keep the view
 * model's four share flags consistent. Submitting validates, then DoWork calls SaveRes and waits
 * on mReset, which the view model toggles through SetReset; the completion handler reports the
 * outcome and, on success, notifies listeners and closes.
 */
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.SelvaRa.View;
namespace lantevan.sdk.reader.View
{
	using lantevan.sdk.reader.View.UserControls;
	using lantevan.sdk.reader.ViewModel;
	using lantevan.sdk.utility.View;
	using SELMELIO.DataAnalytics.Bootstrap;
	using SELMELIO.DataAnalytics.Tracker;
	using SELMELIO.DataAnalytics.Activity;
	using SELMELIO.Logs;
	using SELMELIO.Models;
	using SELMELIO.Utilities;
	using SELMELIO.Windows;
	using SELMELIO.SelvaRa.Paramter;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Text;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using SELMELIO.LantevanUtility;
	using SELMELIO.Enums;
	
	/// <summary>
	/// CreateNewRes.xaml 的交互逻辑
	/// </summary>
	public partial class CreateNewRes : SDKBaseWindow
	{
		/// <summary>
		/// 类路径
		/// </summary>
		private static readonly string mClassPath = TrackerUtils.GetClassOrMethodFullPath(new string[] { "lantevan", "sdk", "reader", "View", "CreateNewRes"
});
		/// <summary>
		/// 创建新的资源ViewModel
		/// </summary>
		private CreateResViewModel mCreateResVM;

		/// <summary>
		/// 新的资源创建的相关时间
		/// </summary>
		/// <param name="newUserResMdl">新的用户资源实体</param>
		public delegate void CreatedUserResourceHandle(UserResourceModel newUserResMdl);

		/// <summary>
		/// 新资源创建一个新的资源时间，用来通知客户外界
		/// </summary>
		public event CreatedUserResourceHandle CreatedUserResourceEvent;

		/// <summary>
		/// 通知是否显示新建资源结果信息提示
		/// </summary>
		private bool isShowMessageWindow = true;

		/// <summary>
		/// 上传资源之前的新建相关信息
		/// </summary>
		private CreateNewResParamter mBookInfo;

		/// <summary>
		/// 重置用的
		/// </summary>
		private ManualResetEvent mReset = new ManualResetEvent(true);

		/// <summary>
		/// 是否显示消息框
		/// "true":显示，"false":不显示
		/// </summary>
		public bool IsShowMessageWindow
		{
			get
			{
				return this.isShowMessageWindow;
			}

			set
			{
				this.isShowMessageWindow = value;
			}
		}

		/// <summary>
		/// 是否是网络模式
		/// </summary>
		private bool mIsOnline = true;

		/// <summary>
		/// 教材章节选择对话框
		/// </summary>
		private TextbookSelectChapter mSelectChapterWin = null;

		/// <summary>
		/// Effective connectivity: IsOnline combined with the detected internet state in
		/// Window_Loaded; it decides which sharing controls stay enabled and is passed to SaveRes.
		/// </summary>
		private bool mInternetState;

		/// <summary>
		/// 上传数据回调数据
		/// </summary>
		public UploadData UploadDataCallback { get; set; }

		/// <summary>
		/// Invoked only on a successful save, with the new resource's id, title, format, size (as a
		/// string) and path.
		/// </summary>
		public NotifyWebAddResInfo NotifyWebAddResInfoCallBack { get; set; }

		public delegate void NotifyWebAddResInfo(string resId, string resTitle, string resFormat, string resSize, string resPath);

		/// <summary>
		/// On success this receives a JSON list holding one ActivitySelectDataModel for the new
		/// resource, invoked through BeginInvoke so the window does not wait for it.
		/// </summary>
		public ActivityResSetData ActivityResSetDataCallBack { get; set; }

		/// <summary>
		/// On success this is invoked through BeginInvoke with ToolNum and the new resource id.
		/// </summary>
		public ActivityResSetData ActivityUploadResCallBack { get; set; }

		/// <summary>
		/// Copied into the view model in Window_Loaded, so it must be set before the window loads
		/// to have any effect.
		/// </summary>
		internal bool NotShareRes { get; set; } = true;

		/// <summary>
		/// Passed as the first argument to both activity callbacks after a successful save.
		/// </summary>
		public string ToolNum { get; set; }

		/// <summary>
		/// 是否是在线
		/// </summary>
		public bool IsOnline
		{
			get
			{
				return this.mIsOnline;
			}

			set
			{
				this.mIsOnline = value;
			}
		}
		/// <summary>
		/// Created in Window_Loaded, so it stays null until the window has loaded.
		/// </summary>
		private BackgroundWorker mSaveWorker;

		/// <summary>
		/// CreateNewRes构造函数
		/// </summary>
		/// <param name="_bookInfo">创建新的资源参数-教材章节目录树信息</param>
		public CreateNewRes(CreateNewResParamter _bookInfo)
		{
			this.InitializeComponent();
			// The view model is not built here but in Window_Loaded, from this stored parameter.
			this.mBookInfo = _bookInfo;
		}

		#region 控件事件

		#region 窗体

		/// <summary>
		/// 窗体加载
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Each project branch adjusts which sharing options are visible and what the rules
				// link says; unlisted branches keep the XAML defaults.
				switch (SdkConstants.PROJECT_BRANCH_TYPE)
				{
					case ProjectBranchEnum.LANTEVAN:
						this.grid_share.Visibility = Visibility.Collapsed;
						this.tb_share.Visibility = Visibility.Collapsed;
						this.lblInfo.Text = "人教数字教材的资源上传规定";
						break;
					case ProjectBranchEnum.LLT:
						this.chAll.Visibility = Visibility.Collapsed;
						this.chGroup.Content = "班级群组";
						break;
					case ProjectBranchEnum.PebClass:
						this.lblInfo.Text = "人教数字校园-备授课系统的资源上传规定";
						break;
					case ProjectBranchEnum.PebCampus:
						this.chGroup.Content = "班级群组";
						this.chAll.Visibility = Visibility.Visible;
						break;
					case ProjectBranchEnum.PebEnglish:
						this.lblInfo.Text = "人教英语教学系统资源上传规定";
						break;
					default:
						break;
				}


				// The view model exists only from this point; handlers that run before Loaded
				// would find it null.
				this.mCreateResVM = new CreateResViewModel(this.mBookInfo);
				this.mCreateResVM.NotShareRes = NotShareRes;
				this.DataContext = this.mCreateResVM;
				// Lets the view model pause and resume the save worker: SetReset drives mReset,
				// which DoWork waits on after SaveRes.
				this.mCreateResVM.NotifyResetCallBack = new NotifyReset(this.SetReset);
				// Forwarded once here, so a callback assigned after the window has loaded never
				// reaches the view model.
				this.mCreateResVM.UploadDataCallback = this.UploadDataCallback;
				this.mCreateResVM.Init();
				// Starts from the caller's IsOnline and is narrowed by the detected internet state
				// only when online, so an offline caller is never treated as connected.
				this.mInternetState = this.IsOnline;
				if (this.mInternetState)
				{
					// 检测互联网状态
					this.mInternetState = CommonParamter.Instance.GetInternetState;
				}

				if (!this.mInternetState)
				{
					// Without a connection no sharing scope can be picked and the group list is
					// never loaded.
					this.chAll.IsEnabled = false;
					this.chSameSchool.IsEnabled = false;
					this.chGroup.IsEnabled = false;
					this.btnGroupExtend.IsEnabled = false;
				}
				else
				{
					// Loads the login user's groups, passing the resource's current GroupIds.
					this.ucGroupInfo.InitGroupList(CommonParamter.Instance.LoginUserId, this.mCreateResVM.UserResModel.GroupIds);
				}

				this.Deactivated += this.CreatNewRes_Deactivated;
				this.ucGroupInfo.SingleCheckBoxChecked += this.UcGroupInfo_SingleCheckBoxChecked;
				this.ucGroupInfo.SingleUnCheckBoxChecked += this.UcGroupInfo_SingleUnCheckBoxChecked;
				this.mSaveWorker = new BackgroundWorker();
				this.mSaveWorker.WorkerSupportsCancellation = true;
				this.mSaveWorker.DoWork += this.MSaveWorker_DoWork;
				this.mSaveWorker.RunWorkerCompleted += this.MSaveWorker_RunWorkerCompleted;

				// A user for whom CheckUserIsCreated returns true starts with the agreement box
				// already ticked.
				if (this.mCreateResVM.CheckUserIsCreated(CommonParamter.Instance.LoginUserId))
				{
					this.chAgree.IsChecked = true;
				}
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
				// A failed initialisation is reported and the window closed, since the handlers
				// below need the view model.
				CustomMessageBox.Info("初始化数据失败!", "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
				this.Close();
			}
		}

		/// <summary>
		/// 窗体关闭
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// CancelAsync only raises CancellationPending; the completion handler checks it
				// and skips the success path unless an error or a result came first.
				this.Close();
				if (this.mSaveWorker.IsBusy)
				{
					this.mSaveWorker.CancelAsync();
				}
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
			}
		}

		/// <summary>
		/// MouseLeftBottonDown时窗体移动
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// DragMove throws unless the left button is down, so the state is checked first.
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				this.DragMove();
			}
		}

		#endregion

		#region 选择文件

		/// <summary>
		/// 选择文件
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void btnSelect_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// SelectResFile reports by array length: one entry is shown as a plain message,
				// more than one triggers the over-300M warning, and null or empty shows nothing.
				string[] tmpFiles = this.mCreateResVM.SelectResFile();
				if (tmpFiles != null && tmpFiles.Length > 0)
				{
					if (tmpFiles.Length == 1)
					{
						CustomMessageBox.Info(tmpFiles[0], "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
					}
					else
					{
						WatermarkMessageBox.Info("请压缩或重新选择文件", "您选择的文件大于300M", "确定", string.Empty, this);
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
			}
		}

		#endregion

		#region 关键字

		/// <summary>
		/// 关键字textbox有keydown事件处理
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void txtKeyword_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				// Marked handled so Enter does not reach other handlers; empty text leaves the
				// keywords unchanged.
				e.Handled = true;
				if (string.IsNullOrEmpty(this.txtKeyword.Text))
				{
					return;
				}

				this.mCreateResVM.Keyword = this.txtKeyword.Text;
				this.mCreateResVM.SetKeyword();
			}
		}

		/// <summary>
		/// 关键字textbox失去焦点
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void txtKeyword_LostFocus(object sender, RoutedEventArgs e)
		{
			// Leaving the box commits its text as a keyword, the same as pressing Enter, except
			// when it is empty.
			if (string.IsNullOrEmpty(this.txtKeyword.Text))
			{
				return;
			}

			this.mCreateResVM.Keyword = this.txtKeyword.Text;
			this.mCreateResVM.SetKeyword();
		}

		/// <summary>
		/// 清除关键字的按钮点击
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void btnClearKeyword_Click(object sender, RoutedEventArgs e)
		{
			// The clicked button's Name tells ClrarKeyworld which keyword to clear; focus then
			// returns to the keyword box for further typing.
			Button clearKeyworlds = sender as Button;
			if (clearKeyworlds == null)
			{
				return;
			}

			this.mCreateResVM.ClrarKeyworld(clearKeyworlds.Name);
			this.txtKeyword.Focus();
		}

		#endregion

		#region 上传规则

		/// <summary>
		/// 上传规则说明信息
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void lblInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The rule text is built lazily on first click.
			this.InitUploadRules();

			// Setting IsOpen false and then true reopens the popup even if it is already open;
			// marking the event handled keeps the click from reaching outer handlers such as
			// root_MouseLeftButtonDown, which would close it again.
			this.popInfo.IsOpen = false;
			this.popInfo.IsOpen = true;
			e.Handled = true;
		}

		/// <summary>
		/// 初始化显示"上传规则"
		/// </summary>
		private void InitUploadRules()
		{
			// Non-empty text means the rules were already built, so they are built at most once
			// per window.
			if (!string.IsNullOrEmpty(this.tBlkUploadRules.Text))
			{
				return;
			}

			StringBuilder sbSbUploadRules = new StringBuilder();

			sbSbUploadRules.Append("1. 您可以上传日常积累和撰写的教育教学资料，如教学设计、课件等，单个文件上传需小于300M，");
			// WorkCallFlg on the chapter parameter selects the short format list; a null parameter
			// gets the long list.
			if (this.mBookInfo != null && this.mBookInfo.WorkCallFlg)
			{
				sbSbUploadRules.Append("支持多种文件格式：doc/docx，pdf，jpeg/jpg，png，bmp，mp3，mp4");
			}
			else
			{
				sbSbUploadRules.Append("支持多种文件格式：doc/docx，ppt/pptx，xls/xlsx，vsd，pot，pps，rtf，wps，et，" +
					" dps，pdf，txt，epub，wav， mp3，midi，wma，mpeg，avi，rm，rmvb，wmv,asf，mov，flv，" +
					" 3gp，dat，jpeg/jpg，bmp，png，swf，gif，mkv，mmap，mmp，xmind，gsp，ggb，dwg，ppsx");
			}

			sbSbUploadRules.Append(Environment.NewLine);
			sbSbUploadRules.Append("2. 请勿上传与教育教学无关的内容，一经发现将被移除");
			sbSbUploadRules.Append(Environment.NewLine);

			// Only rule 3 differs by branch, except for PebEnglish, which discards everything
			// built so far and rebuilds rules 1 to 3 with the short format list whatever
			// WorkCallFlg says.
			switch (SdkConstants.PROJECT_BRANCH_TYPE)
			{
				case ProjectBranchEnum.PebClass:
					sbSbUploadRules.Append("3. 上传涉及侵权内容的文件将会被移除。如何判断文件是否侵权？请查看人教数字校园-备授课系统用户许可及服务协议");
					break;
				case ProjectBranchEnum.PebEnglish:
					sbSbUploadRules = new StringBuilder();

					sbSbUploadRules.Append("1. 您可以上传日常积累和撰写的教育教学资料，如教学设计、课件等，单个文件上传需小于300M，");
					sbSbUploadRules.Append("支持多种文件格式：doc/docx，pdf，jpeg/jpg，png，bmp，mp3，mp4");
					sbSbUploadRules.Append(Environment.NewLine);
					sbSbUploadRules.Append("2. 请勿上传与教育教学无关的内容，一经发现将被移除");
					sbSbUploadRules.Append(Environment.NewLine);
					sbSbUploadRules.Append("3. 上传涉及侵权内容的文件将会被移除。如何判断文件是否侵权？请查看人教英语教学系统用户许可及服务协议");
					break;
				default:
					sbSbUploadRules.Append("3. 上传涉及侵权内容的文件将会被移除。如何判断文件是否侵权？请查看人教智慧教学平台用户许可及服务协议");
					break;
			}
			// Rule 4 is appended for every branch.
			sbSbUploadRules.Append(Environment.NewLine);
			sbSbUploadRules.Append("4. 为营造绿色网络环境，严禁上传含有淫秽色情及低俗信息等文档，让我们一起携手共同打造和谐健康的教学平台");

			this.tBlkUploadRules.Text = sbSbUploadRules.ToString();
		}

		/// <summary>
		/// 根窗体，当鼠标点击某处时，就关闭“上传规则的提示信息”
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Any left click on the root closes the rules popup; the label's handler marks its
			// click handled so the popup is not closed by the click that opens it.
			this.popInfo.IsOpen = false;
		}

		#endregion

		#region 群组

		/// <summary>
		/// 勾选"全部用户可见"
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void chAll_Checked(object sender, RoutedEventArgs e)
		{
			// Sharing with everyone excludes all other scopes: groups are cleared both in the view
			// model and in the group control.
			this.mCreateResVM.ShareAllRes = true;
			this.mCreateResVM.ShareGroupRes = false;
			this.ucGroupInfo.SetAllGroupList(false);
			this.mCreateResVM.ShareSameSchoolRes = false;
			this.mCreateResVM.NotShareRes = false;
		}

		/// <summary>
		/// 取消勾选"全部用户可见"
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void chAll_Unchecked(object sender, RoutedEventArgs e)
		{
			this.mCreateResVM.ShareAllRes = false;
			// NotShareRes falls back to true only when no group, school or group selection
			// remains, so the model never ends with no scope chosen.
			if (!this.mCreateResVM.ShareGroupRes && !this.ucGroupInfo.GetGroupSelected() && !this.mCreateResVM.ShareSameSchoolRes)
			{
				this.mCreateResVM.NotShareRes = true;
			}
		}

		/// <summary>
		/// 勾选"本校用户可见"
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void chSameSchool_Checked(object sender, RoutedEventArgs e)
		{
			// Same-school sharing clears only ShareAllRes; it can coexist with group sharing.
			this.mCreateResVM.ShareSameSchoolRes = true;
			this.mCreateResVM.ShareAllRes = false;
			this.mCreateResVM.NotShareRes = false;
		}

		/// <summary>
		/// 取消勾选"本校用户可见"
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void chSameSchool_Unchecked(object sender, RoutedEventArgs e)
		{
			// Unticking school sharing alone does not clear anything else; NotShareRes comes back
			// only when no other scope is left.
			if (!this.mCreateResVM.ShareGroupRes && !this.ucGroupInfo.GetGroupSelected() && !this.mCreateResVM.ShareAllRes)
			{
				this.mCreateResVM.NotShareRes = true;
			}
		}

		/// <summary>
		/// 勾选"指定班级群组"
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void chGroup_Checked(object sender, RoutedEventArgs e)
		{
			// Ticking the group option selects every group in the control; individual groups can
			// then be unticked.
			this.mCreateResVM.ShareGroupRes = true;
			this.ucGroupInfo.SetAllGroupList(true);

			this.mCreateResVM.ShareAllRes = false;
			this.mCreateResVM.NotShareRes = false;
		}

		/// <summary>
		/// 取消勾选"指定班级群组"
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void chGroup_Unchecked(object sender, RoutedEventArgs e)
		{
			// GetGroupSelected is not checked here because SetAllGroupList(false) has just cleared
			// every group.
			this.mCreateResVM.ShareGroupRes = false;
			this.ucGroupInfo.SetAllGroupList(false);
			if (!this.mCreateResVM.ShareSameSchoolRes && !this.mCreateResVM.ShareAllRes)
			{
				this.mCreateResVM.NotShareRes = true;
			}

			// The group list popup is closed since no group can be chosen any more.
			this.gridGroupInnfoPop.IsOpen = false;
		}

		/// <summary>
		/// 勾选"我还不想共享"
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void chNotShare_Checked(object sender, RoutedEventArgs e)
		{
			// Not sharing resets every other scope and closes the group popup.
			this.mCreateResVM.NotShareRes = true;
			this.mCreateResVM.ShareGroupRes = false;
			this.ucGroupInfo.SetAllGroupList(false);
			this.mCreateResVM.ShareSameSchoolRes = false;
			this.mCreateResVM.ShareAllRes = false;

			this.gridGroupInnfoPop.IsOpen = false;
		}

		/// <summary>
		/// 取消勾选"我还不想共享"
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void chNotShare_Unchecked(object sender, RoutedEventArgs e)
		{
			// Unticking this box does not clear NotShareRes by itself; if no other scope is chosen
			// it is forced back to true, and it is cleared only when another scope is picked.
			if (!this.mCreateResVM.ShareGroupRes && !this.ucGroupInfo.GetGroupSelected() && !this.mCreateResVM.ShareSameSchoolRes && !this.mCreateResVM.ShareAllRes)
			{
				this.mCreateResVM.NotShareRes = true;
			}
		}

		/// <summary>
		/// 显示/隐藏（用户所在的speace所有群组列表）
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void btnGroupExtend_Click(object sender, RoutedEventArgs e)
		{
			// Tag "1" means the group popup is open; the arrow is turned 270 degrees when
			// collapsed and 0 when open.
			if (this.btnGroupExtend.Tag != null && this.btnGroupExtend.Tag.ToString() == "1")
			{
				this.gridGroupInnfoPop.IsOpen = false;
				this.btnGroupExtend.Tag = "0";

				TransformGroup rotateTransform = new TransformGroup();
				RotateTransform rot = new RotateTransform(270);

				rotateTransform.Children.Add(rot);
				this.btnGroupExtend.RenderTransform = rotateTransform;

				return;
			}

			// If GetGroups returns false the popup is not opened and the Tag stays unchanged.
			if (!this.ucGroupInfo.GetGroups())
			{
				return;
			}

			this.gridGroupInnfoPop.IsOpen = true;
			this.btnGroupExtend.Tag = "1";

			TransformGroup _rotateTransform = new TransformGroup();
			RotateTransform _rot = new RotateTransform(0);

			_rotateTransform.Children.Add(_rot);
			this.btnGroupExtend.RenderTransform = _rotateTransform;
		}

		/// <summary>
		/// 自定义的单个checkbox被选中事件
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void UcGroupInfo_SingleCheckBoxChecked(object sender, EventArgs e)
		{
			try
			{
				// chGroup_Checked is detached while the flags change so that, if these assignments
				// tick chGroup, its handler does not select every group through
				// SetAllGroupList(true); finally reattaches it even if a step throws.
				this.chGroup.Checked -= this.chGroup_Checked;

				this.mCreateResVM.ShareGroupRes = true;
				this.mCreateResVM.ShareAllRes = false;
				this.mCreateResVM.NotShareRes = false;
			}
			finally
			{
				this.chGroup.Checked += this.chGroup_Checked;
			}
		}

		/// <summary>
		/// 自定义的单个checkbox被取消选中事件
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void UcGroupInfo_SingleUnCheckBoxChecked(object sender, EventArgs e)
		{
			// Group sharing is dropped only when the last selected group is unticked; then
			// NotShareRes returns if neither all-users nor school sharing is on.
			if (!this.ucGroupInfo.GetGroupSelected())
			{
				this.mCreateResVM.ShareGroupRes = false;
				if (!this.mCreateResVM.ShareAllRes && !this.mCreateResVM.ShareSameSchoolRes)
				{
					this.mCreateResVM.NotShareRes = true;
				}
			}
		}

		/// <summary>
		/// 保存资源
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void btnCommint_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Ignoring clicks while a save runs prevents a second concurrent save.
				if (this.mSaveWorker.IsBusy)
				{
					return;
				}

				// Moving focus to the button first makes the keyword box lose focus, so its text
				// is committed by txtKeyword_LostFocus before CheckResInfo validates.
				this.btnCommint.Focus();

				// A non-empty message from CheckResInfo means the input is invalid; it is shown
				// and nothing is saved.
				string resInfoMessage = this.mCreateResVM.CheckResInfo();

				if (!string.IsNullOrEmpty(resInfoMessage))
				{
					CustomMessageBox.Info(resInfoMessage, "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
					return;
				}

				// Group-only sharing with no group actually selected is rejected before any save
				// starts.
				if (this.mCreateResVM.ShareGroupRes && !this.mCreateResVM.ShareAllRes && !this.mCreateResVM.ShareSameSchoolRes && !this.mCreateResVM.NotShareRes && !this.ucGroupInfo.GetGroupSelected())
				{
					CustomMessageBox.Info("对不起您还没有加入任何群组！", "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
					return;
				}

				// The waiting overlay stays visible until MSaveWorker_RunWorkerCompleted hides it.
				this.gridWaiting.Visibility = Visibility.Visible;
				this.mSaveWorker.RunWorkerAsync();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
				if (isShowMessageWindow)
				{
					CustomMessageBox.Info("新建资源失败!", "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread. The event arguments are handed to the view model so SaveRes
		/// can set the result the completion handler reads.
		/// </summary>
		private void MSaveWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			mCreateResVM.DoWorkAgrs = e;
			mCreateResVM.UserResModel.GroupIds = ucGroupInfo.GetSelectedGroupIds();
			mCreateResVM.SaveRes(mInternetState);
			// mReset starts signalled, so this returns at once unless the view model has called
			// NotifyReset(true); for example NotifyReset(true) makes the worker wait here until
			// NotifyReset(false) signals it again.
			this.mReset.WaitOne();
		}

		private void MSaveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The tracking event is sent before the outcome is examined, so it is sent on failure,
			// cancellation and success alike; the null-conditional accesses tolerate a missing
			// UserResModel.
			SELMELIO.DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new EventActivity()
			{

				ActionId = "jx200046",
				Passive = this.mCreateResVM.UserResModel?.Tbid,
				FromPos = CreateNewRes.mClassPath + ".MSaveWorker_RunWorkerCompleted",
				Params = string.Format("新建资源id:" + this.mCreateResVM.UserResModel?.ID)
			});


			try
			{
				this.gridWaiting.Visibility = Visibility.Collapsed;

				// A worker exception is logged and reported; the window stays open so the user can
				// retry.
				if (e.Error != null)
				{
					LogHelper.Instance.Error(e.Error.ToString());
					if (isShowMessageWindow)
					{
						CustomMessageBox.Info("新建资源失败!", "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
					}

					return;
				}
				// Any non-null result means the save did not complete: the value "Error" gives the
				// generic failure text, any other value is shown as the message, and the window
				// stays open.
				if (e.Result != null)
				{
					if ("Error".Equals(e.Result.ToString()))
					{
						if (isShowMessageWindow)
						{
							CustomMessageBox.Info("新建资源失败!", "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
						}
					}
					else
					{
						if (isShowMessageWindow)
						{
							CustomMessageBox.Info(e.Result.ToString(), "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
						}
					}
					return;
				}

				// A cancelled save, including one requested by btnClose_Click, ends silently
				// without notifying anyone.
				if (e.Cancelled || this.mSaveWorker.CancellationPending)
				{
					return;
				}

				if (this.isShowMessageWindow)
				{
					CustomMessageBox.Info("保存成功!", "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
				}

				// From here on the save succeeded: listeners are notified in this order and the
				// window closes last.
				if (this.mCreateResVM != null && this.CreatedUserResourceEvent != null)
				{
					this.CreatedUserResourceEvent(mCreateResVM.UserResModel);
				}

				// 网盘上传webSdk获取资源id回调
				this.NotifyWebAddResInfoCallBack?.Invoke(this.mCreateResVM.UserResModel.ID, this.mCreateResVM.UserResModel.Title, mCreateResVM.UserResModel.FileFormat, mCreateResVM.UserResModel.FileSize.ToString(), mCreateResVM.UserResModel.FilePath);

				if (this.ActivityResSetDataCallBack != null)
				{
					List<ActivitySelectDataModel> dataList = new List<ActivitySelectDataModel>()
						{
							new ActivitySelectDataModel() { CreatorName = this.mCreateResVM.UserResModel.CreatorName, CreatorTime = this.mCreateResVM.UserResModel.CreateTime, Resid = this.mCreateResVM.UserResModel.ID, ResName = this.mCreateResVM.UserResModel.Title },
						};
					string data = JsonHelper.Instance.ListToJson(dataList);

					// BeginInvoke runs the callback asynchronously and nothing waits for it to
					// finish.
					this.ActivityResSetDataCallBack?.BeginInvoke(this.ToolNum, data, string.Empty, string.Empty, null, null);
				}

				// 新建资源之后的回调
				this.ActivityUploadResCallBack?.BeginInvoke(this.ToolNum, this.mCreateResVM.UserResModel.ID, string.Empty, string.Empty, null, null);

				// The window closes only on the success path; every failure path leaves it open.
				this.Close();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
				if (isShowMessageWindow)
				{
					CustomMessageBox.Info("新建资源失败!", "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
				}
			}
		}

		/// <summary>
		/// 设置重置状态
		/// </summary>
		/// <param name="bFlg">bool</param>
		private void SetReset(bool bFlg)
		{
			// true resets the event so the worker blocks in DoWork; false sets it so the worker
			// continues.
			if (bFlg)
			{
				this.mReset.Reset();
			}
			else
			{
				this.mReset.Set();
			}
		}

		#endregion

		#region 教材章节

		/// <summary>
		/// 选择教材章节
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void btnSelectBook_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The button toggles the chapter window: a second click closes the open one
				// instead of opening another.
				if (this.mSelectChapterWin != null)
				{
					this.mSelectChapterWin.Close();
					this.mSelectChapterWin = null;
					return;
				}

				// Whether the keywords were edited is passed to the chapter window.
				var isKeywordModify = this.mCreateResVM.CheckKeywordIsChanged();
				this.mSelectChapterWin = new TextbookSelectChapter(this.mCreateResVM.UserResModel.Tbid, this.mCreateResVM.UserResModel.OriTreeCode, isKeywordModify, true);
				this.mSelectChapterWin.Closed += this.mSelectChapterWin_Closed;
				this.mSelectChapterWin.SetBookChapterInfoCallBack = new SetBookChapterInfo(this.SelectChapterInfo);
				this.mSelectChapterWin.Owner = this;

				// Maps the window's own Left and Top through the label's position, giving roughly
				// the label's screen position: a window at (100,200) with the label at (30,50)
				// inside gives (130,250), so the chapter window opens at (120,270).
				Point dstPoint = this.lblBookChapterInfo.TransformToAncestor(this).Transform(new Point(this.Left, this.Top));

				this.mSelectChapterWin.Left = dstPoint.X - 10;
				this.mSelectChapterWin.Top = dstPoint.Y + 20;

				this.mSelectChapterWin.Show();
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
				CustomMessageBox.Info("教材章节选择启动失败！", "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
			}
		}

		/// <summary>
		/// 选择的章节信息结果回调
		/// </summary>
		/// <param name="tupleInfo">课本和章节信息</param>
		private void SelectChapterInfo(Tuple<string, string, string, string, string> tupleInfo)
		{
			try
			{
				string versionCode = tupleInfo.Item1;
				string versionName = tupleInfo.Item2;
				string oriTreeCode = tupleInfo.Item3;
				string oriTreeName = tupleInfo.Item4;
				string keywords = tupleInfo.Item5;

				// All four textbook and chapter values are required; the keywords may be empty and
				// are still applied.
				if (string.IsNullOrEmpty(versionCode) || string.IsNullOrEmpty(versionName) || string.IsNullOrEmpty(oriTreeCode) || string.IsNullOrEmpty(oriTreeName))
				{
					CustomMessageBox.Info("选择的教材章节信息为空!", "确定", string.Empty, this, WindowStartupLocation.CenterOwner);
					return;
				}

				this.mCreateResVM.UserResModel.Tbid = versionCode;
				this.mCreateResVM.UserResModel.TbName = versionName;
				this.mCreateResVM.UserResModel.OriTreeCode = oriTreeCode;
				this.mCreateResVM.UserResModel.OriTreeName = oriTreeName;
				this.mCreateResVM.UserResModel.Keywords = keywords;
				this.mCreateResVM.SetKeywordsData(keywords);
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
			}
		}

		/// <summary>
		/// 章节选择窗口关闭
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void mSelectChapterWin_Closed(object sender, EventArgs e)
		{
			// Clearing the reference lets the next button click open a new chapter window.
			this.mSelectChapterWin = null;
		}

		/// <summary>
		/// 当新建资源窗口停用时，关闭popup窗体
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void CreatNewRes_Deactivated(object sender, EventArgs e)
		{
			// The rules popup closes whenever this window loses activation.
			this.popInfo.IsOpen = false;
		}

		/// <summary>
		/// 随着CreatNewRes窗体位置变化，教材章节选择窗口附着于该对话窗体之上
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void Window_LocationChanged(object sender, EventArgs e)
		{
			try
			{
				// Keeps the open chapter window attached below the chapter field while this window
				// moves, using the same offsets as when it was opened.
				if (this.mSelectChapterWin != null)
				{
					Point dstPoint = this.txtBookChapterInfo.TransformToAncestor(this).Transform(new Point(this.Left, this.Top));

					this.mSelectChapterWin.Left = dstPoint.X - 10;
					this.mSelectChapterWin.Top = dstPoint.Y + 20;
				}
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error(ex.ToString());
			}
		}

		/// <summary>
		/// The window is topmost only while the type drop-down is open; closing the drop-down
		/// resets it.
		/// </summary>
		private void comBoxType_DropDownOpened(object sender, EventArgs e)
		{
			this.Topmost = true;
		}

		private void comBoxType_DropDownClosed(object sender, EventArgs e)
		{
			this.Topmost = false;
		}

		/// <summary>
		/// 新的资源-群组popup关闭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridGroupInnfoPop_Closed(object sender, EventArgs e)
		{
			try
			{
				// Resetting Tag to "0" makes the next btnGroupExtend_Click open the popup,
				// whichever way it was closed.
				btnGroupExtend.Tag = "0";

				TransformGroup rotateTransform = new TransformGroup();
				RotateTransform rot = new RotateTransform(270);

				rotateTransform.Children.Add(rot);
				this.btnGroupExtend.RenderTransform = rotateTransform;

				// Undoes the Topmost set when the group popup opened.
				this.Topmost = false;
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error("新建资源群组popup关闭失败。" + ex);
			}
		}

		/// <summary>
		/// 新资源群组popup打开
		/// </summary> 
		/// <param name="sender"></param> 
		/// <param name="e"></param> 
		private void gridGroupInnfoPop_Opened(object sender, EventArgs e)
		{
			try
			{
				TransformGroup rotateTransform = new TransformGroup();
				RotateTransform rot = new RotateTransform(0);

				rotateTransform.Children.Add(rot);
				this.btnGroupExtend.RenderTransform = rotateTransform;

				// The window stays topmost while the group popup is open, until its Closed handler
				// clears it.
				this.Topmost = true;
			}
			catch (Exception ex)
			{
				LogHelper.Instance.Error("新建资源群组popup打开失败。" + ex);
			}
		}

		#endregion

		#endregion

	}
}
