/*
 * Wraps a list of courseware page data in a single Data property.
 */
using lantevan.sdk.models.LessonData;
using System.Collections.Generic;

namespace lantevan.sdk.reader.Lesson.Prepare.Models
{
    public class PrepareClipBoardModel
    {
        public List<CoursewarePageData> Data { get; set; }
    }
}
