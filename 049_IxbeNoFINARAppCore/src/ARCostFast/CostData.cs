/*
 * Plain data holder for one invoice entry's costing record: ids, sequence values, both invoice and
 * sales cost bill base-unit quantities, whole-bill and red/blue flags, source date and settlement
 * org. It has no logic or constructor, so callers set and read every property directly.
 */
using Kingdee.BOS;
using System;

namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    /// <summary>
    /// 应收模块-存货核算成本数据
    /// </summary>
    public class CostData
    {
        /// <summary>
        /// With no constructor, the numeric properties start at 0, the booleans at false,
        /// FSrcBillDate at DateTime.MinValue and the strings at null until a caller assigns them.
        /// </summary>
        public long FID { get; set; }

        public long FEntryID { get; set; }
        /// <summary>
        /// 销售成本单单据内码
        /// </summary>
        public long FOutBillId { get; set; }

        /// <summary>
        /// 序时内码
        /// </summary>
        public long FSID { get; set; }

        /// <summary>
        /// 序时序号
        /// </summary>
        public long FSSEQ { get; set; }

        /// <summary>
        ///销售成本单单据编号
        /// </summary>
        public string FOutBillNo { get; set; }

        public string FFormID { get; set; }

        ///存货核算的单据的对象表名称
        public string FSTABLENAME { get; set; }

        ///开票分录基本单位数量-数量
        public decimal FBASICUNITQTY { get; set; }
        ///销售成本单的基本单位数量-数量
        public decimal FOutBASICUNITQTY { get; set; }

        ///开票单是否整单成本数据，如果不是（即，是分单出库的情况），则需要进一步判断分录是否已成本计算
        public bool FIsWholeBill { get; set; }

        ///是否红蓝字发票
        public bool FIsRevit { get; set; }

        ///来源单据的单据日期
        public DateTime FSrcBillDate { get; set; }

        ///来源单据的结算组织
        public long SettleOrg { get; set; }
        //父级扩展整单抵顶比例;默认值=0;
        public decimal ParentRow0ZF { get; set; }
    }
}
