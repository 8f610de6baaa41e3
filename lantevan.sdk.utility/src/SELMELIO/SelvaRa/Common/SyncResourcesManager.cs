/*
 * Creates one upload helper and one download helper and hands out that same pair through a lazily
 * created, lock-guarded singleton. Both helpers are built in the constructor. Callers that go
 * through Instance share the pair, while each direct use of the public constructor makes a
 * separate pair.
 */
using System;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.Data;
using SELMELIO.LocalDB;

namespace SELMELIO.SelvaRa.Common
{
    public class SyncResourcesManager
    {
        private UpLoadHelper uploadhelper;
        private DownloadHelper downloadhelper;
        public SyncResourcesManager()
        {
            uploadhelper = new UpLoadHelper();
            downloadhelper = new DownloadHelper();
        }
        /// <summary>
        /// 电子书文件下载辅助类
        /// </summary>
        public DownloadHelper LstDownloadUserRes
        {
            get { return downloadhelper; }
        }
        /// <summary>
        /// 电子书文件上传
        /// </summary>
        public UpLoadHelper LstUploadUserRes
        {
            get { return uploadhelper; }
        }

        private static SyncResourcesManager uniqueInstance;
        private static object _lock = new Object();

        /// <summary>
        /// 单件实例
        /// </summary>
        public static SyncResourcesManager Instance
        {
            get
            {
                // The first null test skips the lock once the instance exists. The second test,
                // inside the lock, stops two threads that both saw null from each creating an
                // instance.
                if (uniqueInstance == null)
                {
                    lock (_lock)
                    {
                        if (uniqueInstance == null)
                        {
                            uniqueInstance = new SyncResourcesManager();
                        }
                    }
                }
                return uniqueInstance;
            }
        }
    }
}
