/*
 * Resolves system variable values per data center from three sources: a SysVariableCache keyed by
 * ctx.DBId, the variable definitions in T_BAS_SYSVARIABLE with names localized to the user's
 * locale, and the stored values in T_BAS_SYSVARIABLEVALUE. GetValues fills what the cache holds
 * and looks up definitions only when a key is missing. For each defined miss it asks
 * TryGetValueByValueType, then reads stored values for the rest and writes each value it finds
 * back into the cache. GetValue wraps GetValues for one key, while SetValue and ClearCache act on
 * the cache alone. Each SQL IN list is built from numbered parameters over the distinct keys.
 */
using Kingdee.BOS.App.MessageCenter.Cache;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.App.MessageCenter.Variable
{
    /// <summary>
    /// 系统变量服务实现类
    /// </summary>
    public class SysVariableService
    {
        /// <summary>
        /// 获取单个系统变量值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="key"></param>
        public object GetValue(Context ctx, string key)
        {
            // Wraps the key in a one-item list. The result holds one entry per input key, so
            // FirstOrDefault yields that key's entry, whose Value stays null when no source
            // resolved it.
            var val = GetValues(ctx, new List<string> { key })
                .FirstOrDefault();
            return val == null ? null : val.Value;
        }

        /// <summary>
        /// 获取系统变量值列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="keys"></param>
        public List<SysVariableValue> GetValues(Context ctx, List<string> keys)
        {
            // Null or empty input returns an empty list before any cache object or query is
            // created.
            if (ListUtils.IsEmpty(keys))
            {
                return new List<SysVariableValue>();
            }

            // 从缓存中获取变量
            var sysVariableCache = new SysVariableCache(ctx.DBId);
            // One SysVariableValue is made per input key, in input order and duplicates included.
            // notInCacheKeys holds references to the same objects, so filling them later also
            // fills the returned list.
            var sysVariableValues = new List<SysVariableValue>();
            var notInCacheKeys = new List<SysVariableValue>();
            foreach (var key in keys)
            {
                object val = sysVariableCache.GetValue(key);
                var sysVariableValue = new SysVariableValue
                {
                    Key = key,
                    Value = null
                };

                if (val == null)
                {
                    notInCacheKeys.Add(sysVariableValue);
                }
                else
                {
                    // Cached values are returned as their ToString text.
                    sysVariableValue.Value = val.ToString();
                }
                sysVariableValues.Add(sysVariableValue);
            }

            // When every key was found in the cache, the database is not queried.
            if (ListUtils.IsEmpty(notInCacheKeys))
            {
                return sysVariableValues;
            }

            // 从数据库读取系统变量的设定值
            var sysVariableInfos = GetVariableInfos(ctx, keys);

            // GetVariableInfos is queried with all requested keys, not only the misses.
            var notInValueKeys = new List<SysVariableValue>();
            foreach (var sysVariableValue in notInCacheKeys)
            {
                // Keys match case-insensitively, so a request for "abc" finds a row keyed "ABC".
                var sysVariableInfo = sysVariableInfos
                    .FirstOrDefault(c => c.Key.EqualsIgnoreCase(sysVariableValue.Key));

                // A key with no definition row keeps a null Value and is neither looked up in
                // stored values nor cached.
                if (sysVariableInfo == null)
                {
                    continue;
                }

                object value = null;
                // When the value type supplies a value, a null result becomes an empty string in
                // the output while the raw value is cached. As TryGetValueByValueType is written
                // it returns false, so each defined miss goes on to notInValueKeys.
                if (TryGetValueByValueType(ctx, sysVariableInfo.ValueType, out value))
                {
                    sysVariableValue.Value = value == null ? string.Empty : value.ToString();
                    sysVariableCache.SetValue(sysVariableValue.Key, value);
                    continue;
                }

                notInValueKeys.Add(sysVariableValue);
            }

            // Stored values are read only for defined misses. A key with no stored row keeps a
            // null Value and is not cached, so later calls look it up again.
            if (!ListUtils.IsEmpty(notInValueKeys))
            {
                // 读取HBD中存储的系统变量的设定值
                var valuesByKeys = GetValuesByKeys(ctx, notInValueKeys
                    .Select(c => c.Key)
                    .ToList());
                foreach (var sysVariableValue in notInValueKeys)
                {
                    var sysVariableByKey = valuesByKeys
                        .FirstOrDefault(c => c.Key.EqualsIgnoreCase(sysVariableValue.Key));
                    if (sysVariableByKey != null)
                    {
                        sysVariableValue.Value = sysVariableByKey.Value;
                        // Writes the stored string back into this data center's cache.
                        sysVariableCache.SetValue(sysVariableValue.Key, sysVariableValue.Value);
                    }
                }
            }
            // Returns the same objects, filled in place, in input order.
            return sysVariableValues;
        }

        /// <summary>
        /// 将系统变量设置到缓存中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="key"></param>
        public void SetValue(Context ctx, string key, object val)
        {
            // Writes directly to this data center's cache through SetCache, without touching the
            // database.
            var sysVariableCache = new SysVariableCache(ctx.DBId);
            sysVariableCache.SetCache(key, val);
        }

        /// <summary>
        /// 清理系统变量缓存
        /// </summary>
        public void ClearCache(Context ctx, string key)
        {
            // Clears the whole system variable cache for the data center in ctx.DBId.
            var sysVariableCache = new SysVariableCache(ctx.DBId);
            sysVariableCache.Clear();
        }

        /// <summary>
        /// 获取系统变量的设定值（先从系统中读取系统变量的枚举值）
        /// </summary>
        /// <param name="ctx">使用环境</param>
        /// <param name="keys">变量Key列表</param>
        /// <returns></returns>
        public List<SysVariableInfo> GetVariableInfos(Context ctx, List<string> keys)
        {
            var result = new List<SysVariableInfo>();
            // {0} is replaced by the parameter list built below. The left join keeps variables
            // that have no name row in the user's locale.
            string sql = @"SELECT S.FKEY,S.FVALUETYPE,SL.FNAME FROM T_BAS_SYSVARIABLE S
LEFT JOIN T_BAS_SYSVARIABLE_L SL ON SL.FID = S.FID AND SL.FLOCALEID = @FLOCALEID
WHERE S.FKEY IN ({0})";
            // The user's locale LCID selects which localized name row is joined.
            int localeId = ctx.UserLocale.LCID;
            // Duplicates are removed before numbering, so each placeholder binds one distinct key;
            // keys A, B, A give the IN list @FKEY0,@FKEY1 bound to A and B. Callers must pass at
            // least one key, and GetValues calls this only after its emptiness checks.
            var distinctKeys = keys.Distinct().ToList();
            var keyIn = distinctKeys.Select((c, i) => string.Format("@FKEY{0}", i));
            string keyInStr = string.Join(",", keyIn);
            string keyParams = string.Format(sql, keyInStr);
            var parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, localeId));
            for (int i = 0; i < distinctKeys.Count; i++)
            {
                parameters.Add(new SqlParam(string.Format("@FKEY{0}", i), KDDbType.String, distinctKeys[i]));
            }
            // Each row becomes a SysVariableInfo; the using block disposes the reader even if
            // reading throws.
            using (var reader = App.Data.DBUtils.ExecuteReader(ctx, keyParams, parameters))
            {
                while (reader.Read())
                {
                    string key = DBReaderUtils.GetString(reader, "FKEY");
                    string valueType = DBReaderUtils.GetString(reader, "FVALUETYPE");
                    string name = DBReaderUtils.GetString(reader, "FNAME");
                    result.Add(new SysVariableInfo
                    {
                        Key = key,
                        ValueType = valueType,
                        Name = name
                    });
                }
            }
            return result;
        }


        /// <summary>
        /// 获取系统变量的设定值（先从系统中读取系统变量的枚举值）
        /// </summary>
        /// <param name="ctx">使用环境</param>
        /// <returns></returns>
        public List<SysVariableInfo> GetAllVariableInfos(Context ctx)
        {
            var result = new List<SysVariableInfo>();
            // Same query as GetVariableInfos but without a key filter, so it returns every defined
            // variable.
            string sql = @"SELECT S.FKEY,S.FVALUETYPE,SL.FNAME FROM T_BAS_SYSVARIABLE S
LEFT JOIN T_BAS_SYSVARIABLE_L SL ON SL.FID = S.FID AND SL.FLOCALEID = @FLOCALEID ";
            int localeId = ctx.UserLocale.LCID;
            var parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@FLOCALEID", KDDbType.Int32, localeId));
            using (var reader = App.Data.DBUtils.ExecuteReader(ctx, sql, parameters))
            {
                while (reader.Read())
                {
                    string key = DBReaderUtils.GetString(reader, "FKEY");
                    string valueType = DBReaderUtils.GetString(reader, "FVALUETYPE");
                    string name = DBReaderUtils.GetString(reader, "FNAME");
                    result.Add(new SysVariableInfo
                    {
                        Key = key,
                        ValueType = valueType,
                        Name = name
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 通过关键字，到数据库中读取系统变量的设定值
        /// </summary>
        /// <param name="ctx">使用环境</param>
        /// <param name="keys">关键字列表</param>
        protected List<SysVariableValue> GetValuesByKeys(Context ctx, List<string> keys)
        {
            // The inner join returns only variables that have a stored value row. If a variable
            // has several value rows, each becomes its own entry, and GetValues takes the first
            // match.
            string sql = @"SELECT S.FKEY,V.FVALUE FROM T_BAS_SYSVARIABLEVALUE V
INNER JOIN T_BAS_SYSVARIABLE S ON S.FID = V.FVARIABLEID
WHERE S.FKEY IN ({0})";
            // Placeholders are built as in GetVariableInfos, with one numbered parameter per
            // distinct key; GetValues calls this only with a non-empty list.
            var distinctKeys = keys.Distinct().ToList();
            var keyIn = distinctKeys.Select((c, i) => string.Format("@FKEY{0}", i));
            string keyInStr = string.Join(",", keyIn);
            string keyParams = string.Format(sql, keyInStr);
            var parameters = new List<SqlParam>();
            for (int i = 0; i < distinctKeys.Count; i++)
            {
                parameters.Add(new SqlParam(string.Format("@FKEY{0}", i), KDDbType.String, distinctKeys[i]));
            }
            var sysVariableValues = new List<SysVariableValue>();
            using (var reader = App.Data.DBUtils.ExecuteReader(ctx, keyParams, parameters))
            {
                while (reader.Read())
                {
                    string key = DBReaderUtils.GetString(reader, "FKEY");
                    string val = DBReaderUtils.GetString(reader, "FVALUE");
                    sysVariableValues.Add(new SysVariableValue
                    {
                        Key = key,
                        Value = val
                    });
                }
            }
            return sysVariableValues;
        }

        /// <summary>
        /// 通过系统变量的值类型读取值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="valueType"></param>
        /// <param name="val"></param>
        protected bool TryGetValueByValueType(Context ctx, string valueType, out object val)
        {
            // Sets val to null and returns false for every value type, which leaves resolution to
            // the stored values read by GetValuesByKeys.
            val = null;
            return false;
        }
    }
}
