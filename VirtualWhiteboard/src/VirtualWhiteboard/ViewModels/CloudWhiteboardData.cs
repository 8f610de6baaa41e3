/*
 * Plain record of one saved whiteboard: save date, image path, name, ID.
 */
namespace VirtualWhiteboard.ViewModels
{
    public class CloudWhiteboardData
    {
        public string Savedate = "";
        public string ImgPath = "";
        public string SaveName = "";
        public string ID = "";
    }
}
