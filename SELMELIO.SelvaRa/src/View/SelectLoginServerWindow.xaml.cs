using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.LantevanUtility;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.SelvaRa.View
{
    /// <summary>
    /// Interaction logic for SelectLoginServerWindow.xaml
    /// </summary>
    public partial class SelectLoginServerWindow : Window
    {
        ServerInfoDataAccess mServerInfoDA = new ServerInfoDataAccess();

        #region 登录服务列表
        public ObservableCollection<ServerInfoModel> LstServerInfo
        {
            get
            {
                return (ObservableCollection<ServerInfoModel>)GetValue(LstServerInfoProperty);
            }
            set
            {
                SetValue(LstServerInfoProperty, value);
            }
        }
        #endregion

        #region 登录服务列表依赖属性
        public static readonly DependencyProperty LstServerInfoProperty = DependencyProperty.Register("LstServerInfo", typeof(ObservableCollection<ServerInfoModel>), typeof(SelectLoginServerWindow), new PropertyMetadata(new ObservableCollection<ServerInfoModel>()));
        #endregion


        #region 选择服务信息回传事件
        public SetServerInfo SetServerInfoCallBack { get; set; }

        public delegate void SetServerInfo(ServerInfoModel serverInfo);
        #endregion

        #region 窗口构造函数
        public SelectLoginServerWindow()
        {
            InitializeComponent();
            Loaded += Window_Loaded;
        }
        #endregion

        #region 窗口加载完成事件
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The spinner covers the list until loading ends. GetServerLst catches its own errors,
            // so the list is always shown again.
            gridWaiting.Visibility = Visibility.Visible;
            bordata.Visibility = Visibility.Hidden;
            await GetServerLst();
            gridWaiting.Visibility = Visibility.Hidden;
            bordata.Visibility = Visibility.Visible;
        }
        #endregion

        #region 拖动窗体
        /// <summary>
        /// 拖动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleBor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion

        #region 关闭窗口
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("关闭选择服务画面失败。" + ex.ToString());
            }
        }
        #endregion

        #region 确认按钮点击事件
        /// <summary>
        /// 确认按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //拿到选中
                ServerInfoModel ret = LstServerInfo.Where(a => a.IsSelected == true)?.FirstOrDefault();
                // Selection lives on each model through the two-way IsSelected binding. If nothing
                // is selected, the user is prompted and the window stays open.
                if (ret == null)
                {
                    CustomMessageBox.Info("请先选中服务。", "确定", "", this, WindowStartupLocation.CenterOwner);
                    return;
                }
                // Deleting first means the table keeps only the latest choice. If either call
                // throws, the error is logged, the window stays open and the callback does not
                // run.
                mServerInfoDA.DelServerInfo();
                mServerInfoDA.InsertServerInfo(ret);

                // The caller is notified only after the choice is saved.
                SetServerInfoCallBack?.Invoke(ret);
                Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("选择服务数据完成失败，失败原因：{0}。", ex));
            }
        }
        #endregion

        #region 储存服务信息文件
        private void SaveUserInfo(ServerInfoModel serverInfo)
        {
            try
            {
                if (serverInfo == null)
                {
                    return;
                }

                //创建服务信息保存文件夹
                string filePath = LantevanPathHelper.GetServerFilePath();
                string fileDir = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(fileDir))
                {
                    Directory.CreateDirectory(fileDir);
                }

                using (StreamWriter sr = new StreamWriter(filePath, false))
                {
                    string json = JsonHelper.Instance.ScriptSerialize(serverInfo);
                    sr.WriteLine(json);
                    sr.Close();
                    sr.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("保存服务信息文件失败。" + ex.ToString());
            }
        }
        #endregion

        #region 从接口获取服务列表 
        private async Task<ObservableCollection<ServerInfoModel>> GetServerLst()
        {
            // A fresh collection is assigned before loading. Otherwise items would go into the
            // metadata default instance, which every window of this type shares.
            LstServerInfo = new ObservableCollection<ServerInfoModel>();
            try
            {
                var result = await HttpHelper.HttpGetAsync(ConfigHelper.WebServerUrl + "tenant/queryTenant.json");
                var serverInfoResultModel = JsonHelper.Instance.JsonsDeserialize<ServerInfoResultModel>(result);
                var listServerInfo = serverInfoResultModel?.LstServerInfo;
                // This is null when the response is empty or has no list, and is treated like an
                // empty list.
                if (listServerInfo == null)
                {
                    listServerInfo = new List<ServerInfoModel>();
                }
                // The built-in default is added only when the service returned no entry flagged as
                // default, so the list is never empty and the default is not duplicated.
                if (!listServerInfo.Any(a => a.TenantType == true))
                {
                    listServerInfo.Add(new ServerInfoModel
                    {
                        TenantId = "110000006",
                        TenantName = "智慧教学示范平台",
                        ServerEndTime = new DateTime(2099, 12, 31),   //默认有效期到2099年12月31日
                        TenantType = true
                    });
                }
                // Sorting by the boolean puts entries with TenantType true first, because true
                // ranks above false. OrderByDescending is stable, so the server's order is
                // otherwise kept and a default appended at the end still moves to the top.
                listServerInfo = listServerInfo.OrderByDescending(a => a.TenantType)?.ToList();
                foreach (var item in listServerInfo)
                {
                    LstServerInfo.Add(item);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("获取服务列表接口数据失败，失败原因：{0}。", ex));
                // On any failure, whether request or parse, the list holds only the built-in
                // default, so the user can still choose and confirm.
                LstServerInfo.Add(new ServerInfoModel
                {
                    TenantId = "110000006",
                    TenantName = "智慧教学示范平台",
                    ServerEndTime = new DateTime(2099, 12, 31),//默认有效期到2099年12月31日
                    TenantType = true
                });
            }
            return LstServerInfo;


        }
        #endregion
    }
}
