/*
 * Event data for AbstractOutInStockSeqPlugIn.AfterSaveAction. It carries the config row, the
 * source business metadata, a table name, the query parameters and the stock-flow rows, all with
 * public setters.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.Core.PlugIn.Arg
{
    /// <summary>
    /// 保存动作后
    /// </summary>
         public class AfterSaveActionArgs : EventArgs
    {
        /// <summary>
        /// 当前操作的配置数据源
        /// </summary>
        public DynamicObject ConfigRow { get; set; }

        /// <summary>
        /// 业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; set; }

        /// <summary>
        /// Table name as a plain string; nothing here checks or fills it.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public OutInSeqParam OutInSeqParam { get; set; }

        /// <summary>
        /// 出入库流水账
        /// </summary>
        public IEnumerable<DynamicObject> OutInStockSeqRows { get; set; }

    }
}
