/*
 * Keeps the local devices table, where a row is identified by its id together with a devflg value.
 * The readers look up one device, or list device ids, for a given devflg. InsertDevice adds a
 * single device only when its (id, devflg) pair is absent. InsertDevices merges a whole list and
 * stores devflg 0 on every row it adds or updates. Deletion can target an id across all devflg
 * values, an id within one devflg, or the whole table through raw SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    public class DevicesDataAccess
    {
        #region 私有静态字段

        /// <summary> 缓存实例 </summary>
        internal static DevicesDataAccess Instance;

        #endregion

        #region 公开公共方法

        /// <summary>
        /// 根据deviceId获取设备信息
        /// </summary>
        /// <param name="deviceId">设备ID</param>
        /// <returns></returns>
        public DeviceModel GetDeviceInfoById(string deviceId, int devFlag)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Returns null when the (id, devflg) pair is absent. A stored null type comes back
                // as 1.
                var item = context.devices.SingleOrDefault(x => x.id == deviceId && x.devflg == devFlag);

                if (item != null)
                {
                    return new DeviceModel {Id = item.id, Name = item.name, Type = item.type ?? 1};
                }

                return null;
            }
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns></returns>
        public IList<string> GetDeviceInfo(int devFlag)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Returns ids only, in the order the database yields them, and an empty list when
                // no device has this devflg.
                var query = context.devices.Where(curDevice => curDevice.devflg == devFlag);
                IList<string> lstDevices = new List<string>();

                foreach (var item in query)
                {
                    lstDevices.Add(item.id);
                }

                return lstDevices;
            }
        }

        /// <summary>
        /// 插入单条设备信息
        /// </summary>
        /// <param name="deviceModel">设备信息</param>
        public void InsertDevice(DeviceModel deviceModel)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                //根据deviceId获取设备信息
                var item = context.devices.SingleOrDefault(x => x.id == deviceModel.Id && x.devflg == (int)deviceModel.DevFlag);

                if (item != null)
                {
                    return;
                }

                //设备信息表中新增设备信息
                context.devices.Add(new devices { id = deviceModel.Id, name = deviceModel.Name, type = deviceModel.Type, devflg = (int)deviceModel.DevFlag });
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 插入单条设备信息
        /// </summary>
        /// <param name="lstDeviceModel">设备信息</param>
        public void InsertDevices(DeviceModelList lstDeviceModel)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // 插入设备信息
                foreach (DeviceModel model in lstDeviceModel)
                {
                    //根据deviceId获取设备信息
                    var item = context.devices.SingleOrDefault(x => x.id == model.Id && (x.devflg == (int)model.DevFlag));

                    //若未找到，则插入新设备
                    if (item == null)
                    {
                        //设备信息表中新增设备信息
                        context.devices.Add(new devices { id = model.Id, name = model.Name, type = model.Type, devflg = 0 });
                        // Continue skips the save inside the loop, so added rows are committed by
                        // the final SaveChanges.
                        continue;
                    }

                    //已找到则更新设备信息
                    item.name = model.Name;
                    item.type = model.Type;

                    ///将设备可用标识设置为0
                    item.devflg = 0;

                    // Updated rows are committed one at a time inside the loop.
                    context.SaveChanges();
                }

                // Commits any rows added through the continue branch.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 删除设备信息
        /// </summary>
        /// <param name="deviceId">设备ID</param>
        public void DelDevice(string deviceId)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                //根据deviceId获取设备信息
                devices[] uploadInfo = context.devices.Where(uploadData => uploadData.id == deviceId).ToArray();

                // 删除当前记录
                for (int i = 0; i < uploadInfo.Count(); i++)
                {
                    context.devices.Remove(uploadInfo[i]);
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// 删除设备信息
        /// </summary>
        /// <param name="deviceId">设备ID</param>
        public void DelDevice(string deviceId, int devFlag)
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                //根据deviceId获取设备信息
                devices[] uploadInfo =
                    context.devices.Where(uploadData => uploadData.id == deviceId && uploadData.devflg == devFlag).ToArray();

                // 删除当前记录
                for (int i = 0; i < uploadInfo.Count(); i++)
                {
                    context.devices.Remove(uploadInfo[i]);
                }

                context.SaveChanges();
            }
        }

        /// <summary>
        /// 删除所有设备信息
        /// </summary>
        public void DelAllDevices()
        {
            using (MySelmelioDbEntities context = new MySelmelioDbEntities())
            {
                // Raw SQL deletes every row at once without loading entities, so no SaveChanges is
                // needed.
                context.Database.ExecuteSqlCommand("delete from devices");
            }
        }

        #endregion
    }
}
