using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using lantevan.Brivenex.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace lantevan.Brivenex.Tests
{
    [Collection("CoursewareServer")]
    public class CourseWareListTests
    {
        public CourseWareListTests()
        {
            CoursewareServer.Ensure();
        }

        [Fact]
        public void ClearData_OnALaterPage_DoesNotReloadWithTheOldFilter()
        {
            var keywords = new BlockingCollection<string>();
            CoursewareServer.Handlers["/api/physics-coursewares/fs/files/getList"] = c =>
            {
                keywords.Add((string)JObject.Parse(Encoding.UTF8.GetString(CoursewareServer.ReadBody(c)))["Keyword"]);
                // The reply claims page 2 of 45 coursewares.
                CoursewareServer.Write(c, "{\"total\":45,\"pageSize\":20,\"page\":2,\"data\":[{\"id\":\"a\",\"title\":\"A\"}]}");
            };
            var list = new LantevanOfficialCourseWareViewModel();
            list.CourseWareFilter.Keyword = "力学";
            // Setting CurrentPage starts a load with the keyword, and the first TryTake waits for
            // that request.
            list.CurrentPage = 2;
            string keyword;
            Assert.True(keywords.TryTake(out keyword, 10000));
            // The test waits for that load to finish, so its reply cannot be taken for a reload
            // after ClearData.
            Assert.True(SpinWait.SpinUntil(() => !list.IsSearching && list.DisplayCourseware.Any(), 10000));

            list.ClearData();

            // No request may come within two seconds of ClearData. A reload would carry the old
            // keyword.
            Assert.False(keywords.TryTake(out keyword, 2000), "reloaded with the keyword " + keyword);
            Assert.Empty(list.DisplayCourseware);
            Assert.Equal(1, list.CurrentPage);
        }
    }
}
