/*
 * Holds process-wide lookup tables for permission checks, and small helpers built on them. A
 * static constructor fills a case-insensitive map from permission item ids to short codes, a map
 * from result strings to action types, and a list of ids for which data rules may be set.
 * TryGetObjectTypeCode hands out integer codes under a lock. The other methods turn result values
 * into PermissionActionType and build "in" filter text from id lists. They also read form metadata
 * to decide whether an organization field should filter data, with IsUseOrgFilter calling
 * GetOrgFieldKey for the field key.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Permission
{
    public class Utils
    {
        /// <summary>
        /// 权限动作类型集合
        /// </summary>
        static Dictionary<string, PermissionActionType> dctPermissionActionType;
        /// <summary>
        /// 权限项标识映射集合
        /// </summary>
        public static Dictionary<string, string> dctPermissionItemIdMap;
        /// <summary>
        /// 对象类型ID和Code的映射集合
        /// </summary>
        static Dictionary<string, int> dctObjectTypeIdMap;
        /// <summary>
        /// Lock object used only by TryGetObjectTypeCode, where it guards every read and write of
        /// dctObjectTypeIdMap.
        /// </summary>
        static object objObjectTypeId;
        /// <summary>
        /// 允许设置数据权限的标识集合
        /// </summary>
        public static List<string> AllowSetDataRulePermissionIds;
        /// <summary>
        /// Runs once before Utils is first used. Dictionary.Add throws on a duplicate key, and
        /// because the comparers ignore case, two ids that differ only in letter case would also
        /// count as duplicates and make type initialization fail.
        /// </summary>
        static Utils()
        {
            // OrdinalIgnoreCase lets a lookup match a key whatever the letter case of either side.
            dctPermissionActionType = new Dictionary<string, PermissionActionType>(StringComparer.OrdinalIgnoreCase);
            dctPermissionItemIdMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            dctObjectTypeIdMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            objObjectTypeId = new object();
            // Unlike the dictionaries, this list uses the default comparer, so Contains on it is
            // case-sensitive. Three of its ids have no entry in dctPermissionItemIdMap, so being
            // in this list does not imply having a short code.
            AllowSetDataRulePermissionIds = new List<string>();
            #region dctPermissionItemIdMap
            dctPermissionItemIdMap.Add("6e44119a58cb4a8e86f6c385e14a17ad", "1");
            dctPermissionItemIdMap.Add("f323992d896745fbaab4a2717c79ce2e", "2");
            dctPermissionItemIdMap.Add("fce8b1aca2144beeb3c6655eaf78bc34", "3");
            dctPermissionItemIdMap.Add("8dfa91ae26774d7ea46b29e29ecb3044", "4");
            dctPermissionItemIdMap.Add("1ce1e2c39990476d900a34b07d664343", "5");
            dctPermissionItemIdMap.Add("47afe3d45bc84016b416a1206e121d45", "6");
            dctPermissionItemIdMap.Add("24f64c0dbfa945f78a6be123197a63f5", "7");
            dctPermissionItemIdMap.Add("e74ced203de9497f84724e86b17fde13", "8");
            dctPermissionItemIdMap.Add("e48e2e1e5eb94f058306a5e88a8019ed", "9");
            dctPermissionItemIdMap.Add("dd4d4cb1f143409da5777ec417cff26b", "a");
            dctPermissionItemIdMap.Add("e4d6cdd9125a4ee5a32a4c27c12dadc9", "b");
            dctPermissionItemIdMap.Add("4ce350fdd203407cab4939d50f0022cc", "c");
            dctPermissionItemIdMap.Add("2c45dcba62b4438c9aedcf0a715a4e26", "d");
            dctPermissionItemIdMap.Add("9e304c9893744573b4e3708e99e14877", "e");
            dctPermissionItemIdMap.Add("c237d3ce33594899bcbf697563eeb4e2", "f");
            dctPermissionItemIdMap.Add("5aca03ef63434e8cbc85c7c5a6f182b5", "g");
            dctPermissionItemIdMap.Add("b2f631e51ab041d491ff0aa345ce67f8", "h");
            dctPermissionItemIdMap.Add("054bfd75d1c24294ac6d904c1e6c255d", "i");
            dctPermissionItemIdMap.Add("005056941481a34f11e3240b4f178b21", "j");
            dctPermissionItemIdMap.Add("85a827bc453e4393b78806ec5c8e2042", "k");
            dctPermissionItemIdMap.Add("6798a01b338c4f6689a469434d1e85d8", "l");
            dctPermissionItemIdMap.Add("da707f85cea24e8cb2201aaca441c4ce", "m");
            dctPermissionItemIdMap.Add("b53a6f0e0fe549daa1458ca49576ed70", "n");
            dctPermissionItemIdMap.Add("fc118492fd6945bba5d6b9aad1532828", "o");
            dctPermissionItemIdMap.Add("951536e27d97449ea84e68df6cd8435d", "p");
            dctPermissionItemIdMap.Add("d09da0cfa98e41a8ae07f904f639b527", "q");
            dctPermissionItemIdMap.Add("cee8a905ab20428485498c761ae7a3a1", "r");
            dctPermissionItemIdMap.Add("fc7c9764bfbd4a94abdea1f692cc1680", "s");
            dctPermissionItemIdMap.Add("2c7128dc442a41faa9eb76275f393a82", "t");
            dctPermissionItemIdMap.Add("27a5af531c5c4bd591f0337d59d67f67", "u");
            dctPermissionItemIdMap.Add("1ff7fbd3148440809820b8f039a228a9", "v");
            dctPermissionItemIdMap.Add("5a0291ae73a54fee9abcdca6c5309ce6", "w");
            dctPermissionItemIdMap.Add("59c5e82ba0344251b3a27d24f7627ea5", "x");
            dctPermissionItemIdMap.Add("058a98a8d7d4494286943578ac50b5e8", "y");
            dctPermissionItemIdMap.Add("be642ef970a947ceac9306e07d1dd20c", "z");
            dctPermissionItemIdMap.Add("ae71a4d16d41448a89aeb042ce5e6875", "a1");
            dctPermissionItemIdMap.Add("1aef314349a1454c9519f793490bd9e1", "b2");
            dctPermissionItemIdMap.Add("63d19c871a2e44eb987c751461c40c1d", "c3");
            dctPermissionItemIdMap.Add("c93f98e08ef348da96d8210c122e6a9f", "d4");
            dctPermissionItemIdMap.Add("7bfd78f5cc574caf85e34cdcb2a05fe0", "e5");
            dctPermissionItemIdMap.Add("8f71c3b3edff4368b21a4ebf2cb3559a", "f6");
            // These two keys are upper case, but the ignore-case comparer makes a lookup of their
            // lower-case form return the same code.
            dctPermissionItemIdMap.Add("DD30872DFB58469AAB53603CDF081233", "g7");
            dctPermissionItemIdMap.Add("E7F503423E9D4EE8A1B78BC8F84D36F1", "h8");
            dctPermissionItemIdMap.Add("4fbb6315a3404f94ab9b32bf3710f927", "i9");
            dctPermissionItemIdMap.Add("273a64635b1a42299791b3e33d36f826", "ja");
            dctPermissionItemIdMap.Add("e92fc2cf27eb43e7b287cd0e4cc44954", "kb");
            dctPermissionItemIdMap.Add("e8aae40da78845cfb232e5f9ae999d29", "lc");
            dctPermissionItemIdMap.Add("c7158fba98934548ba82a744d3979d0f", "md");
            dctPermissionItemIdMap.Add("c69b26423c8a4ceeb256d3bffe6e0344", "ne");
            dctPermissionItemIdMap.Add("a6e08b7dfffc41c89b632ae472bff4df", "of");
            dctPermissionItemIdMap.Add("eb35b1470fb64fd4a9a53a58b9cf7182", "pg");
            dctPermissionItemIdMap.Add("5b6f8dc01a5c43388cf7d93c3063f924", "qh");
            dctPermissionItemIdMap.Add("3d609f6910784ac88276b7b432346f15", "ri");
            dctPermissionItemIdMap.Add("1046d14017fd45dbaff9b1fe4affe0c6", "sj");
            dctPermissionItemIdMap.Add("8c58ee3c2a7f4de8a1bd481ce37f10a3", "tk");
            dctPermissionItemIdMap.Add("b9fdbd57c6c34bd49d9e668ce35418d2", "ul");
            dctPermissionItemIdMap.Add("f0cf4d45f8c943d795ec07f18b238781", "vm");
            dctPermissionItemIdMap.Add("9926a6de14fb4dc2a533c2fbc2a33cf8", "wn");
            #endregion
            #region dctPermissionActionType
            // Only "0" and "2" are entered, the same two strings GetPermissionActionType
            // recognizes.
            dctPermissionActionType.Add("0", PermissionActionType.Allow);
            dctPermissionActionType.Add("2", PermissionActionType.Deny);
            #endregion
            #region AllowSetDataRulePermissionIds
            // 分配
            AllowSetDataRulePermissionIds.Add("6e44119a58cb4a8e86f6c385e14a17ad");
            // 审核 
            AllowSetDataRulePermissionIds.Add("f323992d896745fbaab4a2717c79ce2e");
            // 修改
            AllowSetDataRulePermissionIds.Add("47afe3d45bc84016b416a1206e121d45");
            // 查询
            AllowSetDataRulePermissionIds.Add("24f64c0dbfa945f78a6be123197a63f5");
            // 提交
            AllowSetDataRulePermissionIds.Add("e4d6cdd9125a4ee5a32a4c27c12dadc9");
            // 下载
            AllowSetDataRulePermissionIds.Add("005056947558a2a611e3e718eb95beff");
            // 打印
            AllowSetDataRulePermissionIds.Add("005056947558a2a611e3e718bf2cea67");
            // 启用
            AllowSetDataRulePermissionIds.Add("43da5e07837a498bb1d6994e3a16c43d");
            #endregion
        }

        /// <summary>
        /// 转换对象标识为整数
        /// </summary>
        public static int TryGetObjectTypeCode(string strObjectTypeId)
        {
            int code;
            // The read takes the lock too, because Dictionary does not promise that a reader is
            // safe while another thread writes to it.
            lock (objObjectTypeId)
            {
                // A known id returns its existing code. The lookup ignores case, so "Abc" and
                // "abc" share one code, and a null id makes the dictionary throw
                // ArgumentNullException.
                if (dctObjectTypeIdMap.TryGetValue(strObjectTypeId, out code))
                {
                    return code;
                }

                // A new id gets Count + 1, so codes run 1, 2, 3 in first-seen order: the first
                // unseen id gets 1 and the next gets 2. Entries are never removed, so Count only
                // grows and no code is handed out twice. The numbering depends on call order and
                // is not stable between processes.
                code = (dctObjectTypeIdMap.Count + 1);
                dctObjectTypeIdMap[strObjectTypeId] = code;
                return code;
            }
        }

        /// <summary>
        /// 将一组组织的ID转换为用逗号分割的组织ID字符串
        /// </summary>
        /// <param name="orgs">组织ID列表</param>
        /// <returns>逗号分割的组织ID字符串</returns>
        public static string ToSplitString(Organization[] orgs)
        {
            // Example: organizations with Id 1 and 5 give "1,5", and an empty array gives an empty
            // string. A null array makes the LINQ Select throw ArgumentNullException.
            IEnumerable<String> query = from p in orgs
                                        select p.Id.ToString();
            return string.Join(",", query.ToArray());
        }

        public static string GetFilter(string strKey, IEnumerable<long> ids)
        {
            // An empty list yields null rather than an "in()" clause, so callers must handle null.
            if (ListUtils.IsEmpty(ids))
            {
                return null;
            }

            // The placeholders are swapped, with {1} as the key and {0} as the joined ids: key
            // "FID" with ids 1 and 2 gives "FID in(1,2)".
            return string.Format("{1} in({0})", string.Join(",", ids.ToArray()), strKey);
        }

        public static string GetFilter(string strKey, IEnumerable<string> ids)
        {
            if (ListUtils.IsEmpty(ids))
            {
                return null;
            }

            // Single quotes are doubled so each id stays one quoted literal, and "a'b" becomes
            // 'a''b'. A null id stays null, and string.Join writes it as empty, giving ''.
            IEnumerable<string> safeIds = ids.Select(id => id == null ? null : id.Replace("'", "''"));
            // Ids "a" and "b" with key "FNUMBER" give "FNUMBER in('a','b')". The join separator
            // supplies the inner quotes and the format string the outer ones.
            return string.Format("{1} in('{0}')", string.Join("','", safeIds.ToArray()), strKey);
        }

        /// <summary>
        /// 根据权限结果获取权限动作类型
        /// </summary>
        public static PermissionActionType GetPermissionActionType(string result)
        {
            // The comparison is exact and case-sensitive: "0" means Allow and "2" means Deny.
            // Anything else, including null, empty or "1", falls through to NotAllow.
            if (result == "0")
            {
                return PermissionActionType.Allow;
            }

            if (result == "2")
            {
                return PermissionActionType.Deny;
            }

            return PermissionActionType.NotAllow;
        }

        /// <summary>
        /// 根据权限结果获取权限动作类型
        /// </summary>
        public static PermissionActionType GetPermissionActionType(int result)
        {
            // Same mapping as the string overload: 0 is Allow, 2 is Deny, and any other number is
            // NotAllow.
            switch (result)
            {
                case 2:
                    return PermissionActionType.Deny;
                case 0:
                    return PermissionActionType.Allow;
            }

            return PermissionActionType.NotAllow;
        }

        /// <summary>
        /// 判断是否需要按组织过滤
        /// </summary>
        public static bool IsUseOrgFilter(out string strOrgKey, BusinessInfo businessInfo, string strPermissionItemId)
        {
            if (businessInfo == null)
            {
                throw new ArgumentNullException("businessInfo == null");
            }

            // strOrgKey is set from GetOrgFieldKey before any branch, so callers get the key even
            // when the method returns false. Filtering starts as on whenever that key is
            // non-empty.
            strOrgKey = GetOrgFieldKey(businessInfo);
            bool useOrgFilter = !StringUtils.IsEmpty(strOrgKey);
            // Only element type 400 forms get further checks. For every other type, the result is
            // just whether an org key exists.
            if (businessInfo.GetForm().ElementType == 400)
            {
                if (useOrgFilter)
                {
                    // In this branch the key is non-empty, which GetOrgFieldKey returns for type
                    // 400 only when IsBaseDataTypeControl is set. The strategy type then decides
                    // the result through BaseDataField.CheckOrgSeprStrategyType, replacing the
                    // earlier true.
                    Enu_BaseDataStrategyType strategyType = (Enu_BaseDataStrategyType)businessInfo.GetForm().StrategyType;
                    useOrgFilter = BaseDataField.CheckOrgSeprStrategyType(strategyType);
                    // Under the Share strategy, filtering is forced back on for any non-empty
                    // permission item id other than the two listed, which map to "5" and "1" in
                    // dctPermissionItemIdMap. CompareOrdinal makes these two comparisons
                    // case-sensitive, unlike the dictionary lookups.
                    if (businessInfo.GetForm().IsBaseDataTypeControl
                        && strategyType == Enu_BaseDataStrategyType.Share
                        && !StringUtils.IsEmpty(strPermissionItemId)
                        && string.CompareOrdinal(strPermissionItemId, "1ce1e2c39990476d900a34b07d664343") != 0
                        && string.CompareOrdinal(strPermissionItemId, "6e44119a58cb4a8e86f6c385e14a17ad") != 0)
                    {
                        useOrgFilter = true;
                    }
                }
            }

            return useOrgFilter;
        }

        /// <summary>
        /// 获取组织字段标识
        /// </summary>
        public static string GetOrgFieldKey(BusinessInfo businessInfo)
        {
            if (businessInfo == null)
            {
                throw new ArgumentNullException("businessInfo == null");
            }

            // Starts as empty, so forms of other element types, and type 100 forms without a main
            // org field, return an empty string.
            string strOrgKey = string.Empty;
            Form form = businessInfo.GetForm();
            int elementType = form.ElementType;
            // Type 400 forms use the form's UseOrgFieldKey only when IsBaseDataTypeControl is set.
            // Type 100 forms use the key of the business info's main org field.
            if (elementType == 400 && businessInfo.GetForm().IsBaseDataTypeControl)
            {
                strOrgKey = form.UseOrgFieldKey;
            }
            else if (elementType == 100 && businessInfo.MainOrgField != null)
            {
                strOrgKey = businessInfo.MainOrgField.Key;
            }

            return strOrgKey;
        }
    }
}
