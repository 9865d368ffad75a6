/*
 * Holds the planned material ids and whether negative-stock MTS materials are considered for MRP
 * plan data sources.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// MRP计划数据源全局数据上下文
    /// </summary>
    [Serializable]
    public class DSGlobalDataContext
    {
        public DSGlobalDataContext()
        {
            // Defaults to true, so such materials are considered unless turned off.
            this.IsCsdNegativeStockMtrl = true;
        }
        /// <summary>
        /// 计划物料
        /// </summary>
        public List<long> MaterialIds { get; set; }
        /// <summary>
        /// 是否负库存MTS物料。负库存MTS存在缺口方案业务包也需要计算。
        /// </summary>
        public bool IsCsdNegativeStockMtrl { get; set; }
    }
}
