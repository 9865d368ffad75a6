using Kingdee.BOS.Core.Metadata;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 表单格式条件参数。
    /// </summary>
    public class ListFormatConditionArgs : AbstractListArgs
    {
        /// <summary>
        /// 格式条件
        /// </summary>
        public List<FormatCondition> FormatConditions { get; set; }

        /// <summary>
        /// 数据行
        /// </summary>
        public IDataRow DataRow { get; set; }

        /// <summary>
        /// 默认初始化
        /// </summary>
        /// <param name="dataRow"></param>
        public ListFormatConditionArgs(IDataRow dataRow)
        {
            // FormatConditions starts as an empty list so handlers can add to it without a null
            // check. DataRow is the row the conditions are evaluated for.
            this.DataRow = dataRow;
            this.FormatConditions = new List<FormatCondition>();
        }
    }
}
