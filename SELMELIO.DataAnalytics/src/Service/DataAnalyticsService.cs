using System;
using System.Collections.Generic;
using System.IO;
using SELMELIO.DataAnalytics.Models;
using SELMELIO.DataAnalytics.Utils;
using SELMELIO.LocalDB;

namespace SELMELIO.DataAnalytics.Service
{
    /// <summary>
    /// The tracker database (DataAnalytics.db under the root path): stored tracker data and the
    /// scan state.
    /// </summary>
    class DataAnalyticsService
    {
        private readonly string mDbPath;

        internal DataAnalyticsService(string rootPath)
        {
            mDbPath = Path.Combine(rootPath, "DataAnalytics.db");
        }

        internal void UpdateScanInfo(DateTime scanTime, ulong scanedSize, ulong lastSize, bool isScanning, string name)
        {
            using (var db = new SQLiteConnection(mDbPath))
            {
                db.InsertOrReplace(new ScanInfo
                {
                    Name = name,
                    ScanTime = scanTime,
                    ScanedSize = (long)scanedSize,
                    LastSize = (long)lastSize,
                    IsScanning = isScanning
                });
            }
        }

        /// <summary>
        /// Characters of tracker data stored and not yet posted.
        /// </summary>
        internal ulong GetAllDataSize()
        {
            using (var db = new SQLiteConnection(mDbPath))
            {
                db.GetMapping<TrackerData>();
                return (ulong)db.ExecuteScalar<long>("select ifnull(sum(length(Data)), 0) from tracker_data");
            }
        }

        internal void AddTrackerData(string data)
        {
            using (var db = new SQLiteConnection(mDbPath))
            {
                db.Insert(new TrackerData { Data = data, StartTime = DateTimeUtil.GetUtcTimeUnix() });
            }
        }

        /// <summary>
        /// The oldest stored data recorded up to the given Unix time, at most count rows.
        /// </summary>
        internal List<TrackerData> GetTrackerData(long before, int count)
        {
            using (var db = new SQLiteConnection(mDbPath))
            {
                db.GetMapping<TrackerData>();
                return db.Query<TrackerData>("select * from tracker_data where StartTime <= ? order by Id limit ?", before, count);
            }
        }

        internal void DeleteTrackerData(IEnumerable<TrackerData> rows)
        {
            using (var db = new SQLiteConnection(mDbPath))
            {
                db.ExecuteCommand(c =>
                {
                    foreach (var row in rows)
                        c.Delete(row);
                    return true;
                });
            }
        }

        /// <summary>
        /// Deletes the data stored before the given time.
        /// </summary>
        internal void DeleteOldTrackerData(DateTime expireTime)
        {
            using (var db = new SQLiteConnection(mDbPath))
            {
                db.GetMapping<TrackerData>();
                db.Execute("delete from tracker_data where StartTime < ?", DateTimeUtil.ToUnixTime(expireTime));
            }
        }
    }
}
