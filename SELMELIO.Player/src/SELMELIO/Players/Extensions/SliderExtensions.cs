using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SELMELIO.Players.Extensions
{
    public static class SliderExtensions
    {
        /// <summary>
        /// The slider's thumb; null until the slider's template is applied.
        /// </summary>
        public static Thumb FindThumb(Slider slider)
        {
            var track = slider.Template == null ? null : slider.Template.FindName("PART_Track", slider) as Track;
            return track == null ? null : track.Thumb;
        }
    }
}
