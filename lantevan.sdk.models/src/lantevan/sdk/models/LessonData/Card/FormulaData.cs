/*
 * Holds a formula's type, LaTeX text, PNG string, book id, size strings and scale for JSON
 * exchange, mostly under explicit lowercase JSON names. Latex and Png notify bound views through
 * the Prism NotificationObject base class. The other properties change without any notification.
 */
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

namespace lantevan.sdk.models.LessonData.Card
{
    /// <summary>
    /// 公式数据模型
    /// </summary>
    public class FormulaData:NotificationObject
    {
        private string _latex;
        private string _png;
        /// <summary>
        /// 公式对象数据模型
        /// </summary>
        [JsonProperty("formula")]
        public ElementType FormulaType { get; set; }
        [JsonProperty("latex")]
        public string Latex
        {
            get { return _latex; }
            set
            {
                // Comparing first means that assigning the same text again raises no
                // PropertyChanged event.
                if (_latex != value)
                {
                    _latex = value;
                    RaisePropertyChanged(() => Latex);
                }
            }
        }
        [JsonProperty("png")]
        public string Png
        {
            get { return _png; }
            set
            {
                if (_png != value)
                {
                    _png = value;
                    RaisePropertyChanged(() => Png);
                }
            }
        }
        /// <summary>
        /// No name is given here, so the JSON key is BookId, unlike the lowercase keys around it.
        /// </summary>
        [JsonProperty]
        public string BookId { get; set; }
        /// <summary>
        /// Width and Height are held as strings, not numbers.
        /// </summary>
        [JsonProperty("width")]
        public string Width { get; set; }
        [JsonProperty("height")]
        public string Height { get; set; }
        /// <summary>
        /// Scale has a backing field, but its setter raises no change notification.
        /// </summary>
        private double _scale;
        [JsonProperty("scale")]
        public double Scale { get { return _scale; } set { _scale = value; } }
    }
}
