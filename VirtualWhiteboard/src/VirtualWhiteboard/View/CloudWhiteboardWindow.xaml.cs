/*
 * Lists whiteboards saved in the cloud as thumbnails and lets the user open, export or delete one.
 * Loading the window asks the view model for page 1, and the result comes back through
 * CloudWhiteboardLoad. That method works out the page count on the basis of fifteen records per
 * page, builds CloudWhiteboard items on the UI thread and rebuilds the row of numbered page
 * buttons. The previous, next and number buttons update cloudWhiteIndex and query again, so every
 * page change goes through the same load path. Thumbnail button clicks arrive in
 * CloudWhite_ButtonClick, which hands deletion to the view model, opening to the main window and
 * export to a PNG writer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using VirtualWhiteboard.Model.Control;
using VirtualWhiteboard.ViewModels;
using System.IO;
using MyMessageHub;
using System.Windows.Threading;
using Rostrum.Controls;
using Rostrum.Entity;
using Rostrum.Util.FileTransferApi;
using Rostrum.Util;
using NLog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using Application = System.Windows.Application;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace VirtualWhiteboard.View
{
	/// <summary>
	/// CloudWhiteboardWindow.xaml 的交互逻辑
	/// </summary>
	public partial class CloudWhiteboardWindow : Window
	{
		private static Logger logger = LogManager.GetLogger(typeof(CloudWhiteboardWindow).FullName);

		/// <summary>
		/// cloudWhiteIndex is the 1-based page now shown; cloudWhiteboardPageCount is set by
		/// CloudWhiteboardLoad from the record total.
		/// </summary>
		private int cloudWhiteboardPageCount = 0,cloudWhiteIndex=1;//当前页云黑板

		/// <summary>
		/// Target file of the last export; SavePhoto() returns null on cancel, so it is null or
		/// empty then.
		/// </summary>
		private string Path;

		public CloudWhiteboardWindow()
		{
			this.InitializeComponent();
			// Replaces the instance created by the field initializer, which runs before this
			// constructor body.
			viewModel = WBDataContext.viewModel;
			this.DataContext = viewModel;
			// The thumbnails' open, export and delete buttons bubble up to the list; the handler is
			// handed the thumbnail that raised them, not the list.
			cloudWhite.AddHandler(CloudWhiteboard.ButtonClickEvent, new EventHandler<CloudWhiteboard.ButtonClickEventArgs>((s, e) => CloudWhite_ButtonClick(e.OriginalSource, e)));
		}

		public ViewModels.ViewModel viewModel = new ViewModel();

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			HelperMethod.cloudWhiteboardWindow.viewModel.QueryCloud(1);
			// Lets other code close this window by sending the "CloseCloudWindow" message.
			MessageHub.Register("CloseCloudWindow", CloseCloudWindow);
		}
		private List<CloudWhiteboard> cloudslist = new List<CloudWhiteboard>();
		private List<string> imgelist = new List<string>();

		/// <summary>
		/// Exceptions from Close are swallowed and the handler always reports true to MessageHub.
		/// </summary>
		private bool CloseCloudWindow(params object[] i)
		{
			try
			{
				this.Close();
			}
			catch (Exception ex)
			{
				// ignored
			}
			return true;
		}
		private void CloudListShow()
		{
			if (cloudWhitekTotalSize > 0)
			{
				viewModel.CloudListVisbile = Visibility.Visible;
				viewModel.CloudNullVisbile = Visibility.Collapsed;
			}
			else
			{
				viewModel.CloudListVisbile = Visibility.Collapsed;
				viewModel.CloudNullVisbile = Visibility.Visible;
			}
		}

		/// <summary>
		/// Stores the chosen name in Path instead of returning it; on cancel Path keeps its
		/// previous value.
		/// </summary>
		public void SavePhoto(string istrImagePath)
		{
			SaveFileDialog m_SaveFileDialog = new SaveFileDialog();
			m_SaveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			m_SaveFileDialog.Filter = "jpg文件(*.jpg)|*.jpg";
			m_SaveFileDialog.Title = "黑板保存";
			m_SaveFileDialog.FileName = "黑板" + DateTime.Now.ToString("yyyyMMddHHmmss");
			if (m_SaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				Path = m_SaveFileDialog.FileName;
			}
		}

		/// <summary>
		/// Returns the chosen file name, or null on cancel. The busy overlay is turned on only when
		/// a name is chosen, so the caller must clear IsBusy after writing.
		/// </summary>
		public string SavePhoto()
		{
			SaveFileDialog m_SaveFileDialog = new SaveFileDialog();
			m_SaveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			m_SaveFileDialog.Filter = "jpg文件(*.jpg)|*.jpg";
			m_SaveFileDialog.Title = "黑板保存";
			m_SaveFileDialog.FileName = "黑板" + DateTime.Now.ToString("yyyyMMddHHmmss");
			if (m_SaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = true;
				HelperMethod.cloudWhiteboardWindow.viewModel.LoadingMsg = "正在保存,请稍候";
				return m_SaveFileDialog.FileName;
			}
			return null;
		}

		public void CloudWhiteboardLoad(int page, PageResult<CloudWhiteboardRespData> result)
		{
			try
			{


				cloudslist.Clear();
				// A page of zero or less is treated as page 1.
				if (page <= 0)
				{
					page = 1;
				}
				cloudWhiteIndex = page;
				// Rounds up so a partial last page counts, e.g. Total 31 gives 31 / 15 = 2.07,
				// which gives 3 pages.
				double count = result.Total * 1.0 / 15;
				cloudWhiteboardPageCount = (int)Math.Ceiling(count);
				cloudWhitekTotalSize = result.Total;
				// An empty list lets the loop below run without a null check.
				if (result.Records == null)
				{
					result.Records = new List<CloudWhiteboardRespData>();
				}

				// BeginInvoke only queues this work, so the finally block below clears IsBusy
				// before the thumbnails are built.
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					if (cloudWhitekTotalSize <= 0)
					{
						HelperMethod.cloudWhiteboardWindow.viewModel.CloudListVisbile = Visibility.Collapsed;
						HelperMethod.cloudWhiteboardWindow.viewModel.CloudNullVisbile = Visibility.Visible;
						return;
					}

					// One data object is reused for every record, so a record with an empty Name
					// or CreateTimeFormat shows the previous record's value.
					CloudWhiteboardData data = new CloudWhiteboardData();
					foreach (var cloud in result.Records)
					{
						if (!string.IsNullOrEmpty(cloud.Name))
						{
							data.SaveName = cloud.Name;
						}
						if (!string.IsNullOrEmpty(cloud.CreateTimeFormat))
						{
							// DateTime.TryParse reads the text using the current culture; text
							// that does not match is shown as received.
							DateTime dtnow;
							if (DateTime.TryParse(cloud.CreateTimeFormat, out dtnow))
								data.Savedate = dtnow.ToString("yyyy/MM/dd HH:mm");
							else
								data.Savedate = cloud.CreateTimeFormat;
						}

						data.ImgPath = (cloud.Pic);
						data.ID = cloud.ResourceId.ToString();


						CloudWhiteboard cso = new CloudWhiteboard();
						cso.SaveDateT = data.Savedate;
						cso.SaveNameT = data.SaveName;
						// Records without a picture URL are skipped and never become thumbnails.
						if (string.IsNullOrEmpty(data.ImgPath))
							continue;
						cso.WhiteboardImg = new BitmapImage(new Uri(data.ImgPath, UriKind.Absolute));
						cso.WbId = data.ID;
						cso.ImgePath = data.ImgPath;
						cloudslist.Add(cso);
					}


					// From here cloudWhitekTotalSize holds the number of thumbnails built for this
					// page, not the server total.
					cloudWhitekTotalSize = cloudslist.Count;
					if (cloudWhitekTotalSize > 0)
					{
						// Clearing ItemsSource first makes the list rebind even when the same list
						// instance is assigned again.
						cloudWhite.ItemsSource = null;
						cloudWhite.ItemsSource = cloudslist;
						HelperMethod.cloudWhiteboardWindow.viewModel.CloudListVisbile = Visibility.Visible;
						HelperMethod.cloudWhiteboardWindow.viewModel.CloudNullVisbile = Visibility.Collapsed;

						CloudWhiteboardNavigation.Children.Clear();
						BuildPageNavigation(page);
					}
					else
					{
						HelperMethod.cloudWhiteboardWindow.viewModel.CloudListVisbile = Visibility.Collapsed;
						HelperMethod.cloudWhiteboardWindow.viewModel.CloudNullVisbile = Visibility.Visible;
					}
				}), new object[0]);
			}
			catch (Exception ex)
			{
				logger.Error(ex);
			}
			finally
			{
				HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = false;
				GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
			}
		}

		/// <summary>
		/// Set from the server total, then overwritten on the UI thread with the count of built
		/// thumbnails.
		/// </summary>
		private int cloudWhitekTotalSize;

		private void OnCloudWhiteboardNextPage(object sender, RoutedEventArgs e)
		{
			// At the last page nothing is queried; the button is only unchecked so it does not
			// stay selected.
			if (cloudWhiteIndex >= cloudWhiteboardPageCount)
			{
				this.CloudWhiteboardPrevious.IsChecked = false;
				this.CloudWhiteboardNext.IsChecked = false;
				return;
			}

			cloudWhiteIndex += 1;
			HelperMethod.cloudWhiteboardWindow.viewModel.QueryCloud(cloudWhiteIndex);
			this.CloudWhiteboardPrevious.IsChecked = false;
			this.CloudWhiteboardNext.IsChecked = false;
		}

		private void OnCloudWhiteboardPreviousPage(object sender, RoutedEventArgs e)
		{
			if (cloudWhiteIndex <= 1)
			{
				this.CloudWhiteboardNext.IsChecked = false;
				this.CloudWhiteboardPrevious.IsChecked = false;
				return;
			}			

			cloudWhiteIndex -= 1;
			HelperMethod.cloudWhiteboardWindow.viewModel.QueryCloud(cloudWhiteIndex);
			this.CloudWhiteboardNext.IsChecked = false;
			this.CloudWhiteboardPrevious.IsChecked = false;
		}

		private void OnCloudWhiteboardSwitchPage(object sender, RoutedEventArgs e)
		{
			// Page buttons are built by BuildPageNavigation with their page number as string
			// Content, which is parsed back here.
			RadioButton rdb = sender as RadioButton;
			if (rdb == null)
			{
				return;
			}

			int pageIndex = 0;
			if (!int.TryParse((string) rdb.Content, out pageIndex))
			{
				return;
			}
			this.CloudWhiteboardPrevious.IsChecked = false;
			this.CloudWhiteboardNext.IsChecked = false;
			cloudWhiteIndex = pageIndex;
			HelperMethod.cloudWhiteboardWindow.viewModel.QueryCloud(pageIndex);
		}

		/// <summary>
		/// Shows at most five page buttons. With ten pages: page 1 gives 1–5, page 5 gives
		/// StartIndex 3 and pages 4–8, and page 8 (greater than 10 - 3) gives StartIndex 5 and
		/// pages 6–10.
		/// </summary>
		private void BuildPageNavigation(int page)
		{
			List<int> querryList = new List<int>();
			if (cloudWhiteboardPageCount <= 5)
			{
				for (int i = 0; i < cloudWhiteboardPageCount; i++)
				{
					querryList.Add(i + 1);
				}
			}
			else
			{
				int StartIndex = 0;
				if (page > (cloudWhiteboardPageCount - 3))
				{
					StartIndex = cloudWhiteboardPageCount - 5;
				}
				else if (page > 2)
				{
					StartIndex = page - 2;
				}
				for (int i = StartIndex; i < (StartIndex + 5); i++)
				{
					querryList.Add(i + 1);
				}
			}

			foreach (var item in querryList)
			{
				// The button for the current page starts checked.
				RadioButton rdbTemp = new RadioButton();
				rdbTemp.Content = item.ToString();
				if (item == page)
				{
					rdbTemp.IsChecked = true;
				}
				CloudWhiteboardNavigation.Children.Add(rdbTemp);
			}

			// At the first or last page the matching arrow gets a "No" cursor and an empty-string
			// Tag; otherwise it gets a hand cursor and a null Tag.
			if (page == 1)
			{
				this.CloudWhiteboardPrevious.Cursor = Cursors.No;
				this.CloudWhiteboardPrevious.Tag = "";
			}
			else
			{
				this.CloudWhiteboardPrevious.Cursor = Cursors.Hand;
				this.CloudWhiteboardPrevious.Tag = null;
			}


			if (page == cloudWhiteboardPageCount)
			{
				this.CloudWhiteboardNext.Cursor = Cursors.No;
				this.CloudWhiteboardNext.Tag = "";
			}
			else
			{
				this.CloudWhiteboardNext.Cursor = Cursors.Hand;
				this.CloudWhiteboardNext.Tag = null;
			}
		}

		/// <summary>
		/// sender is the thumbnail that raised the event, as routed in the constructor. e.Tag
		/// selects the action: "Delete", "Open" or "Save".
		/// </summary>
		private void CloudWhite_ButtonClick(object sender, CloudWhiteboard.ButtonClickEventArgs e)
		{
			if (e.Tag == "Delete")
			{
				try
				{
					// The busy overlay is raised before the confirmation dialog and cleared only
					// when the user declines; on confirm, DeltetCloud receives the thumbnail.
					HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = true;
					HelperMethod.cloudWhiteboardWindow.viewModel.LoadingMsg = "正在删除，请稍候...";
					var i = MessageBoxWindow.DgShow("确认删除该黑板内容？", "删除黑板后将无法复原", this);
					if (i == 0)
					{
						HelperMethod.cloudWhiteboardWindow.viewModel.DeltetCloud(sender);
					}
					else
					{
						HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = false;
					}
				}
				catch (Exception ex)
				{
				}
			}
			else if (e.Tag == "Open")
			{
				// Each thumbnail's DataContext is its own CloudWhiteboard entry from cloudslist,
				// so the cast yields the data item.
				var item = (sender as CloudWhiteboard).DataContext as CloudWhiteboard;
				HelperMethod.VirtualWBmainWindow.InsertWb(item);
				WBDataContext.helperMethod.OpenWhiteboard();
				this.Close();
			}
			else if (e.Tag == "Save")
			{
				try
				{
					var item = (sender as CloudWhiteboard).DataContext as CloudWhiteboard;
					Path = SavePhoto();
					// A cancelled dialog returns here without touching IsBusy, because SavePhoto()
					// set it only on OK.
					if (string.IsNullOrEmpty(Path))
					{
						return;
					}
					SaveBitmapImageIntoFile(item.WhiteboardImg, Path);
					HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = false;
					CommonHelper.CreateMessageT("导出成功!", null, 500, 3, 1);
				}
				catch (Exception ex)
				{
					HelperMethod.cloudWhiteboardWindow.viewModel.IsBusy = false;
					CommonHelper.CreateMessageT("导出失败!", null, 500, 3, 2);
				}
			}
		}

		/// <summary>
		/// Always writes PNG data, whatever extension the path has. FileMode.Create overwrites an
		/// existing file, and an empty path writes nothing.
		/// </summary>
		public static void SaveBitmapImageIntoFile(BitmapImage bitmapImage, string filePath)
		{
			if (string.IsNullOrEmpty(filePath)) return;
			BitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
			using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
			{
				encoder.Save(fileStream);
			}
		}

		private void Button_CloseWindow(object sender, RoutedEventArgs e)
		{
			// Closing the list returns the user to the whiteboard via OpenWhiteboard.
			this.Close();
			WBDataContext.helperMethod.OpenWhiteboard();
		}
	}
}
