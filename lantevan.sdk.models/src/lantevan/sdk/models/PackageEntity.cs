/*
 * Bundles one package's data in memory: the current user and chapter ids, the chapter list, the
 * resource and user-resource lists, and the courseware page groups. Every property is an
 * auto-property with no initializer, so each collection stays null until a caller assigns one.
 */
using SELMELIO.Models;
using lantevan.sdk.models.LessonData;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace lantevan.sdk.models
{
    public class PackageEntity
    {
        /// <summary>
        /// 当前用户Id
        /// </summary>
        public string CurrentUserId { get; set; }

        /// <summary>
        /// 当前章节
        /// </summary>
        public string CurrentChapterId { get; set; }

        /// <summary>
        /// 章节
        /// </summary>
        public ChaptersModelList ChaptersModels { get; set; }

        /// <summary>
        /// 资源
        /// </summary>
        public List<ResourcesModel> Resources { get; set; }

        public List<UserResourceModel> UserResourceModels { get; set; }

        /// <summary>
        /// 课件指引
        /// </summary>
        public ObservableCollection<CoursewarePageGroup> CourseWareResources { get; set; }
    }
}
