// Stand-in for the registration of the PDF ActiveX control's COM server (run with administrator
// rights by the product): the stand-in control needs no registration, so there is nothing to do.
namespace IxlaNia
{
    public class AdminManager
    {
        public static AdminManager Instance { get; } = new AdminManager();

        public void RegPdfOcx()
        {
        }
    }
}
