// Stand-in for the speech-evaluation module's context: no recording device stands behind it, so
// none is detected, and a result it cannot read is an empty, rejected paper.
using System;
using System.IO;
using SELMELIO.SpeechEvaluator.Model;

namespace SELMELIO.SpeechEvaluator.Utility
{
    public static class EvaluatorContext
    {
        public static bool DetectRecordingDevice()
        {
            return false;
        }

        /// <summary>The folder the recordings go to (under the temp folder), made when missing.</summary>
        public static string CreateRecordingDir(string subDir)
        {
            string dir = Path.Combine(Path.GetTempPath(), "SpeechEvaluator", subDir ?? string.Empty);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static RecPaper ConvertXmlToObject2(string xml)
        {
            return new RecPaper();
        }
    }
}
