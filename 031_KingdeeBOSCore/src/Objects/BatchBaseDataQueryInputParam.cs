/*
 * Bundles one batch lookup of codes for a base-data field: the field, the codes keyed by row, the
 * total row count and the row where the codes start. The constructor stores the four arguments as
 * given, with no checks, and every property stays settable.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Objects
{
    /// <summary>
    /// 批量调用基础资料查询入参
    /// </summary>
    public class BatchBaseDataQueryInputParam
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="field">视图上的基础资料字段</param>
        /// <param name="numbers">编码集合</param>
        /// <param name="rowCount">当前总行数</param>
        /// <param name="rowIndex">起始编码行数</param>
        public BatchBaseDataQueryInputParam(Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField field, Dictionary<int, string> numbers, int rowCount, int rowIndex)
        {
            this.Field = field;
            // The dictionary is kept by reference, so later changes made by the caller show
            // through Numbers.
            this.Numbers = numbers;
            this.RowCount = rowCount;
            this.StartRowIndex = rowIndex;
        }

        /// <summary>
        /// 基础资料字段
        /// </summary>
        public Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField Field
        {
            get;
            set;
        }

        /// <summary>
        /// 编码集合<行号,编码>
        /// </summary>
        public Dictionary<int, string> Numbers
        {
            get;
            set;
        }

        /// <summary>
        /// 当前总行数
        /// </summary>
        public int RowCount
        {
            get;
            set;
        }

        /// <summary>
        /// 起始编码行数
        /// </summary>
        public int StartRowIndex
        {
            get;
            set;
        }
    }

}
