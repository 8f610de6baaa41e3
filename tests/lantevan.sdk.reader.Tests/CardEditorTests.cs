using System.Collections.Generic;
using System.Linq;
using lantevan.sdk.models.LessonData.Card.Animations;
using lantevan.sdk.reader.XCard.Extensions;
using Xunit;

namespace lantevan.sdk.reader.Tests
{
    /// <summary>
    /// The card editor: the play order of a card's animations (the rest of its path holds WPF
    /// types, which do not load under Mono).
    /// </summary>
    public class CardEditorTests
    {
        private static AnimationPlayItem Step(string animationId)
        {
            var step = new AnimationPlayItem { Id = animationId };
            step.WithItemAnimations.Add(new AnimationComponent { AnimationId = animationId });
            return step;
        }

        [Fact]
        public void AnimationStepMovesOnePlaceAndStopsAtTheEnds()
        {
            var a = Step("a");
            var b = Step("b");
            var c = Step("c");
            var order = new List<AnimationPlayItem> { a, b, c };

            Assert.True(c.MoveFoward(order));
            Assert.Equal(new[] { "a", "c", "b" }, order.Select(p => p.Id));
            Assert.True(a.MoveBack(order));
            Assert.Equal(new[] { "c", "a", "b" }, order.Select(p => p.Id));

            // The first step goes no earlier, the last no later, and a step not in the order
            // (or none) moves nothing.
            Assert.False(c.MoveFoward(order));
            Assert.False(b.MoveBack(order));
            Assert.False(Step("x").MoveBack(order));
            Assert.False(((AnimationPlayItem)null).MoveFoward(order));
            Assert.Equal(new[] { "c", "a", "b" }, order.Select(p => p.Id));
        }
    }
}
