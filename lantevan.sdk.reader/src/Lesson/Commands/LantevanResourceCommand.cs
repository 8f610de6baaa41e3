/*
 * Reads lookup lists from the constants store and turns them into id/value pairs for filter
 * choices, and adds an MD5 string helper. GetResTeachType and GetResFormtType each pick a constant
 * id by project branch and go through GetConstValue, which parses the stored text and puts a "全部"
 * entry first. GetResFormtType then converts those pairs to format models and gives each one a
 * string from a fixed table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SELMELIO.Data;
using SELMELIO.Enums;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.SelvaRa.View;
using SELMELIO.LantevanUtility;

using SELMELIO.Windows;
using Newtonsoft.Json;
using lantevan.sdk.models;
using lantevan.sdk.reader.Lesson.Prepare.Models;
using lantevan.sdk.utility.Paramter;

namespace lantevan.sdk.reader.Lesson.Commands
{
    public static class HashEncryption
    {
        /// <summary>
        /// Hashes the ASCII bytes of Data and returns 32 lowercase hex characters, because "x2"
        /// pads each byte to two digits (so 10 becomes "0a"). Characters outside ASCII are encoded
        /// as '?' before hashing.
        /// </summary>
        public static string MD5Hash(this string Data)
        {
            byte[] hash =
                new MD5CryptoServiceProvider().ComputeHash(ASCIIEncoding.ASCII.GetBytes(Data));
            StringBuilder sb =
                new StringBuilder();

            foreach (byte b in hash)
            {
                sb.AppendFormat("{0:x2}", b);
            }

            return sb.ToString();
        }
    }
    public class LantevanResourceCommand
    {
        public List<MetaModel> GetResTeachType()
        {
            int constId = SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.BZKJSH ? 2001 : 1020;
            return GetConstValue(constId);
        }
        public List<EmbedResFormatModel> GetResFormtType()
        {
            Dictionary<string, string> map = new Dictionary<string, string>()
            {
                {"全部","\uE75F" },
                {"文本","\uE75A" },
                {"图片","\uE758" },
                {"音频","\uE75D" },
                {"视频","\uE760" },
                {"动画","\uE757" },
                {"课件","\uE759" },
                {"微课","\uE75F" },
                {"其他","\uE75E" }
            };
            int constId = SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.BZKJSH ? 2002 : 1014;
            // The serialize/deserialize round trip copies each pair into an EmbedResFormatModel by
            // matching JSON property names.
            var list = JsonConvert.DeserializeObject<List<EmbedResFormatModel>>(JsonConvert.SerializeObject(GetConstValue(constId)));
            // Every Value must be a key of map or the indexer throws; the leading "全部" entry added
            // by GetConstValue always matches.
            list.ForEach(p=> { p.Image = map[p.Value];});
            return list;
        }


        /// <summary>
        /// Content such as "[1-文本|2-图片]" has its brackets trimmed, is split on '|', and each part
        /// is split on '-', giving {"","全部"}, {"1","文本"}, {"2","图片"}. Parts without '-' are
        /// dropped, and only the first two '-' pieces of a part are used. A missing or empty
        /// constant gives an empty list with no "全部" entry.
        /// </summary>
        List<MetaModel> GetConstValue(int constId)
        {
            ConstantsDataAccess cda = new ConstantsDataAccess();
            ConstantsModel Model = cda.GetConstantsByID(constId);
            if (Model == null || string.IsNullOrEmpty(Model.Content))
            {
                return new List<MetaModel>();
            }
            var result = new List<MetaModel>
            {
                new MetaModel
                {
                    Id = "",
                    Value = "全部"
                }
            };
            result.AddRange(Model.Content.TrimStart('[').TrimEnd(']').Split('|')
                .Where(p => !string.IsNullOrEmpty(p)).Where(p => p.Split('-').Length >= 2).Select(p =>
                {
                    MetaModel meta = new MetaModel();
                    meta.Id = p.Split('-')[0];
                    meta.Value = p.Split('-')[1];
                    return meta;
                }).ToList());
            return result;
        }
    }
}
