/*
 * Holds an image's path and maximum width as bindable values, and each setter stores the value and
 * then notifies listeners through the base model.
 */
namespace SELMELIO.Magnifier.SpotLight.View
{
    public class ImageEntity : SELMELIO.Models.BaseModel
    {
        private string imageLocaPath = string.Empty;
        /// <summary>
        /// Starts at zero until assigned.
        /// </summary>
        private double maxWidth;

        public string ImageLocaPath
        {
            get { return imageLocaPath; }
            set
            {
                imageLocaPath = value;
                // Notification fires on every assignment, even an unchanged value, because nothing
                // compares the old and new path.
                OnPropertyChanged(() => ImageLocaPath);
            }
        }

        public double MaxWidth
        {
            get { return maxWidth; }
            set
            {
                maxWidth = value;
                OnPropertyChanged(() => MaxWidth);
            }
        }
    }
}
