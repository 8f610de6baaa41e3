/*
 * Declares a disposable contract for a string-keyed settings store that is loaded from a data
 * file, read and edited by key, then reloaded or saved.
 */
using System;
using System.Collections.Generic;

namespace SELMELIO.Configuration
{
    public interface IConfiguration : IDisposable
    {
        void Load(String dataFile, String pwd = "");
        void Clear();
        String this[String key] { get; set; }
        List<AppSetting> AllSettings { get; }

        String GetValueOrDefault(String key, String defaultValue = "");

        /// <summary>
        /// Unlike the indexer setter, this reports an outcome as a Boolean.
        /// </summary>
        Boolean AddOrUpdateValue(String key, String value);

        void Remove(String key);

        Boolean Contains(String key);

        void Reload();

        void Save();
    }
}
