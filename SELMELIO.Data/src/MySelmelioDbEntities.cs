using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;

namespace SELMELIO.Data
{
    /// <summary>
    /// The unit of work of the data-access classes over the local database (SQLiteHelper.SqliteConn):
    /// one EntitySet a table, whose tables are made on first use; SaveChanges writes what the sets
    /// hold changed, and Database.ExecuteSqlCommand runs a statement directly.
    /// </summary>
    public class MySelmelioDbEntities : IDisposable
    {
        private readonly SQLiteConnection mConnection;
        private readonly List<Func<int>> mSets = new List<Func<int>>();

        public MySelmelioDbEntities()
        {
            mConnection = SQLiteHelper.SqliteConn;
            applycenter = Set<applycenter>();
            applystate = Set<applystate>();
            bookmark = Set<bookmark>();
            devices = Set<devices>();
            openbookhistory = Set<openbookhistory>();
            operaterecord = Set<operaterecord>();
            popinfo = Set<popinfo>();
            selectserver = Set<selectserver>();
        }

        public EntitySet<applycenter> applycenter { get; private set; }

        public EntitySet<applystate> applystate { get; private set; }

        public EntitySet<bookmark> bookmark { get; private set; }

        public EntitySet<devices> devices { get; private set; }

        public EntitySet<openbookhistory> openbookhistory { get; private set; }

        public EntitySet<operaterecord> operaterecord { get; private set; }

        public EntitySet<popinfo> popinfo { get; private set; }

        public EntitySet<selectserver> selectserver { get; private set; }

        /// <summary>
        /// Direct statements on the same database.
        /// </summary>
        public MySelmelioDbEntities Database
        {
            get { return this; }
        }

        public int ExecuteSqlCommand(string sql, params object[] parameters)
        {
            return mConnection.Execute(sql, parameters);
        }

        /// <summary>
        /// Writes the changes of all sets in one transaction.
        /// </summary>
        public int SaveChanges()
        {
            int count = 0;
            mConnection.ExecuteCommand(c =>
            {
                count = mSets.Sum(save => save());
                return true;
            });
            return count;
        }

        public void Dispose()
        {
        }

        private EntitySet<T> Set<T>() where T : LocalEntity, new()
        {
            var set = new EntitySet<T>(mConnection);
            mSets.Add(set.Save);
            return set;
        }
    }
}
