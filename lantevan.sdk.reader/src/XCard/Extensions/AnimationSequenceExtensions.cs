using System.Collections.Generic;
using System.Linq;
using lantevan.sdk.enums.LessonData;
using lantevan.sdk.models.LessonData.Card;
using lantevan.sdk.models.LessonData.Card.Animations;
using lantevan.sdk.reader.XCard.Items;

namespace lantevan.sdk.reader.XCard.Extensions
{
    /// <summary>
    /// The play order of a card's animations: a list of steps, each naming the animations
    /// (by id) that play together.
    /// </summary>
    public static class AnimationSequenceExtensions
    {
        /// <summary>
        /// Writes each element's step numbers (from 1) for its entrance and its exit; an element
        /// with no step gets 0.
        /// </summary>
        public static void UpdateToCanvasDragItem(this List<AnimationPlayItem> sequence, IEnumerable<CanvasDragItem> components)
        {
            var items = components.ToList();
            items.ForEach(p =>
            {
                p.EnterSort = 0;
                p.LeaveSort = 0;
            });
            if (sequence == null) return;
            for (int i = 0; i < sequence.Count; i++)
            {
                foreach (var animation in sequence[i].WithItemAnimations ?? new List<AnimationComponent>())
                {
                    foreach (var item in items)
                    {
                        var setting = item.AnimationSettingList.FirstOrDefault(p => p.Id == animation.AnimationId);
                        if (setting == null) continue;
                        if (setting.Event == EventType.PageOut) item.LeaveSort = i + 1;
                        else item.EnterSort = i + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Moves a step one place earlier; false when it is first or not in the order.
        /// </summary>
        public static bool MoveFoward(this AnimationPlayItem item, List<AnimationPlayItem> sequence)
        {
            var index = sequence.IndexOf(item);
            if (index <= 0) return false;
            sequence.RemoveAt(index);
            sequence.Insert(index - 1, item);
            return true;
        }

        /// <summary>
        /// Moves a step one place later; false when it is last or not in the order.
        /// </summary>
        public static bool MoveBack(this AnimationPlayItem item, List<AnimationPlayItem> sequence)
        {
            var index = sequence.IndexOf(item);
            if (index < 0 || index >= sequence.Count - 1) return false;
            sequence.RemoveAt(index);
            sequence.Insert(index + 1, item);
            return true;
        }

        /// <summary>
        /// The play order of a card saved before version 1, which kept it on the elements only:
        /// each animation becomes a step, in the order of its element's entrance or exit number.
        /// </summary>
        public static List<AnimationPlayItem> OldToSequences(this List<EditorItem> items)
        {
            return (items ?? new List<EditorItem>())
                .SelectMany(item => (item.AnimationSettingList ?? Enumerable.Empty<AnimationSettings>())
                    .Select(setting => new { setting.Id, Sort = setting.Event == EventType.PageOut ? item.LeaveSort : item.EnterSort }))
                .OrderBy(p => p.Sort)
                .Select(p =>
                {
                    var step = new AnimationPlayItem();
                    step.WithItemAnimations.Add(new AnimationComponent { AnimationId = p.Id });
                    return step;
                })
                .ToList();
        }
    }
}
