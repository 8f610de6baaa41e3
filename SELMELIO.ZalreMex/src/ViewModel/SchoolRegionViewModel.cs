/*
 * Drives a school browsing screen: it pages through schools from a web API, loads the resource
 * types and paged resources of a chosen school, and plays or opens a resource. GetSchoolList fills
 * three featured school slots plus a remaining list and builds each school's image addresses from
 * the first school storage device. Setting CurrentPage refetches schools, and setting CurrentPage2
 * refetches resources for SelectedSchool using the type that GetSchoolResType flagged as selected,
 * so that method must run first. PlayCommand routes to DoPlay, which streams video and audio
 * through a proxy URL and downloads anything else to a per-user folder before opening it with the
 * shell.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Commands;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Enums;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.View;
using SELMELIO.Reader.View;
using SELMELIO.Enums;
using Newtonsoft.Json;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.ViewModel {
	public class SchoolRegionViewModel : BaseModel {
		#region Field
		/// <summary>
		/// Page size sent as "PageNumber" by both the school request and the resource request.
		/// </summary>
		private string mPageNumber = "12";
		private System.Windows.Input.ICommand mPlayCommand;
		private SELMELIO.ZalreMex.Model.SchoolResModel mSelectedschoolResModel;
		/// <summary>
		/// Holds the last process started by DownLoadFinishCallback; each new open replaces it.
		/// </summary>
		private Process mOtherProcess;
		private SELMELIO.ZalreMex.View.MVPlayer mVideoPlayer;
		private SELMELIO.ZalreMex.View.AudioPlayer mAudioPlayer;
		/// <summary>
		/// Fallback base address for school images when no school storage device is configured; raw
		/// image names are appended to it unchanged.
		/// </summary>
		private string mOssUrl = "http://school-res.example/";
		#endregion // Field

		public System.Windows.Input.ICommand PlayCommand {
			get {
				return mPlayCommand;
			}
			set {
				mPlayCommand = value;
			}
		}

		private ObservableCollection<SchoolResTypeViewModel> mSchoolResTypeList = new ObservableCollection<SchoolResTypeViewModel>();
		public ObservableCollection<SchoolResTypeViewModel> SchoolResTypeList {
			get {
				return mSchoolResTypeList;
			}
			set {
				mSchoolResTypeList = value;
				OnPropertyChanged(() => SchoolResTypeList);
			}
		}

		private ObservableCollection<SchoolViewModel> mSchoolList = new ObservableCollection<SchoolViewModel>();
		public ObservableCollection<SchoolViewModel> SchoolList {
			get {
				return mSchoolList;
			}
			set {
				mSchoolList = value;
				OnPropertyChanged(() => SchoolList);
			}
		}

		private ObservableCollection<SchoolResModel> mSchoolResList = new ObservableCollection<SchoolResModel>();
		public ObservableCollection<SchoolResModel> SchoolResList {
			get {
				return mSchoolResList;
			}
			set {
				mSchoolResList = value;
				OnPropertyChanged(() => SchoolResList);
			}
		}

		private SchoolViewModel mFirstSchool;
		public SchoolViewModel FirstSchool {
			get {
				return mFirstSchool;
			}
			set {
				mFirstSchool = value;
				OnPropertyChanged(() => FirstSchool);
			}
		}

		private SchoolViewModel mSecondSchool;
		public SchoolViewModel SecondSchool {
			get {
				return mSecondSchool;
			}
			set {
				mSecondSchool = value;
				OnPropertyChanged(() => SecondSchool);
			}
		}

		private SchoolViewModel mThirdSchool;
		public SchoolViewModel ThirdSchool {
			get {
				return mThirdSchool;
			}
			set {
				mThirdSchool = value;
				OnPropertyChanged(() => ThirdSchool);
			}
		}

		private SchoolViewModel mSelectedSchool;
		public SchoolViewModel SelectedSchool {
			get {
				return mSelectedSchool;
			}
			set {
				mSelectedSchool = value;
				OnPropertyChanged(() => SelectedSchool);
			}
		}

		/// <summary>
		/// Left at the enum default, Visible, so the home page shows first while the second page
		/// starts collapsed.
		/// </summary>
		private Visibility mHomePageVisibility;
		public Visibility HomePageVisibility {
			get {
				return mHomePageVisibility;
			}
			set {
				mHomePageVisibility = value;
				OnPropertyChanged(() => HomePageVisibility);
			}
		}

		private Visibility mSecondPageVisibility = Visibility.Collapsed;
		public Visibility SecondPageVisibility {
			get {
				return mSecondPageVisibility;
			}
			set {
				mSecondPageVisibility = value;
				OnPropertyChanged(() => SecondPageVisibility);
			}
		}

		private int mCurrentPage = 1;
		public int CurrentPage {
			get {
				return mCurrentPage;
			}
			set {
				// The equality guard keeps a repeated assignment of the same page from sending a
				// second school request.
				if (value == mCurrentPage) {
					return;
				}
				mCurrentPage = value;
				OnPropertyChanged(() => CurrentPage);
				GetSchoolList();
			}
		}

		private int mPageCount = 1;
		public int PageCount {
			get {
				return mPageCount;
			}
			set {
				mPageCount = value;
				OnPropertyChanged(() => PageCount);
			}
		}

		private int mCurrentPage2 = 1;
		public int CurrentPage2 {
			get {
				return mCurrentPage2;
			}
			set {
				// Same guard as CurrentPage, so only a real page change reloads the resource list.
				if (value == mCurrentPage2) {
					return;
				}
				mCurrentPage2 = value;
				OnPropertyChanged(() => CurrentPage2);
				// Reloads with SelectedSchool and the first type whose SchoolResTypeSelected is
				// true, so SelectedSchool must be set and GetSchoolResType must have run before
				// the page changes.
				GetSchoolResList(SelectedSchool, SchoolResTypeList.Where(t => t.SchoolResTypeSelected).FirstOrDefault().SchoolResTypeId, CurrentPage2.ToString());
			}
		}

		private int mPageCount2 = 1;
		public int PageCount2 {
			get {
				return mPageCount2;
			}
			set {
				mPageCount2 = value;
				OnPropertyChanged(() => PageCount2);
			}
		}

		#region Method
		/// <summary>
		/// Posts the current page and page size, and on ErrCode 1 splits the returned page between
		/// three featured slots and SchoolList; any other code or an exception leaves the previous
		/// data in place.
		/// </summary>
		public void GetSchoolList() {
			try {
				var dicPost = new Dictionary<string, string>();
				dicPost.Add("Page", CurrentPage.ToString());
				dicPost.Add("PageNumber", this.mPageNumber);
				var httpHelper = new HttpHelper();
				var response = httpHelper.HttpPost(ConfigHelper.WebServerUrl + "/api/learn/school", dicPost);

				var schoolResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SELMELIO.ZalreMex.Model.SchoolResultModel>(response);
				if (schoolResult.ErrCode == 1) {
					PageCount = schoolResult.SchoolData.PageCount;
					// ElementAtOrDefault yields null for missing positions, so a page with two
					// schools leaves ThirdSchool null.
					FirstSchool = schoolResult.SchoolData.SchoolModelList.ElementAtOrDefault(0);
					this.SetImageSource(FirstSchool);
					SecondSchool = schoolResult.SchoolData.SchoolModelList.ElementAtOrDefault(1);
					this.SetImageSource(SecondSchool);
					ThirdSchool = schoolResult.SchoolData.SchoolModelList.ElementAtOrDefault(2);
					this.SetImageSource(ThirdSchool);
					SchoolList.Clear();
					// Only schools after the first three go to SchoolList. With 12 returned, items
					// 0 to 2 fill the slots and the other 9 are listed; with 3 or fewer,
					// SchoolList stays empty after the Clear.
					if (schoolResult.SchoolData.SchoolModelList.Count > 3) {
						schoolResult.SchoolData.SchoolModelList.RemoveRange(0, 3);
						foreach (var item in schoolResult.SchoolData.SchoolModelList) {
							this.SetImageSource(item);
							SchoolList.Add(item);
						}
					}
				}
			}
			catch (Exception ex) {
				LogHelper.Instance.Error("GetSchoolList 获取学校列表异常：" + ex.ToString());
			}
		}

		/// <summary>
		/// Writes the three image source properties from the first school storage device. Without a
		/// device, the fixed base is prefixed to the names as they stand. Types 0 and 2 first strip
		/// one leading slash or backslash, and types 1 and 3 only log, leaving the sources
		/// unchanged.
		/// </summary>
		private void SetImageSource(SchoolViewModel schoolmodel) {
			try {
				var device = RequestUrls.GetWebDevices(DeviceFlags.School, true).FirstOrDefault();
				if (device == null) {
					schoolmodel.AcrossImageSource2 = mOssUrl + schoolmodel.AcrossImage2;
					schoolmodel.AcrossImageSource = mOssUrl + schoolmodel.AcrossImage;
					schoolmodel.NormalImageSource = mOssUrl + schoolmodel.Image;
					return;
				}

				var serviceType = device.ServiceType;
				switch (serviceType) {
					case 0:
						// The slash is stripped in place on the model, so the stored image names
						// change too.
						if (null != schoolmodel.AcrossImage) {
							if (schoolmodel.AcrossImage.StartsWith("\\") || schoolmodel.AcrossImage.StartsWith("/")) {
								schoolmodel.AcrossImage = schoolmodel.AcrossImage.Substring(1);
							}
						}

						if (null != schoolmodel.Image) {
							if (schoolmodel.Image.StartsWith("\\") || schoolmodel.Image.StartsWith("/")) {
								schoolmodel.Image = schoolmodel.Image.Substring(1);
							}
						}

						if (null != schoolmodel.AcrossImage2) {
							if (schoolmodel.AcrossImage2.StartsWith("\\") || schoolmodel.AcrossImage2.StartsWith("/")) {
								schoolmodel.AcrossImage2 = schoolmodel.AcrossImage2.Substring(1);
							}
						}

						// Type 0 joins the server URL and the trimmed name with nothing in
						// between.
						var webSvrUrl = ExplorerHelper.CreateWebSrvUrlByDev(device);

						var acrossImagePath2 = webSvrUrl + schoolmodel.AcrossImage2;
						var acrossImagePath = webSvrUrl + schoolmodel.AcrossImage;
						var imagePath = webSvrUrl + schoolmodel.Image;

						schoolmodel.AcrossImageSource2 = acrossImagePath2;
						schoolmodel.AcrossImageSource = acrossImagePath;
						schoolmodel.NormalImageSource = imagePath;

						break;
					case 1:
						LogHelper.Instance.Error("not support ftp");
						break;
					case 2:
						if (null != schoolmodel.AcrossImage2) {
							if (schoolmodel.AcrossImage2.StartsWith("\\") || schoolmodel.AcrossImage2.StartsWith("/")) {
								schoolmodel.AcrossImage2 = schoolmodel.AcrossImage2.Substring(1);
							}
						}

						if (null != schoolmodel.AcrossImage) {
							if (schoolmodel.AcrossImage.StartsWith("\\") || schoolmodel.AcrossImage.StartsWith("/")) {
								schoolmodel.AcrossImage = schoolmodel.AcrossImage.Substring(1);
							}
						}

						if (null != schoolmodel.Image) {
							if (schoolmodel.Image.StartsWith("\\") || schoolmodel.Image.StartsWith("/")) {
								schoolmodel.Image = schoolmodel.Image.Substring(1);
							}
						}

						var webSvrUrlAliOss = ExplorerHelper.CreateAliyunWebSrvUrl(device);

						// Type 2 inserts a slash between base and name, so "/img/a.png" becomes
						// base + "/img/a.png" with exactly one separator.
						string acrossImagePath3 = webSvrUrlAliOss + "/" + schoolmodel.AcrossImage;
						string acrossImagePath4 = webSvrUrlAliOss + "/" + schoolmodel.AcrossImage2;
						string imagePath2 = webSvrUrlAliOss + "/" + schoolmodel.Image;
						schoolmodel.AcrossImageSource = acrossImagePath3;
						schoolmodel.AcrossImageSource2 = acrossImagePath4;
						schoolmodel.NormalImageSource = imagePath2;

						break;
					case 3:
						LogHelper.Instance.Error("not support b");
						break;
					default:
						break;
				}
			}
			catch (Exception ex) {
				LogHelper.Instance.Error("SetImageSource 设置图片源异常," + ex.ToString());
			}
		}

		/// <summary>
		/// Rebuilds SchoolResTypeList from the returned type numbers and marks the first one
		/// selected; the CurrentPage2 setter relies on that flag. An ErrCode other than 1 leaves
		/// the old list intact.
		/// </summary>
		public void GetSchoolResType(SchoolViewModel schoolmodel) {
			try {
				var dicPost = new Dictionary<string, string>();
				dicPost.Add("orgid", schoolmodel.Orgid);
				var httpHelper = new HttpHelper();
				var response = httpHelper.HttpPost(ConfigHelper.WebServerUrl + "/api/learn/getschoolrestype", dicPost);

				var schoolResResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SELMELIO.ZalreMex.Model.SchoolResTypeResultModel>(response);
				if (schoolResResult.ErrCode == 1) {
					SchoolResTypeList.Clear();
					for (int i = 0; i < schoolResResult.TypeNumberList.Count; i++) {
						var schoolresTypemodel = new SchoolResTypeViewModel();
						schoolresTypemodel.SchoolResTypeId = schoolResResult.TypeNumberList[i];
						if (i == 0) {
							schoolresTypemodel.SchoolResTypeSelected = true;
						}
						SchoolResTypeList.Add(schoolresTypemodel);
					}
				}
			}
			catch (Exception ex) {
				LogHelper.Instance.Error("GetSchoolResType 获取学校资源类型异常：" + ex.ToString());
			}
		}

		/// <summary>
		/// Posts the school's orgid, page, page size and type, and on ErrCode 1 updates PageCount2
		/// and replaces SchoolResList. The page defaults to "1" when a caller changes school or
		/// type.
		/// </summary>
		public void GetSchoolResList(SchoolViewModel schoolmodel, string restype, string currentpage = "1") {
			try {
				var dicPost = new Dictionary<string, string>();
				dicPost.Add("orgid", schoolmodel.Orgid);
				dicPost.Add("Page", currentpage);
				dicPost.Add("PageNumber", this.mPageNumber);
				dicPost.Add("SchelResType", restype);
				var httpHelper = new HttpHelper();
				var response = httpHelper.HttpPost(ConfigHelper.WebServerUrl + "/api/learn/getschoolreslist", dicPost);

				var schoolResResult = Newtonsoft.Json.JsonConvert.DeserializeObject<SchoolResDataModel>(response);
				if (schoolResResult.ErrCode == 1) {
					this.PageCount2 = schoolResResult.SchoolResData.PageCount;
					SchoolResList.Clear();
					foreach (var item in schoolResResult.SchoolResData.SchoolResList) {
						SchoolResList.Add(item);
					}
				}
			}
			catch (Exception ex) {
				LogHelper.Instance.Error("GetSchoolResType 获取学校资源类型异常：" + ex.ToString());
			}
		}
		#endregion // Method
		#region 构造函数
		public SchoolRegionViewModel() {
			// The command parameter must be a SchoolResModel; DoPlay ignores a null parameter.
			PlayCommand = new DelegateCommand<SELMELIO.ZalreMex.Model.SchoolResModel>(DoPlay);
		}
		#endregion // 构造函数
		#region 方法
		/// <summary>
		/// 打开资源文件
		/// </summary>
		/// <param name="selectedschoolresmodel"></param>
		void DoPlay(SELMELIO.ZalreMex.Model.SchoolResModel selectedschoolresmodel) {
			// A null item does nothing, and a user who is not logged in is sent to login instead
			// of playing.
			if (null == selectedschoolresmodel) {
				return;
			}

			if (!CommonParamter.Instance.IsLogin) {
				LoginCommand.UserLogin();
				return;
			}

			string extension = Path.GetExtension(selectedschoolresmodel.SchoolResPath);
			string fileName = Path.GetFileName(selectedschoolresmodel.SchoolResPath);
			// The extension is lowercased before the lookup, so ".MP4" and ".mp4" match the same
			// entry in the format lists.
			if (FileFormat.lstFormateMV.Contains(extension.ToLower())) {
				// GetFilePath resolves the cloud path to a server or signed address, and the proxy
				// then wraps it; when a resource key exists it is passed to the proxy as the
				// secret key.
				string mediaFile = GetFilePath(selectedschoolresmodel.SchoolResPath);
				if (!string.IsNullOrEmpty(selectedschoolresmodel.SchoolResKey)) {
					try {
						var proxyParas = new HttpProxyParas {
							Src = mediaFile,
							SecretKey = "SELMELIO-" + selectedschoolresmodel.SchoolResKey
						};

						// If proxy creation throws here, mediaFile keeps the unproxied address and
						// playback still proceeds with it.
						mediaFile = SELMELIO.ZalreMex.Common.MediaPlayerHelper.ResProxy.CreateProxyUrl(proxyParas);
					}
					catch (Exception) {
					}
				}
				else {
					var proxyParas = new HttpProxyParas {
						Src = mediaFile
					};

					mediaFile = SELMELIO.ZalreMex.Common.MediaPlayerHelper.ResProxy.CreateProxyUrl(proxyParas);
				}

				OpenVideoResource(mediaFile, "", "");
				return;
			}
			else if (FileFormat.lstFormateSound.Contains(extension.ToLower())) {
				string mediaFile = GetFilePath(selectedschoolresmodel.SchoolResPath);
				if (!string.IsNullOrEmpty(selectedschoolresmodel.SchoolResKey)) {
					var proxyParas = new HttpProxyParas {
						Src = mediaFile,
						SecretKey = selectedschoolresmodel.SchoolResKey
					};
					mediaFile = SELMELIO.ZalreMex.Common.MediaPlayerHelper.ResProxy.CreateProxyUrl(proxyParas);
				}
				else {
					var proxyParas = new HttpProxyParas {
						Src = mediaFile
					};
					mediaFile = SELMELIO.ZalreMex.Common.MediaPlayerHelper.ResProxy.CreateProxyUrl(proxyParas);
				}
				// The same proxy URL is passed as both the file path and the data folder of the
				// audio player.
				OpenAudioResource(mediaFile, "", mediaFile);
				return;
			}

			// Anything that is neither video nor audio is downloaded into this per-user folder
			// under the resource's name.
			string resFolder = UtilityHelper.GetResUserAesEncFolder(CommonParamter.Instance.CurrentUserId);
			string resLocalPath = Path.Combine(resFolder, selectedschoolresmodel.SchoolResName);
			// Rejects names that resolve outside the user folder, such as "..\x.doc", logging and
			// stopping before any download starts.
			if (!IsInsideFolder(resFolder, resLocalPath)) {
				LogHelper.Instance.Error("DoPlay 资源名称无效：" + selectedschoolresmodel.SchoolResName);
				return;
			}

			// DownLoadFinishCallback reads this field instead of receiving the resource, so it
			// refers to the most recent DoPlay call.
			mSelectedschoolResModel = selectedschoolresmodel;
			var downloadHelper = new ResDownloadHelper {
				ResLocalPath = resLocalPath,
				ResPath = selectedschoolresmodel.SchoolResPath,
				DownLoadFinishCallback = new SELMELIO.ZalreMex.Common.DownLoadFinish(DownLoadFinishCallback)
			};
			downloadHelper.ResDownLoadAsync();
		}

		/// <summary>
		/// Normalises both paths and appends one separator before the prefix test. Example: root
		/// "C:\res\" does not prefix "C:\res2\a\", and "C:\res\..\x" resolves to "C:\x\", so both
		/// are rejected. The comparison ignores case, and an empty base means the current
		/// directory.
		/// </summary>
		private static bool IsInsideFolder(string baseFolder, string path) {
			string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(path)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Treats savePath as a folder, adds the server file name, and starts that file with its
		/// default shell handler only if it exists.
		/// </summary>
		private void DownLoadFinishCallback(string savePath) {
			string fileName = Path.GetFileName(mSelectedschoolResModel.SchoolResPath);
			string svrfilePath = Path.Combine(savePath, fileName);
			string extension = Path.GetExtension(svrfilePath);
			string decfilePath = Path.Combine(savePath, "dec" + extension);
			if (File.Exists(svrfilePath)) {
				mOtherProcess = Process.Start(svrfilePath);
			}
		}

		/// <summary>
		/// 打开视频资源
		/// </summary>
		/// <param name="strFilePath"></param>
		/// <param name="strTitle"></param>
		/// <param name="strDataDir"></param>
		private void OpenVideoResource(string strFilePath, string strTitle, string strDataDir) {
			// The window is shown without blocking, so each call opens a new player and keeps only
			// the latest in mVideoPlayer.
			mVideoPlayer = new SELMELIO.ZalreMex.View.MVPlayer(strFilePath, strTitle);
			mVideoPlayer.WindowStartupLocation = WindowStartupLocation.CenterOwner;//视频Dialog显示风格，屏幕居中显示  
			mVideoPlayer.Owner = System.Windows.Application.Current.MainWindow;
			mVideoPlayer.DataFolderPath = strDataDir;
			mVideoPlayer.Show();
			mVideoPlayer.Activate();

		}

		/// <summary>
		/// 打开音频资源
		/// </summary>
		/// <param name="strFilePath"></param>
		/// <param name="strTitle"></param>
		/// <param name="strDataDir"></param>
		private void OpenAudioResource(string strFilePath, string strTitle, string strDataDir) {
			mAudioPlayer = new SELMELIO.ZalreMex.View.AudioPlayer(strFilePath, strTitle, null);
			mAudioPlayer.DataFolderPath = strDataDir;
			var zalreMexWindow = System.Windows.Application.Current.MainWindow;//Window获取方式必须从Application获取，否则会空指针  
			// When the main window is maximized, the screen bounds give the origin instead of the
			// window's Left and Top.
			if (zalreMexWindow.WindowState == WindowState.Maximized) {
				var currentScreen = System.Windows.Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(zalreMexWindow).Handle);
				// Centres the player horizontally on the main window. Example: Left 100,
				// ActualWidth 1200 and player Width 400 give 100 + 600 - 200 = 500.
				mAudioPlayer.Left = (currentScreen.Bounds.X + zalreMexWindow.ActualWidth / 2) - mAudioPlayer.Width / 2;

				// Puts the player's bottom edge 60 units above the main window's bottom. Example:
				// Top 50, ActualHeight 800 and player Height 100 give 50 + 740 - 100 = 690.
				mAudioPlayer.Top = (currentScreen.Bounds.Y + (zalreMexWindow.ActualHeight - 60)) - mAudioPlayer.Height;
			}
			else {
				mAudioPlayer.Left = (zalreMexWindow.Left + zalreMexWindow.ActualWidth / 2) - mAudioPlayer.Width / 2;

				mAudioPlayer.Top = (zalreMexWindow.Top + (zalreMexWindow.ActualHeight - 60)) - mAudioPlayer.Height;
			}

			mAudioPlayer.Owner = zalreMexWindow;
			mAudioPlayer.Activate();
			// Topmost keeps the small audio window above the main window while playing.
			mAudioPlayer.Topmost = true;
			mAudioPlayer.Show();
		}

		/// <summary>
		/// Resolves a cloud path using only the first resource device, because every case returns.
		/// Type 0 joins the trimmed path to the web server URL. Type 2 either requests a signed URL
		/// for a private bucket or builds a public one. Every other case, and an empty device list,
		/// returns an empty string.
		/// </summary>
		private string GetFilePath(string cloudPath) {
			var devices = RequestUrls.GetWebDevices(DeviceFlags.Resource, true);
			foreach (var device in devices) {
				var type = device.ServiceType;
				switch (type) {
					case 0:
						var webSvrUrl = ExplorerHelper.CreateWebSrvUrlByDev(device);
						if (cloudPath.StartsWith("\\") || cloudPath.StartsWith("/")) {
							cloudPath = cloudPath.Substring(1);
						}

						return Path.Combine(webSvrUrl, cloudPath);
					case 1:
						LogHelper.Instance.Error("not support ftp");
						return "";
					case 2:
						string relativefilepath = cloudPath;
						if (relativefilepath.StartsWith("\\") ||
							relativefilepath.StartsWith("/")) {
							relativefilepath = relativefilepath.Substring(1);
						}

						var acl = device.BucketAcl;
						// A private bucket needs a signed URL from the server; only response code
						// 110 counts as success, and any other code yields an empty string.
						if (acl == "private") {
							var jsonParam = "{}";
							string reqUrl = ExplorerHelper.CreateRequestAliyunUrl(device.Id,
								relativefilepath, jsonParam);
							string result = new HttpHelper().HttpGet(reqUrl);
							var jsResult = Newtonsoft.Json.JsonConvert.DeserializeObject<OssUrlResultModel>(result);
							if (jsResult.Code == 110) {
								return jsResult.OssUrl;
							}
							else {
								return "";
							}
						}
						else {
							return ExplorerHelper.CreateAliyunWebSrvUrl(device) + "/" + relativefilepath;
						}
					case 3:
						LogHelper.Instance.Error("not support baiduocs");
						return "";
					default:
						return "";
				}
			}

			return "";
		}
		#endregion // 方法
	}
}
