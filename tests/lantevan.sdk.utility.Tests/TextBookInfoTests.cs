using System;
using System.Collections.Generic;
using System.IO;
using SELMELIO.Data;
using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using Xunit;

namespace lantevan.sdk.utility.Tests
{
    public class TextBookInfoTests
    {
        [Fact]
        public void ABooksNameComesFromTheLocalTextbookTableDeletedOrNot()
        {
            // Offline (no SingleServerAppSetting), as the reader's note sync and chapter info ask it.
            SQLiteHelper.SqliteConn = new SQLiteConnection(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".s3db"));
            var books = new TextBookInfoDataAccess();
            books.InsertTextBookInfo(new List<TextBookInfoModel> { new TextBookInfoModel { Id = "b1", Name = "语文" }, new TextBookInfoModel { Id = "b2", Name = "数学" } });
            // b2 is deleted yet still named below: the lookup reads deleted rows too, while an
            // unknown id or whitespace gives null.
            books.DeleteTextBookInfo(new List<string> { "b2" });

            Assert.Equal("语文", TextBookInfoDataHelper.Instance.GetTextBookName("b1"));
            Assert.Equal("数学", TextBookInfoDataHelper.Instance.GetTextBookName("b2"));
            Assert.Null(TextBookInfoDataHelper.Instance.GetTextBookName("b3"));
            Assert.Null(TextBookInfoDataHelper.Instance.GetTextBookName(" "));
        }
    }
}
