/*
 * Holds the entries of the courseware tab menu, starting with an empty list.
 */
using System.Collections.Generic;

namespace lantevan.Brivenex.Models
{
    public class CoursewareTabMenuMainModel
    {
        public List<MyCoursewareMenuModel> MyCourseware { get; set; } = new List<MyCoursewareMenuModel>();
    }
}
