/*
 * Describes one table in an archive relation: its name and key fields, the join text, the filter
 * and ordering, and the archive suffix used within the same database.
 */
using System;

namespace Kingdee.BOS.Core.BackData
{
    [Serializable]
    public class BackDataRelEntry
    {
        /// <summary>
        /// 主表表名
        /// 更新下发时以此代表主表
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 主键字段名称
        /// 多个用英文,分隔符
        /// </summary>
        public string PkFieldName { get; set; }

        /// <summary>
        /// Derived on every read and never stored, so changing PkFieldName changes the result at
        /// once.
        /// </summary>
        public string[] PkFields
        {
            get
            {
                if (PkFieldName == null)
                {
                    // A null key name gives null rather than an empty array, so callers must check
                    // before iterating.
                    return null;
                }

                // Splits on commas and spaces and drops empty pieces, so "FID, FEntryID" gives
                // ["FID", "FEntryID"].
                return PkFieldName.Split(new[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// 由表名构建出来的两表JOIN语句
        /// </summary>
        public string Joins { get; set; }

        /// <summary>
        /// JOIN ID字段，生成数据过滤条件时需要
        /// 如果在dt_join_ids需要设置写表的id字段
        /// 如果在dt_back_al那要写从表查询id字段
        /// </summary>
        public string JoinIdsField { get; set; }

        /// <summary>
        /// 从表排序字段
        /// </summary>
        public string OrderBy { get; set; }

        /// <summary>
        /// 从主表过滤存量数据
        /// </summary>
        public string Where { get; set; }

        /// <summary>
        /// 是否是分录表
        /// </summary>
        public bool IsMainEntityEntry { get; set; }

        /// <summary>
        /// 主表地址
        /// </summary>
        public string MainTableName { get; set; }

        /// <summary>
        /// 同一个DB中，归档库的后缀名称
        /// </summary>
        public string Suffix { get; set; }
    }
}
