using System.Collections.Generic;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.reader.XCard.Models;
using lantevan.sdk.reader.XCard.ViewModels;

namespace lantevan.sdk.reader.XCard.Extensions
{
    public static class CardDataExtensions
    {
        /// <summary>
        /// A two-sided card as the card editor and the card preview show it: a surface of
        /// elements for each side, with the side's background.
        /// </summary>
        public static CardMainModel ToCardMainModel(this CardData data, string bookId, bool isEditorMode)
        {
            return new CardMainModel
            {
                Title = data.Title,
                FrontViewModel = ToSide(data.Front, data.FrontBackgound, bookId, isEditorMode),
                BackViewModel = ToSide(data.Back, data.Reversekgound, bookId, isEditorMode)
            };
        }

        private static DiagramMainViewModel ToSide(List<EditorItem> items, string background, string bookId, bool isEditorMode)
        {
            var side = new DiagramMainViewModel(isEditorMode, bookId);
            if (!string.IsNullOrEmpty(background)) side.Background = background;
            side.LoadComponents(items ?? new List<EditorItem>());
            return side;
        }
    }
}
