// Stand-in for the speech-evaluation module: the engine's result, for a passage or a sentence.
namespace SELMELIO.SpeechEvaluator.Model
{
    public class RecPaper
    {
        public ReadResult ReadChapter { get; set; }

        public ReadResult ReadSentence { get; set; }
    }
}
