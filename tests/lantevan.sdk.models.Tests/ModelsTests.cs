using System.Collections.Generic;
using System.Linq;
using lantevan.sdk.models.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.models.LessonData.Card.Animations;
using Newtonsoft.Json;
using Xunit;

namespace lantevan.sdk.models.Tests
{
    public class ModelsTests
    {
        /// <summary>
        /// Three pages in two groups. p1 is a card (type 6) whose Content is itself JSON text, p2's
        /// Content is the text "null", and p3's Content is a bare number.
        /// </summary>
        private const string Courseware = @"{
            ""Id"": ""cw1"", ""Title"": ""Lesson"", ""TextbookId"": ""tb1"", ""ChapterId"": ""c1"",
            ""CourseWareResources"": [
                { ""Id"": ""g1"", ""GroupName"": ""Intro"", ""Pages"": [
                    { ""Id"": ""p1"", ""Title"": ""Card"", ""PreviewResourceType"": 6, ""Content"": ""{\""Front\"":[]}"", ""State"": 2 },
                    { ""Id"": ""p2"", ""Title"": ""Video"", ""PreviewResourceType"": 0, ""Content"": ""null"" } ] },
                { ""Id"": ""g2"", ""GroupName"": ""More"", ""Pages"": [
                    { ""Id"": ""p3"", ""Title"": ""Picture"", ""PreviewResourceType"": 5, ""Content"": 12 } ] } ]
        }";

        [Fact]
        public void CoursewareDocumentIsReadFromJsonAndSavedBack()
        {
            var data = JsonConvert.DeserializeObject<CoursewareMainData>(Courseware);

            // Pages flattens the groups in their order: g1's two pages, then g2's one.
            Assert.Equal(new[] { "p1", "p2", "p3" }, data.Pages.Select(p => p.Id).ToArray());
            Assert.Equal(3, data.Count);
            // One card page plus two embedded resources make up the Count of 3.
            Assert.Equal(1, data.CardCount);
            Assert.Equal(2, data.EmbedResCount);
            Assert.Equal(PreviewResource.Card, data.Pages.First().PreviewResourceType);
            // A card's content text reads as its Editor; other tokens stay raw, the text "null" null.
            Assert.IsType<Editor>(data.Pages.First().Content);
            Assert.Null(data.Pages.ElementAt(1).Content);
            // Json.NET reads a JSON integer as Int64, so the expected value has to be 12L rather
            // than 12.
            Assert.Equal(12L, data.Pages.Last().Content);

            // Saving (a copy is a JSON round trip) keeps the pages and their content.
            CoursewareMainData copy = data.NewOne();
            Assert.IsType<Editor>(copy.Pages.First().Content);
            // State 2 from the source JSON survives the round trip.
            Assert.Equal(2, copy.Pages.First().State);
            CoursewarePageData page = data.Pages.First().DeepClone();
            Assert.Equal("Card", page.Title);
            // DeepClone yields a separate instance carrying the same values.
            Assert.NotSame(data.Pages.First(), page);
        }

        [Fact]
        public void EditorCopyKeepsItsAnimationPlayList()
        {
            var editor = new Editor
            {
                Item = new List<EditorItem> { new EditorItem { Id = "e1", Type = ElementType.Image, X = 3 } },
                AnimationPlayList = new List<AnimationPlayItem>
                {
                    new AnimationPlayItem { Id = "e1", WithItemAnimations = new List<AnimationComponent> { new AnimationComponent { Id = "a", AnimationId = "fade" } } }
                }
            };

            Editor copy = editor.DeepClone();

            Assert.Equal(3, copy.Item.Single().X);
            Assert.Equal("fade", copy.AnimationPlayList.Single().WithItemAnimations.Single().AnimationId);
            // The inner animation list differs by reference, so the clone goes down to nested
            // lists and does not just copy the outer one.
            Assert.NotSame(editor.AnimationPlayList[0].WithItemAnimations, copy.AnimationPlayList[0].WithItemAnimations);
        }

        [Fact]
        public void OffsetCodesGiveFactorAndAxis()
        {
            // Code "5" gives factor 1 on the X axis. Code "9" has no mapping and gives null rather
            // than throwing.
            Offset offset = Offset.ConvertToOffsetFactor("5");
            Assert.Equal(1, offset.OffsetFactor);
            Assert.Equal(OffsetTarget.X, offset.Target);
            Assert.Null(Offset.ConvertToOffsetFactor("9"));
            // Text that parses as a number is a plain offset value.
            Assert.Equal(12.5, ((Offset)new OffsetTypeConverter().ConvertFrom("12.5")).OffsetValue);
        }

        [Fact]
        public void AnnotationRectangleGivesItsTreePosition()
        {
            var rect = new AnnotRectFHasPageNunber { Left = 10, Bottom = 20, Right = 60, Top = 80 };
            // The width of 50 is Right minus Left (60 − 10). The start attribute lists Left,
            // Bottom, Right, Top in that order.
            Assert.Equal("/DrawChildFrame/AnswerImg[@start=10,20,60,80][@width=50]", rect.ToAOriTreePos());
        }
    }
}
