/*
 * Shows one page image whose path comes from the ImagePath dependency property. Each change clears
 * the displayed image and then queues a load back onto the UI dispatcher, where setImageSource
 * builds a BitmapImage from the path. Any error during that load leaves the image empty.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// BookPageControl.xaml 的交互逻辑
    /// </summary>
    public partial class BookPageControl : UserControl
    {
        public BookPageControl()
        {
            InitializeComponent();
            Loaded += BookPageControl_Loaded;
        }

        public string ImagePath
        {
            // Every change, through the wrapper, a binding or SetValue, calls OnPathChanged
            // via the property metadata callback.
            get { return (string)GetValue(ImagePathProperty); }
            set
            {
                SetValue(ImagePathProperty, value);

            }
        }
        /// <summary>
        /// The default path is only metadata: WPF runs the change callback only when a value is
        /// actually set, so no image is loaded until ImagePath is assigned a value that differs
        /// from the current one.
        /// </summary>
        public static readonly DependencyProperty ImagePathProperty =
            DependencyProperty.Register("ImagePath", typeof(string), typeof(BookPageControl),
            new PropertyMetadata("/lantevan.sdk.reader;component/Resources/Images/pdf-left.png",
                (d, e) => ((BookPageControl)d).OnPathChanged()));

        private void OnPathChanged()
        {
            this.image.Source = null;
            Task.Factory.StartNew(() =>
            {
                // The image element belongs to the UI thread, so the load is posted back to the
                // dispatcher instead of running on the task's thread.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        this.image.Source = setImageSource(this.ImagePath);
                    }
                    catch (Exception)
                    {
                        this.image.Source = null;
                    }
                }));
            });
        }

        private static ImageSource setImageSource()
        {
            return setImageSource("/lantevan.sdk.reader;component/Resources/Images/pdf-left.png");
        }

        private static ImageSource setImageSource(string path)
        {
            var imageSource = new BitmapImage();
            imageSource.BeginInit();
            // OnLoad reads the image into memory at load time, so the source is not held open
            // afterwards.
            imageSource.CacheOption = BitmapCacheOption.OnLoad;
            imageSource.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
            imageSource.EndInit();
            return imageSource;
        }


        private void BookPageControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
