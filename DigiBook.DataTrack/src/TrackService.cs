using System;
using System.Globalization;
using DigiBook.Entity.DataTrack;
using Newtonsoft.Json;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;

namespace DigiBook.DataTrack
{
    /// <summary>
    /// Usage records, handed on to the usage tracker (SELMELIO.DataAnalytics) that the program
    /// starts with TrackerManager.Init; before that they are dropped.
    /// </summary>
    public class TrackService
    {
        public static TrackService SingleTon { get; } = new TrackService();

        /// <summary>
        /// Records one action done at time ("yyyyMMddHHmmssff", local time).
        /// </summary>
        public void TrackDataOnce<T>(T data, string time) where T : RecOnceBase
        {
            var at = DateTime.ParseExact(time, "yyyyMMddHHmmssff", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
            data.ActionTime = new DateTimeOffset(at).ToUnixTimeMilliseconds();
            TrackerManager.Tracker?.OnEvent(new EventActivity
            {
                ActionId = data.trackType,
                Content = JsonConvert.SerializeObject(data)
            });
        }
    }
}
