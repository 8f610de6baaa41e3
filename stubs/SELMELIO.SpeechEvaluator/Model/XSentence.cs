// Stand-in for the speech-evaluation module: the score of one evaluated sentence.
namespace SELMELIO.SpeechEvaluator.Model
{
    public class XSentence
    {
        public double TotalScore { get; set; }
    }
}
