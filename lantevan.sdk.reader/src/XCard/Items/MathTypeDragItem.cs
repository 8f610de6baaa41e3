using System.Windows.Controls;
using System.Windows.Media;
using Newtonsoft.Json;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.reader.XCard.Helpers;

namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// A mathematical or chemical formula from the formula editor, shown as its picture; its
    /// content is the formula (FormulaData as JSON: LaTeX, kind and picture).
    /// </summary>
    public class MathTypeDragItem : CanvasDragItem
    {
        private readonly Image _image = new Image { Stretch = Stretch.Uniform };

        public MathTypeDragItem()
            : base(ElementType.Formula)
        {
            Element = _image;
            Data = new FormulaData();
        }

        public FormulaData Data { get; private set; }

        public void Insert(FormulaData data)
        {
            Update(data);
        }

        /// <summary>
        /// Takes the formula as edited; its picture is kept with the book's card pictures.
        /// </summary>
        public void Update(FormulaData data)
        {
            data.Png = CardResourceHelper.ToCardImage(data.Png, data.BookId);
            Data = data;
            _image.Source = CardResourceHelper.LoadImage(data.Png);
            double width, height;
            if (double.TryParse(data.Width, out width) && double.TryParse(data.Height, out height) && width > 0 && height > 0)
            {
                Width = width + 12;
                Height = height + 12;
            }
        }

        protected override string SaveContent()
        {
            return JsonConvert.SerializeObject(Data);
        }

        protected override void LoadContent(string content)
        {
            Data = string.IsNullOrEmpty(content) ? new FormulaData() : JsonConvert.DeserializeObject<FormulaData>(content);
            _image.Source = CardResourceHelper.LoadImage(Data.Png);
        }
    }
}
