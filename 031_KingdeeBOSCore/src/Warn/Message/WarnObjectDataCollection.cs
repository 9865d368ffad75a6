/*
 * Base for warning data sources, letting callers read rows, fields and count the same way whether
 * the data is a DataTable or DynamicObjects; WarnDataType tells which, and DataCollection exposes
 * the raw source.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 预警数据集合基类
    /// </summary>
    public abstract class WarnObjectDataCollection
    {
        /// <summary>
        /// 预警数据类型
        /// </summary>
        public abstract WarnDataType WarnDataType { get; }
        /// <summary>
        /// 原始数据集合
        /// </summary>
        public abstract object DataCollection { get; }
        /// <summary>
        /// 行数据
        /// </summary>
        public abstract IEnumerable<WarnRowData> Rows { get; }

        public abstract IEnumerable<WarnRowData> GetRows();
        /// <summary>
        /// 行数
        /// </summary>
        public abstract int Count { get; }

        public abstract bool IsExistsField(string field);

        public abstract List<string> GetFields();

        /// <summary>
        /// Protected, so only derived wrappers can be built.
        /// </summary>
        protected WarnObjectDataCollection()
        {
        }
    }
}
