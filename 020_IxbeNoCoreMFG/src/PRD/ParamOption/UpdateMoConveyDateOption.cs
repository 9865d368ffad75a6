// Written for 020 (IxbeNo.Core.MFG) src/PRD/ParamOption/UpdateMoConveyDateOption.cs — the members 080 sets
// (MOBillEdit.ConveyDate.cs:206-214) before IMOService's update of the orders' convey date.
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>Option for updating MO convey dates.</summary>
    public class UpdateMoConveyDateOption
    {
        /// <summary>生产订单数据包</summary>
        public List<DynamicObject> moDatas { get; set; }

        /// <summary>生产订单分录</summary>
        public List<long> moEntryIds { get; set; }

        /// <summary>入库货主</summary>
        public List<long> instockOwnerIds { get; set; }

        /// <summary>交货日期</summary>
        public DateTime conveyDate { get; set; }

        /// <summary>是否汇报任务进度</summary>
        public bool isTaskProgressItem { get; set; }

        /// <summary>计算（任务）标识</summary>
        public string computerId { get; set; }
    }
}
