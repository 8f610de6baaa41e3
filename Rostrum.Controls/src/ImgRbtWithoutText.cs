namespace Rostrum.Controls
{
    /// <summary>
    /// A toolbar button whose title is drawn under its picture rather than in it.
    /// </summary>
    public class ImgRbtWithoutText : ImageRadioButton
    {
    }
}
