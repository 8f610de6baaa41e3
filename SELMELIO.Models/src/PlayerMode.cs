/*
 * Four playback modes of the player, numbered explicitly from zero to three.
 */
namespace SELMELIO.Models
{
    /// <summary>
    /// 播放器播放模式
    /// </summary>
    public enum PlayerMode
    {
        Normal = 0,
        Mini = 1,
        Edit = 2,
        Slider = 3
    }
}
