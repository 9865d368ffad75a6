/*
 * Passes the rows chosen in an F7 selection list back to a handler, along with the field key and,
 * optionally, a row. The handler can set Cancel or IsMerge.
 */
using Kingdee.BOS.Core.List;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class AfterF7SelectEventArgs : EventArgs
    {
        /// <summary>
        /// With this constructor Row keeps its default of 0. Under the Row documentation 0 is a row
        /// number, and -1 marks base data, so a base-data case needs Row set to -1.
        /// </summary>
        public AfterF7SelectEventArgs(String fieldKey, ListSelectedRowCollection listData)
        {
            this.SelectRows = listData;
            this.FieldKey = fieldKey;
        }

        public AfterF7SelectEventArgs(String fieldKey, ListSelectedRowCollection listData, int row)
        {
            this.SelectRows = listData;
            this.FieldKey = fieldKey;
            this.Row = row;
        }

        /// <summary>
        /// 返回的选择行
        /// </summary>
        public ListSelectedRowCollection SelectRows { get; private set; }

        /// <summary>
        /// 取消操作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 多次选择是否合并
        /// </summary>
        public Boolean IsMerge { get; set; }

        /// <summary>
        /// 取消选中行
        ///  -1 表示基础资料
        ///  其他值表示行序号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// The field key can be set only at construction.
        /// </summary>
        public String FieldKey { get; private set; }
    }
}
