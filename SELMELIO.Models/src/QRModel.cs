namespace SELMELIO.Models
{
    /// <summary>
    /// 二维码登录 qr模型
    /// </summary>
    public class QRModel
    { 
    }
}
