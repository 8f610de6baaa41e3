
namespace SELMELIO.Models
{
    public enum DeviceFlags
    {
        /// <summary>
        /// None is -1 so that 0 stays a real category; a default-initialised DeviceFlags field
        /// holds CentralMaterial, not None.
        /// </summary>
        None =-1, 
        CentralMaterial = 0,
        CentralResources = 1,
        CentralUserResource = 2,
        CentralImage = 3,
        ResourceUploader = 4,

        /// <summary>
        /// The device SelvaRa uploads go to, and the virtual (cloud) resource server its
        /// thumbnails come from.
        /// </summary>
        Main_Device = 5,
        Virtual = 6,

        /// <summary>
        /// The cloud server the tool packages and their list come from.
        /// </summary>
        Cloud = 7
    }
}
