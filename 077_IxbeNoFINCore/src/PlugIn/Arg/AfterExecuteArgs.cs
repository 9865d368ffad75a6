/*
 * Event data for AbstractOutInStockSeqPlugIn.AfterActionExecute, carrying the stock-flow rows, the
 * config row, the query parameters, the source business metadata and a table name.
 */
using System;
using System.Collections.Generic;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.FIN.Core.PlugIn.Arg
{
    public class AfterExecuteArgs : EventArgs
    {
        /// <summary>
        /// 出入库流水账
        /// </summary>
        public IEnumerable<DynamicObject> OutInStockSeqRows { get; set; }

        /// <summary>
        /// 当前操作的配置数据源
        /// </summary>
        public DynamicObject ConfigRow { get; set; }

        /// <summary>
        /// 查询参数
        /// </summary>
        public OutInSeqParam OutInSeqParam { get; set; }

        /// <summary>
        /// Source business metadata; note that AfterSaveActionArgs names the same kind of value
        /// SourceBusinessInfo.
        /// </summary>
        public BusinessInfo SrcBusinessInfo { get; set; }

        public string TableName { get; set; }
    }
}
