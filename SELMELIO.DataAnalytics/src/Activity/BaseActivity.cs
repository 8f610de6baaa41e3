/*
 * Holds the fields common to recorded activities: a nullable Id marked as an auto-incremented
 * primary key, the application version, and start and end times kept as raw long values. Each
 * property only reads or writes its backing value, with no checks.
 */
using System;
using SELMELIO.Attributes;

namespace SELMELIO.DataAnalytics.Activity
{
    public class BaseActivity
    {
        private string _version;
        /// <summary>
        /// Start and end are plain longs; nothing here fixes their unit or requires that end come
        /// after start.
        /// </summary>
        private long _startTime;
        private long _endTime;

        /// <summary>
        /// Id of activity.
        /// </summary>
        [PrimaryKey,AutoIncrement]
        public long? Id
        {
            // Id is nullable, so a new activity holds null until something assigns it.
            get;
            set;
        }
        /// <summary>
        /// Version of application.
        /// </summary>
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        /// <summary>
        /// Activity start time.
        /// </summary>
        public long StartTime
        {
            get
            {
                return _startTime;
            }
            set
            {
                _startTime = value;
            }
        }

        /// <summary>
        /// Activity end time.
        /// </summary>
        public long EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                _endTime = value;
            }
        }
    }
}
