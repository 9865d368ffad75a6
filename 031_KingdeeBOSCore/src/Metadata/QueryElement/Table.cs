/*
 * Describes one table in a multi-table query: its name, alias, primary-key names and
 * parent-relation table names. The two alias methods give long field keys and sub tables short,
 * stable aliases. Each alias is cached per key in a ConcurrentDictionary, and new aliases are
 * created under lock(this). EntityTable adds entity keys and types, and CvpEntityTable links to
 * its parent entity's table.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.QueryElement
{
    /// <summary>
    /// 多表查询表属性实体类
    /// </summary>
    [Serializable]
    public class Table
    {
        #region Property

        /// <summary>
        /// 表序号
        /// </summary>
        public int Seq { get; set; }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 过滤父实体查询条件
        /// </summary>
        public string CvpRelationTable { get; set; }

        /// <summary>
        /// 过滤父实体查询条件对应的数据库表名
        /// </summary>
        public string CvpRelationTableL { get; set; }

        /// <summary>
        /// 过滤父实体查询条件对应的数据库表名
        /// </summary>
        public string CvpRelationTableLAs { get; set; }

        /// <summary>
        /// 表别名
        /// </summary>
        public string TableNameAs { get; set; }

        /// <summary>
        /// 元数据的pk字段名
        /// </summary>
        public string PkFieldName { get; set; }

        /// <summary>
        /// 完整的Pk字段名
        /// </summary>
        public string PkFullFieldName { get; set; }
        #endregion

        #region 提高性能的处理

        /// <summary>
        /// 子表对应的子表别名
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _subTableAsSet =
            new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 子实体的字段对应的表结构名
        /// </summary>
        private readonly ConcurrentDictionary<string, string> _subFieldAsSet =
            new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 字段别名最大值
        /// </summary>
        private int _subFieldAsSetMax = 2;

        /// <summary>
        /// 子表别名最大值
        /// </summary>
        private int _subTableAsSetMax = 2;

        /// <summary>
        /// 取引用字段的别名
        /// </summary>
        /// <param name="fieldkey">fieldkey</param>
        /// <param name="preKey">前缀</param>
        /// <returns></returns>
        public string GetRefFieldAs(string fieldkey, string preKey)
        {
            // Keys shorter than 30 characters are returned as they are and never cached, so only
            // keys of 30 or more characters get a generated alias.
            if (fieldkey.Length < 30)
            {
                return fieldkey;
            }
            // The cached alias is read without locking.
            if (_subFieldAsSet.ContainsKey(fieldkey))
            {
                return _subFieldAsSet[fieldkey];
            }
            // The lock, followed by a second lookup, stops two threads from creating different
            // aliases for the same key.
            lock (this)
            {
                if (_subFieldAsSet.ContainsKey(fieldkey))
                {
                    return _subFieldAsSet[fieldkey];
                }

                // The first long key gets preKey plus "1" (preKey "F" gives "F1"). Later keys get
                // TableNameAs plus a counter that starts at 2 (TableNameAs "t0" gives "t02",
                // "t03", and so on).
                if (_subFieldAsSet.Count == 0)
                {
                    var newas = string.Format("{0}1", preKey);
                    _subFieldAsSet[fieldkey] = newas;
                    return _subFieldAsSet[fieldkey];
                }
                string newasname;
                do
                {
                    // The counter keeps advancing past any value already used and is never reset,
                    // so an alias is not reused.
                    newasname = string.Format("{0}{1}", TableNameAs, _subFieldAsSetMax++);
                } while (_subFieldAsSet.Values.Contains(newasname));
                _subFieldAsSet[fieldkey] = newasname;
                return _subFieldAsSet[fieldkey];
            }
        }

        /// <summary>
        /// 取子表的别名
        /// </summary>
        /// <param name="fieldkey">fieldkey</param>
        /// <returns></returns>
        public string GetSubTableAs(string fieldkey)
        {
            // This follows the same cache-then-lock pattern as GetRefFieldAs, but it applies to
            // every key regardless of length.
            if (_subTableAsSet.ContainsKey(fieldkey))
            {
                return _subTableAsSet[fieldkey];
            }

            lock (this)
            {
                if (_subTableAsSet.ContainsKey(fieldkey))
                {
                    return _subTableAsSet[fieldkey];
                }

                if (_subTableAsSet.Count == 0)
                {
                    // The first sub table gets "s" plus TableNameAs plus "1" (TableNameAs "t0"
                    // gives "st01"). Later ones continue with "st02", "st03", and so on.
                    var newas = string.Format("{0}{1}1", SUBTABLE_PREFIX, TableNameAs);
                    _subTableAsSet[fieldkey] = newas;
                    return _subTableAsSet[fieldkey];
                }
                string newasname;
                do
                {
                    newasname = string.Format("{0}{1}{2}", SUBTABLE_PREFIX, TableNameAs, _subTableAsSetMax++);
                } while (_subTableAsSet.Values.Contains(newasname));
                _subTableAsSet[fieldkey] = newasname;
                return _subTableAsSet[fieldkey];
            }
        }

        private const string SUBTABLE_PREFIX = "s";

        #endregion
    }

    /// <summary>
    /// 带关联关系的实体表 
    /// </summary>
    [Serializable]
    public class EntityTable : Table
    {
        /// <summary>
        /// 子实体主键名称
        /// </summary>
        public string EntryPkFieldName { get; set; }

        /// <summary>
        /// 子实体主键完整名称
        /// </summary>
        public string EntryPkFullFieldName { get; set; }

        /// <summary>
        /// 实体唯一标识
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 元素类型
        /// </summary>
        public int ElementType { get; set; }

        /// <summary>
        /// 实体类型
        /// </summary>
        public int EntityType { get; set; }
    }

    /// <summary>
    /// 控制父实体对应的表关联关系表
    /// </summary>
    public class CvpEntityTable : EntityTable
    {
        /// <summary>
        /// 父实体的表
        /// </summary>
        public EntityTable EntityTable { get; set; }
    }
}
