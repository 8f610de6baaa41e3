using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.LocalDB;
using SELMELIO.Models;

namespace SELMELIO.CalveNix
{
    /// <summary>
    /// 常量数据访问: the constants table. A constant's content lists its entries as
    /// "[id-名称|id-名称...]".
    /// </summary>
    public class ConstantsDataAccess
    {
        public ConstantsModelList GetAllConstants()
        {
            var list = new ConstantsModelList();
            list.AddRange(this.GetModels<ConstantsModel>((a, b) => a.ID.CompareTo(b.ID), x => true));
            return list;
        }

        public ConstantsModel GetConstantsByID(int id)
        {
            // The comparison always returns 0, so order plays no part and any row with this id may
            // be returned.
            return this.GetModel<ConstantsModel>((a, b) => 0, x => x.ID == id);
        }

        public int InsertLocalConstant(List<ConstantsModel> constants)
        {
            return constants == null || constants.Count == 0 ? 0 : this.InsertAllData(constants);
        }

        public int UpdateLocalConstant(List<ConstantsModel> constants)
        {
            int count = 0;
            foreach (var constant in constants ?? new List<ConstantsModel>())
            {
                count += this.Update(constant, x => x.ID == constant.ID);
            }
            return count;
        }

        /// <summary>
        /// 常量项的转换: byValue为false时按id取名称，为true时按名称取id；找不到时返回defaultValue
        /// </summary>
        public string GetContentEnum(int constId, string key, string defaultValue, bool byValue)
        {
            var constant = GetConstantsByID(constId);
            if (constant == null || string.IsNullOrEmpty(constant.Content) || key == null)
            {
                return defaultValue;
            }
            // With content "[1-A|2-B]", key "2" and byValue false, the result is "B". Entries with
            // no '-' are skipped, and only the text before a second '-' counts as the name.
            foreach (string entry in constant.Content.TrimStart('[').TrimEnd(']').Split('|'))
            {
                string[] pair = entry.Split('-');
                if (pair.Length < 2)
                {
                    continue;
                }
                if (byValue ? pair[1] == key : pair[0] == key)
                {
                    return byValue ? pair[0] : pair[1];
                }
            }
            return defaultValue;
        }
    }
}
