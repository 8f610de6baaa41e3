// Stand-in for the speech-evaluation engine wrapper (iFlytek ISE over the microphone). No engine
// and no recording device stand behind it: a session ends at once, unevaluated, and reports the
// failure to WhenResultReturnHandler when it is stopped with fireCompletedEvent.
using System;

namespace SELMELIO.SpeechEvaluator
{
    public class XfEngineHelper
    {
        private readonly Sentence mSentence;

        public XfEngineHelper(Sentence sentence)
        {
            mSentence = sentence;
        }

        /// <summary>Silence (ms) after which an unanswered session ends.</summary>
        public string vad_timeout { get; set; }

        /// <summary>Silence (ms) after speech that ends the recording.</summary>
        public string vad_speech_tail { get; set; }

        /// <summary>Told the sentence, whether it was evaluated and the engine's result XML.</summary>
        public Action<Sentence, bool, string> WhenResultReturnHandler { get; set; }

        public bool isSessionEnd { get; private set; } = true;

        /// <param name="sub">The engine service ("ise").</param>
        /// <param name="category">What is read (read_sentence, read_chapter...).</param>
        /// <param name="ent">The language (cn_vip, en_vip).</param>
        public void StartRecording(string sub, string category, string ent, bool isContinuous)
        {
            isSessionEnd = true;
        }

        public void StopRecording(bool fireCompletedEvent)
        {
            isSessionEnd = true;
            if (fireCompletedEvent)
            {
                WhenResultReturnHandler?.Invoke(mSentence, false, string.Empty);
            }
        }
    }
}
