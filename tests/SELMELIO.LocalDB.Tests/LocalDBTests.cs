using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELMELIO.Attributes;
using SELMELIO.Models;
using Xunit;

namespace SELMELIO.LocalDB.Tests
{
    /// <summary>
    /// A row with a case-insensitive text primary key and a not-null column defaulting to "none".
    /// </summary>
    [Table("keyed")]
    public class KeyedRow
    {
        [PrimaryKey, Collation("NOCASE"), Column("key")]
        public string Key { get; set; }

        [Column("value"), NotNull, Default("none")]
        public string Value { get; set; }
    }

    public class LocalDBTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets its own database file.
        /// </summary>
        private readonly string mPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".s3db");
        private readonly SQLiteConnection mConn;

        public LocalDBTests()
        {
            mConn = new SQLiteConnection(mPath);
            // The extension methods and DBHelper in these tests read through this static
            // connection.
            SQLiteHelper.SqliteConn = mConn;
        }

        public void Dispose()
        {
            // Closed before the file is deleted.
            mConn.Close();
            File.Delete(mPath);
        }

        [Fact]
        public void ModelTableIsCreatedWrittenAndReadBack()
        {
            mConn.Insert(new TextBookInfoModel { Id = "tb1", Name = "Maths", SetNum = 3 });
            mConn.Insert(new TextBookInfoModel { Id = "tb2", Name = "Music" });

            var book = mConn.Table<TextBookInfoModel>().FirstOrDefault(b => b.Id == "tb1");
            Assert.Equal("Maths", book.Name);
            Assert.Equal(3, book.SetNum);
            // ModifyTime was never set, yet reads back as "LastModifyTime".
            Assert.Equal("LastModifyTime", book.ModifyTime);

            book.Name = "Algebra";
            // Update and Delete return the number of rows changed.
            Assert.Equal(1, mConn.Update(book));
            Assert.Equal("Algebra", mConn.Query<TextBookInfoModel>("select * from textbook_info where id = ?", "tb1").Single().Name);
            Assert.Equal(1, mConn.Delete(book));
            Assert.Equal(new[] { "tb2" }, mConn.Table<TextBookInfoModel>().Select(b => b.Id).ToArray());
        }

        [Fact]
        public void ColumnRulesApply()
        {
            // A null property takes the column default; the NOCASE key matches in any case.
            mConn.Insert(new KeyedRow { Key = "Port" });
            // Value was null, so the column default fills it; "port" finds "Port" through NOCASE.
            Assert.Equal("none", mConn.Table<KeyedRow>().FirstOrDefault(r => r.Key == "port").Value);
            Assert.Equal(1, mConn.Table<KeyedRow>().Count(r => r.Key == "PORT" && r.Value != null));
            // "PORT" equals "Port" under NOCASE, so the key is already taken.
            Assert.ThrowsAny<Exception>(() => mConn.Insert(new KeyedRow { Key = "PORT" }));
            mConn.InsertOrReplace(new KeyedRow { Key = "port", Value = "8080" });
            Assert.Equal("8080", mConn.Table<KeyedRow>().Single().Value);
        }

        [Fact]
        public void ExecuteCommandCommitsOnlyOnTrue()
        {
            mConn.GetMapping(typeof(KeyedRow));
            // Returning false rolls the insert back; an exception rolls back and is rethrown, so
            // only "c" remains.
            Assert.False(mConn.ExecuteCommand(c => c.Insert(new KeyedRow { Key = "a" }) < 0));
            Assert.Throws<InvalidOperationException>(() => mConn.ExecuteCommand(c =>
            {
                c.Insert(new KeyedRow { Key = "b" });
                throw new InvalidOperationException();
            }));
            Assert.True(mConn.ExecuteCommand(c => c.Insert(new KeyedRow { Key = "c" }) == 1));
            Assert.Equal(new[] { "c" }, mConn.Table<KeyedRow>().Select(r => r.Key).ToArray());
        }

        [Fact]
        public void DataAccessExtensionsWorkOnTheDefaultConnection()
        {
            // The helpers are extension methods on any object and use the default connection.
            var dao = new object();
            // Update inserts when no row matches, else rewrites every matching row.
            dao.Update(new TopicAnswerModel { TopicGroupId = "g", UserId = "u1", TopicId = "t1", Tbid = "b", AnswerText = "x" }, x => x.TopicId == "t1");
            dao.Insert(new TopicAnswerModel { TopicGroupId = "g", UserId = "u2", TopicId = "t1", Tbid = "b", AnswerText = "y" });
            dao.Insert(new TopicAnswerModel { TopicGroupId = "g", UserId = "u1", TopicId = "t2", Tbid = "b", AnswerText = "z" });
            dao.Update(new TopicAnswerModel { TopicGroupId = "g", UserId = "u1", TopicId = "t1", Tbid = "b", AnswerText = "new" }, x => x.TopicId == "t1");

            // Both "t1" rows now hold the model's columns, its user included.
            var rows = dao.GetModels<TopicAnswerModel>((a, b) => string.Compare(b.TopicId, a.TopicId), x => x.UserId == "u1");
            Assert.Equal(new[] { "t2", "t1", "t1" }, rows.Select(r => r.TopicId).ToArray());
            Assert.Equal(2, mConn.Table<TopicAnswerModel>().Count(r => r.AnswerText == "new"));
            Assert.Equal("z", dao.GetValue<string, TopicAnswerModel>(x => x.AnswerText, (a, b) => 0, x => x.TopicId == "t2"));
            Assert.Null(dao.GetModel<TopicAnswerModel>((a, b) => 0, x => x.TopicId == "none"));

            // @-named parameters are bound by name.
            var bySql = dao.GetModelsBySQL<TopicAnswerModel>("select * from textbook_answer where topic_id = @id and user_id = @user",
                new List<DbParameter> { new DbParameter("id", "t2"), new DbParameter("user", "u1") });
            Assert.Equal("z", bySql.Single().AnswerText);

            // Returns the number of rows deleted.
            Assert.Equal(2, dao.Delete<TopicAnswerModel>(x => x.TopicId == "t1"));
            Assert.Equal("t2", mConn.Table<TopicAnswerModel>().Single().TopicId);

            // InsertAllData replaces rows with the same primary key.
            dao.InsertAllData(new List<TextBookInfoModel> { new TextBookInfoModel { Id = "1", Name = "a" }, new TextBookInfoModel { Id = "2", Name = "b" } });
            dao.InsertAllData(new List<TextBookInfoModel> { new TextBookInfoModel { Id = "1", Name = "c" } });
            // Sorted in memory after ToList.
            Assert.Equal("c,b", string.Join(",", mConn.Table<TextBookInfoModel>().ToList().OrderBy(b => b.Id).Select(b => b.Name)));
        }

        [Fact]
        public void DBHelperRunsNamedParameterStatements()
        {
            var db = new DBHelper();
            mConn.Insert(new TextBookInfoModel { Id = "1", Name = "a" });
            SQLiteModel model = db.GetSQLModel();
            model.SQLString = "update textbook_info set name = @name where id = @id";
            // The quote and SQL text go in as a parameter value and are stored literally, never
            // run.
            model.Parameters = new List<DbParameter> { new DbParameter("name", "b'; drop table textbook_info; --"), new DbParameter("id", "1") };
            Assert.Equal(1, db.ExecuteNonQuery(model, null));

            model.SQLString = "select name from textbook_info where id = @id";
            model.Parameters = new List<DbParameter> { new DbParameter("id", "1") };
            Assert.Equal("b'; drop table textbook_info; --", (string)db.ExecuteScalar(model, null));
            model.Parameters = new List<DbParameter> { new DbParameter("id", "2") };
            // No matching row gives null.
            Assert.Null(db.ExecuteScalar(model, null));
        }
    }
}
