using System.Configuration;

namespace Rostrum.BusinessContext
{
    /// <summary>
    /// The web pages the teacher client opens, under the WebPageUrl setting (appSettings of
    /// Rostrum.exe.config, the pages' root without a trailing slash).
    /// </summary>
    public static class BusinessUrl
    {
        public static string WebPageUrl = ConfigurationManager.AppSettings["WebPageUrl"];

        public static string OnClass => WebPageUrl + "/onClass.html";
        public static string PrepareLesson => WebPageUrl + "/prepareLesson.html";
        public static string ResourceCenter => WebPageUrl + "/resourceCenter.html";
        public static string TaskCentre => WebPageUrl + "/taskCentre.html";
        public static string EducationalResearch => WebPageUrl + "/educationalResearch.html";
        public static string PersonalInfo => WebPageUrl + "/personalInfo.html";
        public static string InteractiveToolApi => WebPageUrl + "/interactiveTool.html";
        public static string MindMap => WebPageUrl + "/mindMap.html";
        public static string RollCall => WebPageUrl + "/rollCall.html";
        public static string WordsStudy => WebPageUrl + "/wordsStudy.html";
        public static string StudyStatistics => WebPageUrl + "/studyStatistics.html";
        public static string AppCenter => WebPageUrl + "/appCenter.html";
        public static string Smarteducation => WebPageUrl + "/smartEducation.html";

        /// <summary>
        /// A shared lesson plan taken by code; the caller adds "?source=...&amp;lessonId=".
        /// </summary>
        public static string LessonExtract => WebPageUrl + "/lessonExtract.html";

        /// <summary>
        /// A shared folder taken by code; the caller adds the folder's id.
        /// </summary>
        public static string FolderExtract => WebPageUrl + "/resourceCenter.html?folderId=";

        /// <summary>
        /// The homework service's page; the caller adds the service's token.
        /// </summary>
        public static string QPHomworkWeb => WebPageUrl + "/homework.html?token=";
    }
}
