/*
 * Holds an image path string and a MaxWidth value of type double.
 */
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    public class ImageEntity : BaseModel
    {
        public string ImageLocaPath { get; set; }

        public double MaxWidth { get; set; }
    }
}
