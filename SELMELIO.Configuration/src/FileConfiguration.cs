/*
 * Keeps settings as a string-to-string map in memory and persists them as one JSON object in a
 * file. Load records the path and fills the map through LoadData, and every other member works on
 * that map, so Load must run first. The indexer setter and Remove write the file at once through
 * Save, while AddOrUpdateValue and Clear change only memory until Save is called. Reload rereads
 * the recorded path and replaces the map.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace SELMELIO.Configuration
{
    public class FileConfiguration : IConfiguration, IDisposable
    {
        /// <summary>
        /// Replaced wholesale by each LoadData; keys use the default comparer, so lookups are
        /// case-sensitive.
        /// </summary>
        private ConcurrentDictionary<string, string> mKeyValueDatas;

        private string mConfigFilePath;

        /// <summary>
        /// 加载配置值文件
        /// </summary>
        /// <param name="dataFile">文件全名，如果是json结尾则常规处理，否则按字节流读取</param>
        /// <param name="pwd"></param>
        public void Load(string dataFile, string pwd)
        {
            mConfigFilePath = dataFile;
            LoadData(dataFile);
        }

        /// <summary>
        /// 清楚配置项
        /// </summary>
        public void Clear()
        {
            EnsureFilePathExist();
            mKeyValueDatas.Clear();
        }

        public void Reload()
        {
            LoadData(mConfigFilePath);
        }

        public void Save()
        {
            try
            {
                var json = JsonConvert.SerializeObject(mKeyValueDatas, Formatting.Indented);
                // Save writes to the load path, which Load and Reload read back.
                var encryFilePath = mConfigFilePath;
                using (var wfs = new FileStream(encryFilePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                {
                    // OpenOrCreate keeps existing bytes, so the length is cut to zero first:
                    // writing 40 bytes over a 100-byte file would otherwise leave 60 old bytes
                    // after the new JSON.
                    if (wfs.Length > 0)
                    {
                        wfs.SetLength(0);
                    }

                    var data = json;
                    var bytes = System.Text.Encoding.UTF8.GetBytes(data);
                    wfs.Write(bytes, 0, bytes.Length);
                    wfs.Flush();
                    wfs.Close();
                }
            }
            catch (Exception ex)
            {
                // Write failures are only printed, so callers of Save, and of the members that
                // call it, get no exception.
                Console.WriteLine(ex.Message);
            }
        }

        public string this[string key]
        {
            get
            {
                // Unlike GetValueOrDefault, a missing key throws here after printing the key.
                if (mKeyValueDatas.TryGetValue(key, out string val))
                {
                    return val;
                }
                else
                {
                    Console.WriteLine($"配置参数未找到,Key={key}");
                    throw new Exception($"配置参数未找到,Key={key}");
                }
            }
            set
            {
                if (!mKeyValueDatas.ContainsKey(key))
                {
                    mKeyValueDatas.TryAdd(key, value);
                }
                else
                {
                    mKeyValueDatas[key] = value;
                }

                Console.WriteLine($"配置信息已经发生修改:Key={key}");
                // Each assignment rewrites the whole file through Save.
                Save();
            }
        }

        public List<AppSetting> AllSettings
        {
            get
            {
                // Builds a fresh list on each call; Comment stays null because the file keeps only
                // keys and values.
                var settings = mKeyValueDatas.Select(item => new AppSetting
                {
                    Key = item.Key,
                    Value = item.Value
                }).ToList();

                return settings;
            }
        }



        public string GetValueOrDefault(string key, string defaultValue = "")
        {
            return !mKeyValueDatas.TryGetValue(key, out string value) ? defaultValue : value;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            // Returns true only when the map changed: a new key was added, or an existing value
            // was replaced by a different one. An equal value returns false, and nothing is saved
            // here.
            var ret = mKeyValueDatas.TryGetValue(key, out string val);
            if (!ret)
            {
                return mKeyValueDatas.TryAdd(key, value);
            }
            // An existing null value never counts as equal, so it is always overwritten.
            if (val != null && val.Equals(value))
            {
                return false;
            }

            mKeyValueDatas[key] = value;
            return true;
        }

        public void Remove(string key)
        {
            // A missing key is ignored, but the file is still rewritten.
            mKeyValueDatas.TryRemove(key, out var value);
            Save();
        }

        public bool Contains(string key)
        {
            return mKeyValueDatas.ContainsKey(key);
        }

        public void Dispose()
        {
        }

        private void LoadData(string filePath)
        {
            EnsureFilePathExist();
            try
            {
                // A missing file yields an empty map; Save creates the file later.
                if (!File.Exists(filePath))
                {
                    mKeyValueDatas = new ConcurrentDictionary<string, string>();
                    return;
                }

                // The extension test is case-insensitive, so data.Json and DATA.JSON both take
                // this branch.
                if (filePath.ToUpper().EndsWith(".JSON"))
                {
                    var json = File.ReadAllText(filePath);
                    if (string.IsNullOrWhiteSpace(json))
                    {
                        mKeyValueDatas = new ConcurrentDictionary<string, string>();
                        return;
                    }
                    mKeyValueDatas = JsonConvert.DeserializeObject<ConcurrentDictionary<string, string>>(json);
                }
                else
                {

                    // Other extensions are read as raw bytes and decoded as UTF-8, the same
                    // encoding Save writes, so both branches parse the same JSON.
                    using (var wfs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        var len = (int)wfs.Length;
                        var buffer = new byte[len];
                        wfs.Read(buffer, 0, len);
                        var data = System.Text.Encoding.UTF8.GetString(buffer);
                        var json = data;
                        mKeyValueDatas = JsonConvert.DeserializeObject<ConcurrentDictionary<string, string>>(json);
                        wfs.Close();
                    }
                }

                // A file holding the JSON literal null deserializes to null; this keeps the map
                // non-null after a successful read.
                if (mKeyValueDatas == null)
                {
                    mKeyValueDatas = new ConcurrentDictionary<string, string>();
                }
            }
            catch (Exception ex)
            {
                // Read and parse errors are only printed, and the map keeps whatever it held
                // before this call.
                Console.WriteLine(ex.Message);
            }

        }

        private void EnsureFilePathExist(bool loadData = true)
        {
            try
            {
                Console.WriteLine($@"信息:File收到0byte文件创建指令,但new FileStream([{(string.Format("currPath3={0}", mConfigFilePath, ""))}], FileMode.Append, FileAccess.Write)无反应，请检查是否具创建权限（可创建成功，常见于文件被其他进程占用或授权过低）。");
            }
            catch (Exception ex)
            {
                Console.WriteLine($@"File收到0byte文件创建指令，操作时发生下面的异常:{ex.Message + Environment.NewLine}【错误消息头起始】{ex.StackTrace.ToString()}【错误消息头结束】{ Environment.NewLine }可检查实现类In FileConfiguration.EnsureFilePathExist().");
            }
        }
    }
}
