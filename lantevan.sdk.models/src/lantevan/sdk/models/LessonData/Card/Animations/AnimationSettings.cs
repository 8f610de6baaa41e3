/*
 * Describes one animation of a card element as plain settable values: its kind, the event that
 * triggers it, its duration and delay, the opacity, offset, scale, rotation, color and blur it
 * drives, and its easing. WPF's Color, Point and EasingMode types hold the color, the transform
 * center and the easing direction. The constructor gives a newly created animation working values,
 * and each property can be overwritten afterwards.
 */
#region

using lantevan.sdk.enums.LessonData;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using EasingMode = System.Windows.Media.Animation.EasingMode;

#endregion

namespace lantevan.sdk.models.LessonData.Card.Animations {
    public class AnimationSettings {
        public string Id { get; set; }

        public AnimationKind Kind { get; set; }

        public double Duration { get; set; }

        public double Delay { get; set; }

        public double Opacity { get; set; }

        public double SourceOpacity { get; set; }

        public Offset OffsetX { get; set; }

        public Offset OffsetY { get; set; }

        public double ScaleX { get; set; }

        public double ScaleY { get; set; }

        public double Rotation { get; set; }

        public Color Color { get; set; }

        public ColorTarget ColorOn { get; set; }

        public double BlurRadius { get; set; }

        public Point TransformCenterPoint { get; set; }

        public TransformationType TransformOn { get; set; }

        public EasingType Easing { get; set; }

        public EasingMode EasingMode { get; set; }

        public EventType Event { get; set; }

        /// <summary>
        /// A new animation: its own id, a one-second fade in of the whole element (from
        /// SourceOpacity to Opacity) at its turn. Saved values replace these on load.
        /// </summary>
        public AnimationSettings()
        {
            // The "n" format gives 32 hex digits with no hyphens, so each new animation gets its
            // own compact id string.
            Id = System.Guid.NewGuid().ToString("n");
            Kind = AnimationKind.CommonFade;
            Duration = 1;
            Opacity = 1;
            SourceOpacity = 1;
            ScaleX = 1;
            ScaleY = 1;
            Event = EventType.PageIn;
        }
    }
}
