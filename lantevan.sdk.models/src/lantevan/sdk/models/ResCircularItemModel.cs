/*
 * Bindable item model holding an icon width and path, a display name, a file extension, attached
 * AnnotContentModel data and an integer State. Each setter stores the new value and then calls
 * OnPropertyChanged with its own property name, even when the value is unchanged. No setter checks
 * its input.
 */
using SELMELIO.Models;

namespace lantevan.sdk.models 
{
    public  class ResCircularItemModel:BaseModel
    {
        private double _iconWidth;		//图标的宽度
        public double IconWidth
        {
            get { return _iconWidth; }
            set 
            { 
                _iconWidth = value;
                this.OnPropertyChanged("IconWidth");
            }
        }

        private string _iconPath;     //图标路径 
        public string IconPath
        {
            get { return _iconPath; }
            set
            {
                _iconPath = value;
                this.OnPropertyChanged("IconPath");
            }
        }


        private string _displayInfo;    //显示名称
        public string DisplayInfo
        {
            get { return _displayInfo; }
            set
            {
                _displayInfo = value;
                this.OnPropertyChanged("DisplayInfo");
            }
        }

        private string _fileExtension;
        public string FileExtension
        {
            get { return _fileExtension; }
            set
            {
                _fileExtension = value;
                this.OnPropertyChanged("FileExtension");
            }
        }


        /// <summary>
        /// Stores the reference as given, and null is accepted.
        /// </summary>
        private AnnotContentModel _data; //资源数据
        public AnnotContentModel Data
        {
            get { return _data; }
            set 
            { 
                _data = value;
                this.OnPropertyChanged("Data");
            }
        }

        private int _state;   //0正常 1不可点击

        /// <summary>
        /// The type is a plain int, so nothing here limits it to 0 or 1; any other value is stored
        /// and announced as given.
        /// </summary>
        public int State
        {
            get { return _state; }
            set 
            { 
                _state = value;
                this.OnPropertyChanged("State");
            }
        }

    } 
}
