using System.IO;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using QRCoder;
using lantevan.Brivenex.RemoteControl.Data;

namespace lantevan.Brivenex.RemoteControl.ViewModels
{
    /// <summary>
    /// 遥控二维码: the join data a phone scans (this machine's address and port, the online topic,
    /// the signed-in user and the courseware) as a QR code.
    /// </summary>
    public class RemoteControlQrViewModel : NotificationObject
    {
        private BitmapImage _qrImage;
        private string _wifiName = string.Empty;

        public BitmapImage QrImage
        {
            get { return _qrImage; }
            set
            {
                _qrImage = value;
                RaisePropertyChanged(() => QrImage);
            }
        }

        public string WifiName
        {
            get { return _wifiName; }
            set
            {
                _wifiName = value;
                RaisePropertyChanged(() => WifiName);
            }
        }

        /// <summary>
        /// The QR code's text: the join data as JSON.
        /// </summary>
        public string QrText { get; private set; }

        public void GenericQrCode(InitialRemoteData data)
        {
            QrText = JsonConvert.SerializeObject(data);
            WifiName = data.WifiName;
            using (var generator = new QRCodeGenerator())
            using (var code = generator.CreateQrCode(QrText, QRCodeGenerator.ECCLevel.M))
            {
                var png = new PngByteQRCode(code).GetGraphic(8);
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(png);
                image.EndInit();
                image.Freeze();
                QrImage = image;
            }
        }
    }
}
