/*
 * Shows a preview of one resource, described by an OpenResParamter that is handed to a
 * ResPreviewViewModel. Once loaded, the window sizes and places itself, shows or hides header rows
 * and buttons, and picks a CloseMethod callback that depends on the preview type and the target
 * control. The buttons start download, change-resource and add-to-course flows through
 * ResourceServer, the view model and AddCourse. Controls are disabled while a download is checked,
 * and they are enabled again on each early return. A Win32 hook drops the layout transform of root
 * while the window moves and blocks the Alt key menu; title changes fade lblTitle out and back in.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using lantevan.sdk.reader.ViewModel;
using SELMELIO.Threading;
using SELMELIO.Windows.Enums;
using Newtonsoft.Json;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.CustomControl;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Paramter;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.ComponentModel;
using SELMELIO;
using Newtonsoft.Json.Linq;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.Player;

namespace lantevan.sdk.reader.View
{
	/// <summary>
	/// ResPreviewWindow.xaml 的交互逻辑
	/// </summary>
	public partial class ResPreviewWindow : Window
	{
		#region 处理关闭预览窗口回调事件
		/// <summary>
		/// 处理关闭预览窗口回调事件
		/// </summary>
		public Action CloseMethod { get; set; }
		#endregion

		public OpenSyncResDelegate OpenSyncResCallBack { get; set; }

		public Action<OpenResParamter> OpenUserResCallBack { get; set; }

		#region Variable

		/// <summary>
		/// Window size chosen in InitData, either from the parameter or from the monitor's working
		/// area minus 10; if the screen lookup throws, both stay 0.
		/// </summary>
		private double mScreenWidth;
		private double mScreenHeight;

		/// <summary>
		/// Created in the constructor before Loaded is hooked, so InitData can always read
		/// OpenResPara from it.
		/// </summary>
		private ResPreviewViewModel mResPreviewVM = null;

		#endregion
		#region 构造函数与Loaded方法
		public ResPreviewWindow(OpenResParamter para)
		{
			InitializeComponent();

			mResPreviewVM = new ResPreviewViewModel(para, this);

			this.Loaded += ResPreviewWindow_Loaded;
		}

		/// <summary>
		/// An async void handler is needed to await InitData from the Loaded event; InitData itself
		/// finishes synchronously, because its only await is on a completed task.
		/// </summary>
		private async void ResPreviewWindow_Loaded(object sender, RoutedEventArgs e)
		{
			await InitData();
		}
		#endregion
		/// <summary>
		/// Set by btnChangeRes_Click only after AllowDownload returns none of the codes that end
		/// the click early; it enables borRoot, btnClose and btnChangeRes again.
		/// </summary>
		private Action enableAction;
		/// <summary>
		/// 初始化数据
		/// </summary>
		/// <returns></returns>
		public async Task<bool> InitData()
		{
			var paramter = mResPreviewVM.OpenResPara;

			// Share starts hidden; the branch further down hides it again in every case except
			// Common previews.
			btnShare.Visibility = Visibility.Hidden;
			///根据用户是否登录控制文件收藏按钮
			if (UserInfoHelper.GetUserInfo() != null && UserInfoHelper.GetUserInfo().AccountId != "0")
			{
				// Collecting needs user info whose AccountId is not "0"; otherwise the button is
				// disabled and the tooltip asks the user to log in.
				btnCollect.IsEnabled = true;
				btnCollect.ToolTip = "收藏";
			}
			else
			{
				btnCollect.IsEnabled = false;
				btnCollect.ToolTip = "请登录后操作";
			}

			// When version2019 is set, the change-resource button is collapsed and never shown.
			btnChangeRes.Dispatch(m => m.Visibility = SELMELIO.ReaderEnvironment.Current.version2019?Visibility.Collapsed: Visibility.Visible);

			// A zero or negative size in the parameter means the window takes the working area of
			// the monitor it is on, e.g. 1920x1040 gives 1910x1030.
			if (paramter.Width <= 0 || paramter.Height <= 0)
			{
				try
				{
					// The handle already exists when Loaded runs, so Screen.FromHandle finds the
					// monitor that holds the window.
					System.Drawing.Rectangle primaryMonitorArea = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
					mScreenWidth = primaryMonitorArea.Width - 10;//初始化屏幕宽度 并-10 去掉边框
					mScreenHeight = primaryMonitorArea.Height - 10;//初始化屏幕高度 并-10 去掉边框
				}
				catch (Exception)
				{

				}
			}
			else
			{
				mScreenWidth = paramter.Width;
				mScreenHeight = paramter.Height;
			}

			// Heights below 700 drop both title rows and the close button, e.g. a 690-high working
			// area gives 680; so does a failed screen lookup, which leaves the height at 0.
			if (mScreenHeight < 700)
			{
				rowTitle.Height = new GridLength(0);
				rowResTitle.Height = new GridLength(0);
				btnClose.Visibility = System.Windows.Visibility.Collapsed;
			}
			// X and Y from the parameter are used even when the size came from the screen.
			this.Top = paramter.Y;
			this.Left = paramter.X;
			this.Height = mScreenHeight;
			this.Width = mScreenWidth;
			// OPre previews skip data binding, the title, preview counting and all CloseMethod
			// setup.
			if (paramter.PreviewType != PreviewType.OPre)
			{
				this.DataContext = mResPreviewVM;

				// PreClass previews take Title, all others take ResName; if that text is empty,
				// there is no title message and no preview count.
				if (!string.IsNullOrEmpty((mResPreviewVM.OpenResPara.PreviewType == PreviewType.PreClass ? mResPreviewVM.OpenResPara.Item.Title : mResPreviewVM.OpenResPara.Item.ResName)))
				{
					SwitchMessages(string.Format(@"当前预览:[{0}]", mResPreviewVM.OpenResPara.PreviewType == PreviewType.PreClass ? mResPreviewVM.OpenResPara.Item.Title : mResPreviewVM.OpenResPara.Item.ResName));

					// "0" is sent as the account id when no user is logged in.
					NotifyPreviewCount(paramter.Item.ResTypeName, paramter.Item.ResID, UserInfoHelper.GetUserInfo() != null ? UserInfoHelper.GetUserInfo().AccountId : "0");
				}

				/* 资源分享 */
				if (paramter.PreviewType == PreviewType.Common && paramter.Item.ResTypeName != "暂无")
				{
				}
				else
				{
					this.Dispatch(m => m.btnShare.Visibility = Visibility.Hidden);

					// Sets the label directly, without the fade that SwitchMessages uses.
					this.Dispatch(m => m.lblTitle.Text = mResPreviewVM.OpenResPara.Item.ResName + "（" + mResPreviewVM.OpenResPara.Item.DisplayName + "）");
				}
				/* 工具预览 */
				if (paramter.PreviewTypeTwo == PreviewTypeTwo.Normal)
				{
					// If Target is not a FlyingButton, CloseMethod is left as it was.
					var flyingButton = paramter.Target as FlyingButton;

					if (flyingButton != null)
					{
						// Every named type hides download and add-to-course when a CustomPreview
						// exists, and on close calls PreviewResourceAction with that
						// CustomPreview; other types pass null. For "课件" with no CustomPreview,
						// the buttons stay visible and null is passed either way.
						switch (mResPreviewVM.ResTypeName)
						{
							case "word":
							case "微课":
							case "图书-doc":
							case "图书-pdf":
							case "图书-ppt":
							case "文档":
								if (flyingButton.CustomPreview != null)
								{
									btnDownload.Visibility = Visibility.Collapsed;
									btnAddCourse.Visibility = Visibility.Collapsed;
								}

								// The lambda captures flyingButton, so CustomPreview is read when
								// the window closes, not now.
								CloseMethod = () =>
								{
									flyingButton.PreviewResourceAction(flyingButton.CustomPreview);
								};
								break;
							case "课件":
								if (flyingButton.CustomPreview != null)
								{
									btnDownload.Visibility = Visibility.Collapsed;
									btnAddCourse.Visibility = Visibility.Collapsed;
								}

								CloseMethod = () =>
								{
									flyingButton.PreviewResourceAction(flyingButton.CustomPreview);
								};
								break;
							case "课件资源":
								if (flyingButton.CustomPreview != null)
								{
									btnDownload.Visibility = Visibility.Collapsed;
									btnAddCourse.Visibility = Visibility.Collapsed;
								}
								CloseMethod = () =>
								{
									flyingButton.PreviewResourceAction(flyingButton.CustomPreview);
								};
								break;
							case "图书":
								if (flyingButton.CustomPreview != null)
								{
									btnDownload.Visibility = Visibility.Collapsed;
									btnAddCourse.Visibility = Visibility.Collapsed;
								}
								CloseMethod = () =>
								{
									flyingButton.PreviewResourceAction(flyingButton.CustomPreview);
								};
								break;
							default:
								CloseMethod = () =>
								{
									flyingButton.PreviewResourceAction(null);
								};
								break;
						}
					}
				}
				else
				{
					// handleFill.value is read when the window closes: 1 starts
					// VideoAppBigThrowingRing, 2 shows VideoAppBigThrowingRingForPreView, any
					// other value does nothing. Both paths need PreviewObject to be a
					// ResItemModel.
					CloseMethod = () =>
					{
						//填报鉴定――预览特殊处理
						if (handleFill.value == 1)
						{
							var item = paramter.PreviewObject as ResItemModel;
							item.PlayerType = PlayerEunmType.Player;
							lantevan.sdk.reader.common.VideoAppBigThrowingRing.Instance.StartByItem(item, false);
						}
						else if (handleFill.value == 2)
						{
							var item = paramter.PreviewObject as ResItemModel;
							item.PlayerType = PlayerEunmType.Player;
							VideoAppBigThrowingRingForPreView.Instance.Show(item, false);
						}
					};
				}
			}

			// Always yields true.
			return await Task.FromResult(true);
		}

		private void Image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
		{
			Image img = sender as Image;
			// On a load failure, the sender Image gets the bundled error picture from the
			// assembly's Images folder.
			img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/lantevan.sdk.reader;component/Images/Res_Error.png"));
		}
		/// <summary>
		/// 点击图片事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		private void BtnClose_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a window that was opened with ShowDialog.
			this.DialogResult = false;
		}

		/// <summary>
		/// 更换资源
		/// </summary>
		private async void btnChangeRes_Click(object sender, RoutedEventArgs e)
		{
			var paramter = mResPreviewVM.OpenResPara;

			// A resource that PageIsDownloading reports for its ResID ignores the click.
			if (ResourceServer.PageIsDownloading(mResPreviewVM.OpenResPara.Item.ResID))
				return;

			// Controls are disabled before the await, so the user cannot click again while
			// AllowDownload runs.
			this.borRoot.IsEnabled = false;

			this.Channel(m => m.btnClose.IsEnabled = false).Channel(m => m.btnChangeRes.IsEnabled = false);
			var state = await ResourceServer.AllowDownload(mResPreviewVM.OpenResPara.Item);
			// When the returned code counts as downloading, the resource is queued in the download
			// manager and the user is sent there. The event is logged with download_res_succ "0".
			if (ResourceServer.PageIsDownloading(state.ErrorCode))
			{
				UMManager.Instance.EventStatistics(EventTypeEnum.DownloadRes, new Dictionary<string, string>()
								 {
									 { "download_res_succ","0"},
									 { "res_id" , mResPreviewVM.OpenResPara.Item.ResID},
									 { "res_type", mResPreviewVM.OpenResPara.Item.ResTypeName},
									 { "res_name", mResPreviewVM.OpenResPara.Item.ResName},
									 { "book_res_version", mResPreviewVM.OpenResPara.Item.Version},
									 {"phase_name",mResPreviewVM.OpenResPara.Item.Phase},
									 {"subject_name",mResPreviewVM.OpenResPara.Item.subject},
									 {"px_address","文件下载管理页"}
								 });
				this.borRoot.IsEnabled = true;
				this.btnClose.IsEnabled = true;
				this.btnChangeRes.IsEnabled = true;
				DownloadManageWindow.Instance.AddOrUpdateDownInfo(paramter.Item);
				UnzipConfigHelper.HandleUnzipToNotify(paramter.Item.ResID, paramter.Item.ResTypeName, paramter.Item.ResName, paramter.Item.Size, state.ErrorMessage, paramter.Item.page);

				this.Dispatch(m => MessageBox.Show("开始下载资源：" + paramter.Item.ResName + ",请在下载管理查看！", "提示", MessageBoxButton.OK, MessageBoxImage.Information));
				return;
			}
			else if (state.ErrorCode == ResourceServerCode.ExisSourceNotUpdate)
			{
				// This early return, and the NotAuthorizationed one below, each enable the three
				// controls before showing a message.
				this.borRoot.IsEnabled = true;
				this.btnClose.IsEnabled = true;
				this.btnChangeRes.IsEnabled = true;
				this.Dispatch(m => MessageBox.Show("您已经有最新的资源，无需下载！", "提示", MessageBoxButton.OK, MessageBoxImage.Information));
				return;
			}
			else if (state.ErrorCode == ResourceServerCode.NotAuthorizationed)
			{
				this.borRoot.IsEnabled = true;
				this.btnClose.IsEnabled = true;
				this.btnChangeRes.IsEnabled = true;
				this.Dispatch(m => MessageBox.Show("您的账户暂无权限下载该资源！", "提示", MessageBoxButton.OK, MessageBoxImage.Information));
				return;
			}
			// Here the controls stay disabled and enableAction holds the step that enables them
			// again.
			enableAction = () =>
				{
					this.borRoot.IsEnabled = true;
					this.btnClose.IsEnabled = true;
					this.btnChangeRes.IsEnabled = true;
				};

			lantevan.sdk.reader.common.UMManager.Instance.Mta_StartDownload_PreviewWindow(mResPreviewVM.OpenResPara.Item);
			lantevan.sdk.reader.common.UMManager.Instance.Mta_ClickDownload(mResPreviewVM.OpenResPara.Item, Plat.KznPreWindow);

			// An empty error message is passed here, while the downloading branch passes
			// state.ErrorMessage.
			lantevan.sdk.reader.common.UnzipConfigHelper.HandleUnzipToNotify(mResPreviewVM.OpenResPara.Item.ResID, mResPreviewVM.OpenResPara.Item.ResTypeName, mResPreviewVM.OpenResPara.Item.ResName, mResPreviewVM.OpenResPara.Item.Size, "", mResPreviewVM.OpenResPara.Item.page);
		}

		private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.DragMove();
			// Marking the event handled stops parent elements from handling the same press after
			// DragMove.
			e.Handled = true;
		}

		/// <summary>
		/// 窗口拖动不变形
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);

			// The HWND exists from OnSourceInitialized on, so the message hook can be installed
			// here.
			IntPtr handle = new WindowInteropHelper(this).Handle;
			HwndSource source = HwndSource.FromHwnd(handle);
			source.AddHook(new HwndSourceHook(WndProc));
		}

		#region WndProc 事件
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// WM_SYSCOMMAND; the low four bits of wParam are used by the system, so they are
			// masked off before comparing with SC_KEYMENU.
			const int wmSysCommand = 0x0112;
			const int SC_KEYMENU = 0xF100;

			const int WM_MOVING = 0x0216;

			switch (msg)
			{
				case WM_MOVING:
					// Every WM_MOVING message resets root to the identity matrix, so any scale on
					// it is dropped while the window is dragged.
					this.root.LayoutTransform = new MatrixTransform(1, 0, 0, 1, 0, 0);
					break;
				case wmSysCommand:
					if (((int)wParam & 0xFFF0) == SC_KEYMENU)     // Disable ALT menu
					{
						handled = true;
					}
					break;
			}
			// handled is set only for the Alt menu, so every other message still goes on to
			// default processing.
			return IntPtr.Zero;
		}
		#endregion
		/// <summary>
		/// 信息动画轮替
		/// </summary>
		/// <param name="msg"></param>
		private void SwitchMessages(string msg)
		{
			// A hidden label gets the text and is shown at once. A visible one fades Opacity to 0
			// in 0.2 s, takes the new text, then fades from 0 to 1 in 0.2 s, 0.4 s in all.
			if (this.lblTitle.Dispatch(m => m.Visibility != Visibility.Visible))
			{
				this.lblTitle.Dispatch(m => m.Text = msg);
				this.lblTitle.Dispatch(m => m.Visibility = Visibility.Visible);
				return;
			}

			var storyboard = new Storyboard();
			{
				// With only a target value given, the fade starts from whatever Opacity the label
				// has now.
				var animationOut = new DoubleAnimation(0, TimeSpan.FromSeconds(0.2))
				{
					AutoReverse = false
				};
				storyboard.Children.Add(animationOut);
				Storyboard.SetTarget(animationOut, lblTitle);
				Storyboard.SetTargetProperty(animationOut, new PropertyPath("Opacity"));
				// Errors thrown while changing the text or starting the fade-in are swallowed.
				storyboard.Completed += (s, e) =>
				{
					try
					{
						this.lblTitle.Dispatch(m => m.Text = msg);

						var storyboard2 = new Storyboard();
						{
							var animationOut2 = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(0.2)) { };
							storyboard2.Children.Add(animationOut2);
							Storyboard.SetTarget(animationOut2, lblTitle);
							Storyboard.SetTargetProperty(animationOut2, new PropertyPath("Opacity"));
							storyboard2.Completed += (s2, e2) =>
							{
								this.lblTitle.Dispatch(m => m.Text = msg);
							};
							storyboard2.Begin(lblTitle);
						}
					}
					catch
					{
					}
				};
				storyboard.Begin(lblTitle);
			}
		}
		/// <summary>
		/// 资源预览统计
		/// </summary>
		/// <param name="type"></param>
		/// <param name="id"></param>
		/// <param name="userid"></param>
		public void NotifyPreviewCount(string type, string id, string userid)
		{
			// The count request runs on a thread-pool task, so the window does not wait for the
			// service; its result is not read.
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				//增加预览计数
				var ShareService = ServiceFactory.Instance.CreateService<IResShare2017Service>();
				ShareService.GetResPreviewCount(type, id, userid);
			});
		}
		private void btnShare_Click(object sender, RoutedEventArgs e)
		{
		}
		/// <summary>
		/// 文件收藏
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCollect_Click(object sender, RoutedEventArgs e)
		{
		}
		/// <summary>
		/// 添加到备课夹
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAddCourse_Click(object sender, RoutedEventArgs e)
		{
			// The item is added only when the view model, parameter and item all exist; the click
			// is then logged.
			if (mResPreviewVM != null && mResPreviewVM.OpenResPara != null && mResPreviewVM.OpenResPara.Item != null)
				AddCourse.Instance.Add(this.mResPreviewVM.OpenResPara.Item);

			lantevan.sdk.reader.common.UMManager.Instance.Mta_OnItemClick(mResPreviewVM.OpenResPara.Item, Plat.KznPreWindow);
		}
		/// <summary>
		/// 下载
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDownload_Click(object sender, RoutedEventArgs e)
		{
			if (ResourceServer.PageIsDownloading(mResPreviewVM.OpenResPara.Item.ResID))
				return;

			// Controls are disabled before the type check; for "课件包" items no download starts
			// and the controls are enabled again.
			this.borRoot.IsEnabled = false;

			this.btnClose.IsEnabled = false;
			this.btnDownload.IsEnabled = false;
			this.btnAddCourse.IsEnabled = false;
			if (mResPreviewVM.OpenResPara.Item.ResTypeName != "课件包")
				mResPreviewVM.DownloadClick();
			else
			{
				this.borRoot.IsEnabled = true;
				this.btnClose.IsEnabled = true;
				this.btnDownload.IsEnabled = true;
				this.btnAddCourse.IsEnabled = true;
			}
		}

		private YZPageModel GetYzConvertState(string indexJson)
		{
			try
			{
				// Empty input, or JSON that fails to deserialize, gives null instead of throwing.
				if (string.IsNullOrEmpty(indexJson)) return null;
				var model = JsonConvert.DeserializeObject<YZPageModel>(indexJson);
				return model;
			}
			catch
			{
				return null;
			}
		}
	}
}
