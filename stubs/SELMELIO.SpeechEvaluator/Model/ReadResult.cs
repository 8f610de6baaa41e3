// Stand-in for the speech-evaluation module: the evaluation of a sentence or a passage.
using System.Collections.Generic;

namespace SELMELIO.SpeechEvaluator.Model
{
    public class ReadResult
    {
        /// <summary>The engine rejected the reading (silence, wrong text).</summary>
        public bool IsRejected { get; set; }

        public List<XSentence> Sentences { get; set; }
    }
}
