/*
 * Holds the filter for listing supply bills of one material: demand and supply organizations, a
 * demand date and reserved bill entries to hide.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    public class GetSupplyBillListOption
    {
        /// <summary>
        /// Creates every list empty rather than null, so callers can add to them directly. Option
        /// has a private setter, so the instance created here is the only one it holds.
        /// </summary>
        public GetSupplyBillListOption()
        {
            this.NotShowBills = new List<OriBillInfo>();
            this.DemandOrgId = new List<long>();
            this.SupplyOrgId = new List<long>();
            this.Option = OperateOption.Create();
        }

        /// <summary>
        /// 物料内码
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 需求组织
        /// </summary>
        public List<long> DemandOrgId { get; set; }

        /// <summary>
        /// 供应组织
        /// </summary>
        public List<long> SupplyOrgId { get; set; }

        /// <summary>
        ///需求日期
        /// </summary>
        public DateTime DemandDate { get; set; }

        /// <summary>
        /// 不予显示的预留单据明细
        /// </summary>
        public List<OriBillInfo> NotShowBills { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        public OperateOption Option { get; private set; }
    }
}
