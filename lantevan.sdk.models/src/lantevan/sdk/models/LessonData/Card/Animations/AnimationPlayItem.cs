#region

using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace lantevan.sdk.models.LessonData.Card.Animations {
    /// <summary>
    /// Playlist entry linking one item, by Id, to the animations applied to it.
    /// </summary>
    public class AnimationPlayItem {

        public string Id { get; set; }

        /// <summary>
        /// Serialized as "Animations", so renaming this property does not change the JSON.
        /// </summary>
        [JsonProperty("Animations")]
        public List<AnimationComponent> WithItemAnimations { get; set; } = new List<AnimationComponent>();

        /// <summary>
        /// A copy through a JSON round trip, sharing no component with this item.
        /// </summary>
        public AnimationPlayItem DeepClone()
        {
            return JsonConvert.DeserializeObject<AnimationPlayItem>(JsonConvert.SerializeObject(this));
        }
    }

    /// <summary>
    /// Points to an animation by AnimationId.
    /// </summary>
    public class AnimationComponent {
        public string Id { get; set; }

        public string AnimationId { get; set; }
    }
}
