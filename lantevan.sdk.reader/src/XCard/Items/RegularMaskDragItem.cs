using System.Windows.Media;
using System.Windows.Shapes;
using Newtonsoft.Json;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;

namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// A mask that covers part of a card (it leaves through its animation in the player); its
    /// content is the mask (RegularMaskModel as JSON: number and colour).
    /// </summary>
    public class RegularMaskDragItem : CanvasDragItem
    {
        private readonly Rectangle _cover = new Rectangle();

        public RegularMaskDragItem()
            : base(ElementType.RegularMask)
        {
            Element = _cover;
            Model = new RegularMaskModel { HtmlColor = "#FF9E9E9E" };
            ShowModel();
        }

        public RegularMaskModel Model { get; private set; }

        /// <summary>
        /// Places a new mask at the given stacking value.
        /// </summary>
        public void Insert(int z)
        {
            Z = z;
            Model.Index = z;
            ShowModel();
        }

        private void ShowModel()
        {
            _cover.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Model.HtmlColor ?? "#FF9E9E9E"));
            ToolTip = Model.MaskToolTip;
        }

        protected override string SaveContent()
        {
            return JsonConvert.SerializeObject(Model);
        }

        protected override void LoadContent(string content)
        {
            Model = string.IsNullOrEmpty(content) ? new RegularMaskModel() : JsonConvert.DeserializeObject<RegularMaskModel>(content);
            ShowModel();
        }
    }
}
