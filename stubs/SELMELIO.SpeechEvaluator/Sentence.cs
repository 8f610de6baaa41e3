// Stand-in for the speech-evaluation engine wrapper (iFlytek ISE): the text to read and where the
// recording goes.
namespace SELMELIO.SpeechEvaluator
{
    public class Sentence
    {
        public string Id { get; set; }

        /// <summary>The text the speaker reads.</summary>
        public string Content { get; set; }

        /// <summary>The .wav file the recording is written to.</summary>
        public string Voice { get; set; }
    }
}
