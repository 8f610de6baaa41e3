using System.Windows.Documents;
using System.Windows.Media;
using Newtonsoft.Json;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.reader.XCard.ViewModels;

namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// A two-sided card inside a card. It shows its title (editable in its editor); its content is
    /// the card (CardData as JSON). The editor opens it with a double click, the player turns it
    /// over with a click.
    /// </summary>
    public class CardDragItem : RichTextDragItem
    {
        public CardDragItem()
            : base(ElementType.SubCard)
        {
            Width = 240;
            Height = 150;
            element.FontSize = 28;
            element.Background = new SolidColorBrush(Color.FromRgb(0xFF, 0xF4, 0xD6));
            Data = new CardData();
            ShowTitle();
        }

        /// <summary>
        /// The card's two sides and title.
        /// </summary>
        public CardData Data { get; private set; }

        /// <summary>
        /// Takes a new card from the card editor.
        /// </summary>
        public void Insert(RotateCardMainViewModel vm)
        {
            Update(vm);
        }

        /// <summary>
        /// Takes the card as edited in the card editor.
        /// </summary>
        public void Update(RotateCardMainViewModel vm)
        {
            var title = Data.Title;
            Data = vm.ToCardData();
            if (string.IsNullOrEmpty(Data.Title)) Data.Title = title;
            ShowTitle();
        }

        private void ShowTitle()
        {
            if (string.IsNullOrEmpty(Data.Title)) Data.Title = "卡片";
            element.Document = new FlowDocument(new Paragraph(new Run(Data.Title)));
        }

        protected override string SaveContent()
        {
            Data.Title = SaveMark();
            return JsonConvert.SerializeObject(Data);
        }

        protected override void LoadContent(string content)
        {
            Data = string.IsNullOrEmpty(content) ? new CardData() : JsonConvert.DeserializeObject<CardData>(content);
            ShowTitle();
        }
    }
}
