using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using FrameWindow = Rostrum.Controls.FrameWindow;
using Student.BusinessContext;
using Student.Entity;
using Student.Util;
using Student.Util.HttpEngine;

namespace Student
{
    /// <summary>
    /// The new-student channel (ucNewStudentIDcard): a new student gives name, ID card number and
    /// the captcha; once the server knows them, the new student's page (NewStudentModule) opens,
    /// and when it is done the student is signed in with the token the server gave.
    /// </summary>
    public class NewStudentIDcardModel : ViewModelBase
    {
        private string realName;
        private string identityCard;
        private string txtCode;
        private string errInfo;
        private BitmapImage imgVerifyCode;
        private string captchaId;
        private string token;
        private FrameWindow infoWindow;

        /// <summary>
        /// Made when the channel first opens, after its "ClearucNewUser" was sent, so the first
        /// captcha is asked for here.
        /// </summary>
        public NewStudentIDcardModel()
        {
            MyMessageHub.MessageHub.Register("ClearucNewUser", Clear);
            RefreshVerifyCode();
        }

        public string RealName
        {
            get { return realName; }
            set { Set(ref realName, value); }
        }

        public string IdentityCard
        {
            get { return identityCard; }
            set { Set(ref identityCard, value); }
        }

        public string TxtCode
        {
            get { return txtCode; }
            set { Set(ref txtCode, value); }
        }

        public string ErrInfo
        {
            get { return errInfo; }
            set { Set(ref errInfo, value); }
        }

        public BitmapImage ImgVerifyCode
        {
            get { return imgVerifyCode; }
            set { Set(ref imgVerifyCode, value); }
        }

        public ICommand RefreshVerifyCodeCmd
        {
            get { return new RelayCommand(RefreshVerifyCode); }
        }

        public ICommand SubmitCmd
        {
            get { return new RelayCommand(Submit); }
        }

        /// <summary>
        /// Empties the form and shows a new captcha (hub "ClearucNewUser", when the channel opens).
        /// </summary>
        private bool Clear(params object[] args)
        {
            RealName = "";
            IdentityCard = "";
            ErrInfo = "";
            RefreshVerifyCode();
            return true;
        }

        private async void RefreshVerifyCode()
        {
            TxtCode = "";
            VerifyCode code = null;
            bool ok = await Task.Run(() => HttpEngine.loginApi.GetVerifyCode(out code, out string msg));
            if (ok && code != null)
            {
                captchaId = code.CaptchaId;
                ImgVerifyCode = CommonHelper.BytesToBitmapImage(Convert.FromBase64String(code.ImageString));
            }
            else
            {
                ImgVerifyCode = new BitmapImage(new Uri("pack://application:,,,/Resources/Images/Login/red-cross.png", UriKind.RelativeOrAbsolute));
            }
        }

        private async void Submit()
        {
            ErrInfo = "";
            string data = JsonConvert.SerializeObject(new { realName = RealName, identityCard = IdentityCard, captcha = TxtCode });
            string bindPhone = "1", msg = "";
            bool ok = await Task.Run(() => LoginApi.NewUserLogin(captchaId, data, out int code, out bindPhone, out token, out msg));
            if (!ok)
            {
                ErrInfo = msg;
                RefreshVerifyCode();
                return;
            }
            MyMessageHub.MessageHub.Register("CompleteUserInfoNewS", AfterNewStudentInfo);
            infoWindow = new FrameWindow(new NewStudentModule(string.Format(BusinessUrl.NewStudentInfo, Uri.EscapeDataString(token ?? ""), bindPhone)), "新生通道")
            {
                Owner = AppViewModel.Login.NewStudentIDcardWindow
            };
            infoWindow.ShowDialog();
            MyMessageHub.MessageHub.UnRegister("CompleteUserInfoNewS", AfterNewStudentInfo);
        }

        /// <summary>
        /// The page went back ("0") or finished: finished signs the new student in.
        /// </summary>
        private bool AfterNewStudentInfo(params object[] args)
        {
            infoWindow?.Close();
            if (args.Length > 0 && args[0]?.ToString() != "0")
            {
                AppViewModel.Login.NewStudentIDcardWindow?.Close();
                AppViewModel.loginWindow.Visibility = System.Windows.Visibility.Visible;
                AppViewModel.loginWindow.Show();
                AppViewModel.Login.LoginAsync(true, token);
            }
            return true;
        }
    }
}
