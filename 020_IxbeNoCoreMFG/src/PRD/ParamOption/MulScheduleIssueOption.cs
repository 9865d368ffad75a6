// Written for 020 (IxbeNo.Core.MFG), src/PRD/ParamOption/, from 080's callers
// (MulScheduleIssue.cs, ScheduleOnline.cs, ScheduleReserve.cs): the query and issue options of the multi-line
// schedule issue forms, handed to MulScheduleIssueServiceHelper / MultiLineMoScheduleServiceHelper / ScheduleReserveHelper.
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 多线排产发料参数
    /// </summary>
    public class MulScheduleIssueOption
    {
        /// <summary>生产组织</summary>
        public long prdOrgId { get; set; }

        /// <summary>物料</summary>
        public List<long> materialIds { get; set; }

        /// <summary>生产车间</summary>
        public List<long> workShopIds { get; set; }

        /// <summary>生产线</summary>
        public List<long> prdLines { get; set; }

        /// <summary>生产订单号</summary>
        public List<string> moBillNos { get; set; }

        /// <summary>生产订单分录</summary>
        public List<long> moEntryIds { get; set; }

        /// <summary>排产截止日期</summary>
        public DateTime endDate { get; set; }

        /// <summary>计算（任务）标识：进度按它汇报</summary>
        public string computerId { get; set; }

        /// <summary>选中的发料行</summary>
        public List<DynamicObject> issueEntryDatas { get; set; }
    }
}
