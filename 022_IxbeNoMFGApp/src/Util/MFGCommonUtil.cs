/*
 * Holds shared helpers for the production module. One builds an APM proxy for a given type. One
 * loads a set of IDs into an indexed session temporary table that queries can join on. One merges
 * two dictionaries into a key-to-list form. The temp-table helper works in a fixed order: create
 * the table, bulk-insert the rows, index them, then return the table name the database generated.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.App.Util
{
    /// <summary>
    /// 生产模块通用的一些静态方法
    /// </summary>
    public static class MFGCommonUtil
    {
        // 通过给定类型获取Apm的代理实例
        public static T CreateInstanceByApm<T>(Type classType)
        {
            // The proxy is built by the platform's ApmProxyHelper for the given class type and
            // returned as T.
            return Kingdee.BOS.Apm.ApmProxyHelper.CreateProxy<T>(classType);
        }


        /// <summary>
        /// ID临时表创建帮助方法（范围查询的过滤功能）
        /// </summary>
        /// <param name="ctx">上下文对象</param>
        /// <param name="fIds">要加入临时表的ID集合</param>
        /// <param name="strTempTableName">临时表名称(null值自动取临时表默认名)</param>
        /// <returns></returns>
        /// <remarks>
        /// 1. 已经适配genDB与对应临时表的创建方式，同时包含内码的索引创建，查询使用更高效！
        /// 2. 取数推荐的sql规范：SELECT ... FROM t1 INNER JOIN Temp ON t1.FID = Temp.FID ...
        /// </remarks>
        public static string CreateScopeTempTableForIndex(Context ctx, Array fIds, string strTempTableName = null)
        {
            // 确定ID字段类型（int[] 或者 string[]）
            bool isStringData = (fIds.Length > 0) && (fIds.GetValue(0) is string);

            // 确定临时表名（如果不指定临时表名，则根据ID类型自动确定）
            if (string.IsNullOrWhiteSpace(strTempTableName))
            {
                // The ID type is judged from the first element only. For example, new[]{"A01"}
                // gives TM_MFG_FSTRID with a varchar(100) column. An empty array counts as numeric
                // and gets TM_MFG_FID with an int column.
                strTempTableName = isStringData ? "TM_MFG_FSTRID" : "TM_MFG_FID";
            }

            // 第一步，内存表（根据ID类型，创建对应数据库字段类型的中间表）
            DataTable dt = new DataTable();
            dt.Columns.Add("FID");
            // BeginLoadData/EndLoadData suspend notifications, index upkeep and constraints while
            // rows are added one at a time. Passing true to LoadDataRow accepts each row as it is
            // loaded.
            dt.BeginLoadData();
            foreach (var id in fIds)
            {
                dt.LoadDataRow(new object[] { id }, true);
            }
            dt.EndLoadData();

            // 第二步，数据库建表（根据ID类型，创建对应数据库字段类型的中间表）
            string fieldDataType = string.Format("(FID {0})", isStringData ? "varchar(100)" : "int");
            // The returned name, table2, is the one loaded, indexed and handed back to callers.
            // strTempTableName is used only to request the table and to name the index.
            var table2 = DBUtils.CreateSessionTemplateTable(ctx, strTempTableName, fieldDataType);
            // The DataTable is named after the created session table before the bulk insert, which
            // receives only the DataTable.
            dt.TableName = table2;

            // 第三步，内存表批量写入数据库短暂表
            DBUtils.BulkInserts(ctx, dt);

            // 第四步，给临时表创建索引
            DBUtils.CreateSessionTemplateTableIndex(ctx, string.Format("CREATE INDEX IDX_{0}_ID ON {1} (FID);", strTempTableName, table2));

            // 返回创建的临时表
            return table2;
        }

        /// <summary>
        /// 合并两个键值对集合到一个新集合（关键字相同的值放进同一个集合）
        /// </summary>
        /// <typeparam name="T">新集合关键字类型</typeparam>
        /// <typeparam name="S">新集合值类型</typeparam>
        /// <param name="firstDic">第一个键值对集合</param>
        /// <param name="secondDic">第二个键值对集合</param>
        /// <returns>返回新的键值对集合</returns>
        public static Dictionary<T, List<S>> mergeDictionary<T, S>(Dictionary<T, S> firstDic, Dictionary<T, S> secondDic)
        {
            Dictionary<T, List<S>> resultDic = new Dictionary<T, List<S>>();

            if (!firstDic.IsEmpty())
            {
                foreach (var item in firstDic)
                {
                    // Keys in the first dictionary are unique, so each Add creates a new one-item
                    // list without clashing.
                    resultDic.Add(item.Key, new List<S>() { item.Value });
                }
            }

            if (!secondDic.IsEmpty())
            {
                foreach (var item in secondDic)
                {
                    // Values from the second dictionary are appended after the first dictionary's
                    // value. For example, {1:"a"} merged with {1:"b",2:"c"} gives
                    // {1:["a","b"],2:["c"]}.
                    if (resultDic.Keys.Contains(item.Key))
                    {
                        resultDic[item.Key].Add(item.Value);
                    }
                    else
                    {
                        resultDic.Add(item.Key, new List<S>() { item.Value });
                    }
                }
            }

            return resultDic;
        }
    }

}
