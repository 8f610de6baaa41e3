/*
 * Holds the state of one text answer entry for data binding: a title, its text and the brush it is
 * highlighted with. A static constructor fills a shared list of six preset brushes once, and each
 * new instance starts with the first of them. Content and SelectColor raise change notification
 * through BaseModel, while Title does not.
 */
namespace lantevan.sdk.reader.ViewModel
{
    using SELMELIO.Models;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;

    public class AnswerTextInputViewModel: BaseModel
    {
        public AnswerTextInputViewModel()
        {
        }

        public string Title { get; set; }


        public System.Windows.Media.SolidColorBrush SelectColor
        {
            get { return selectColor; }
            set
            {
                selectColor = value;
                OnPropertyChanged(() => this.SelectColor);
            }
        }

        /// <summary>
        /// Instance initializers run after the static constructor, so the list is already filled
        /// here. The brush is the same object held in the list and by every other instance, not a
        /// copy, and is null if the public list has been emptied.
        /// </summary>
        private System.Windows.Media.SolidColorBrush selectColor = LstTextAnswerColor.FirstOrDefault();

        public string Content
        {
            get { return content; }
            set
            {
                content = value;
                OnPropertyChanged(() => this.Content);
            }
        }

        private string content = string.Empty;

        /// <summary>
        /// Public and mutable, so any caller can change the presets that later instances start
        /// with.
        /// </summary>
        public static List<System.Windows.Media.SolidColorBrush> LstTextAnswerColor;
        static AnswerTextInputViewModel()
        {
            LstTextAnswerColor = new List<System.Windows.Media.SolidColorBrush>();
            LstTextAnswerColor.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFA500")));
            LstTextAnswerColor.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF008000")));
            LstTextAnswerColor.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFD900A9")));
            LstTextAnswerColor.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF5C239B")));
            LstTextAnswerColor.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF0078D7")));
            LstTextAnswerColor.Add(new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF767676")));
        }

    }
}
