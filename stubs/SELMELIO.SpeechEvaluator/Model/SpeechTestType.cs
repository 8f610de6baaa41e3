// Stand-in for the speech-evaluation module: the kinds of evaluation it offers.
namespace SELMELIO.SpeechEvaluator.Model
{
    public enum SpeechTestType
    {
        ChineseRepeat = 1,
        GroupRepeat = 2,
        Recite = 3,
        EnglishRepeat = 4,
        NumberRead = 5,
        ChineseWrite = 6
    }
}
