// Stand-in for the COM interop of the PDF ActiveX control: the error code its calls return.
namespace IxlaNia
{
    public enum Foxit_ErrCode
    {
        e_ErrSuccess = 0
    }
}
