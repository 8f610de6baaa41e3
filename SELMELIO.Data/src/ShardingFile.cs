using System;
using System.Collections.Generic;
using System.IO;
using SELMELIO.Logs;

namespace SELMELIO.Data
{
    /// <summary>
    /// Folders of deleted books that could not be removed (a file was in use); each check tries
    /// them again.
    /// </summary>
    public class ShardingFile
    {
        private readonly List<string> mFolders = new List<string>();

        public void Add(string folder)
        {
            lock (mFolders)
            {
                if (!mFolders.Contains(folder))
                    mFolders.Add(folder);
            }
        }

        /// <summary>
        /// Deletes the folders left over; those that still can't go stay listed.
        /// </summary>
        public void CheckShardFiles()
        {
            lock (mFolders)
            {
                mFolders.RemoveAll(folder =>
                {
                    try
                    {
                        if (Directory.Exists(folder))
                            Directory.Delete(folder, true);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("CheckShardFiles " + folder + ": " + ex.Message);
                        return false;
                    }
                });
            }
        }
    }
}
