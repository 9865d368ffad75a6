/*
 * Reports a relation link row after its supply data has been sorted. The sorted entities are held
 * in a queue that a handler may read or replace.
 */
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 供应数据排序后参数
    /// </summary>
    public class NCSupplyDataSortedEventArgs : EventArgs
    {
        public NCSupplyDataSortedEventArgs(MrpRelationLinkData demandLinkRow)
        {
            // Only the link row is set here, so SupplyDataEntities is null until someone assigns
            // it.
            this.MrpRelationLinkData = demandLinkRow;
        }

        /// <summary>
        /// MRP供应相应对象
        /// </summary>
        public MrpRelationLinkData MrpRelationLinkData { get; private set; }

        /// <summary>
        /// 当前排序后的全部供应数据
        /// </summary>
        public Queue<DynamicObject> SupplyDataEntities { get; set; }
    }
}
