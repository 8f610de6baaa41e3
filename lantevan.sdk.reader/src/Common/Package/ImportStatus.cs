/*
 * Extends ActionStatus with a package metadata object and a settable list of chapter models.
 */
using lantevan.sdk.utility.Package;
using System.Collections.Generic;
using SELMELIO.Models;

namespace lantevan.sdk.reader.Common.Package
{
    public class ImportStatus : ActionStatus
    {
        public PackageMeta Meta { get; set; }
        public List<ChaptersModel> Chapters { get; set; }
    }
}
