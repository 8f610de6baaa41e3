using System;
using System.IO;
using System.Linq;
using lantevan.sdk.reader.ViewModel;
using Newtonsoft.Json;
using Xunit;

namespace lantevan.sdk.reader.Tests
{
    /// <summary>
    /// The toolbar's experiment dialog: its JSON catalogue shown a page at a time and searched.
    /// </summary>
    public class ExperimentCatalogueTests
    {
        [Fact]
        public void TheCatalogueIsPagedByTwelveAndASearchKeepsTheMatchingTitles()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            // 13 entries: twelve fill page 1 and one is left over for page 2.
            File.WriteAllText(file, JsonConvert.SerializeObject(Enumerable.Range(1, 13).Select(i => new { id = "e" + i, title = "实验" + i, thumb_url = "t.png", file_path = "e.html" })));

            var vm = new ExperimentDialogViewModel(file);

            Assert.Equal(2, vm.PageCount);
            Assert.Equal(12, vm.ShowEmbedResList.Count);
            vm.CurrentPage = 2;
            Assert.Equal(new[] { "实验13" }, vm.ShowEmbedResList.Select(e => e.Title));

            // The keyword matches 实验1 and 实验10 to 实验13 but not 实验2 to 实验9.
            vm.Keyword = "实验1";
            vm.SearchKeywordCommand.Execute(null);
            // The five matches fit one page, so the page count drops to 1 and the current page
            // goes back from 2 to 1.
            Assert.Equal((1, 1), (vm.PageCount, vm.CurrentPage));
            Assert.Equal(new[] { "实验1", "实验10", "实验11", "实验12", "实验13" }, vm.ShowEmbedResList.Select(e => e.Title));
            File.Delete(file);
        }
    }
}
