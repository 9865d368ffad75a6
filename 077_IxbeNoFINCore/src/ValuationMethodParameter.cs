using System;
using System.Collections.Generic;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.Core.Object;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 计价方式运算中的需要传递的参数类
    /// </summary>
    [Serializable]
    public class ValuationMethodParameter
    {

        /// <summary>
        /// Created lazily, so the getter never returns null even if the setter was given null; the
        /// next read replaces it with an empty dictionary.
        /// </summary>
        private Dictionary<long, decimal> _dictCurrCalMaxEntryAmount = null;

        /// <summary>
        /// 计价过程中需要的相关数据信息
        /// </summary>
        public AcctgDimensionInfo ProcessInfo { get; set; }

        /// <summary>
        /// 辅助结存信息
        /// </summary>
        public BalanceSumInfo BalanceInfos { get; set; }

        /// <summary>
        /// 记录Seq序列主键
        /// </summary>
        public long AdjSeqEntryId { get; set; }

        /// <summary>
        /// 计价方式的计算过程中, 是否不需要更新相关单据的成本, 缺省需要更新(没有明确指定时)
        /// </summary>
        public bool NoUpdateAcctgBillCost { get; set; }

        /// <summary>
        /// 出库的Seq序列的排序规则
        /// </summary>
        public int OrderbyField { get; set; }

        /// <summary>
        /// 出库明细计算时的出错信息
        /// </summary>
        public bool AcctgErr { get; set; }

        /// <summary>
        /// 是否为循环的数据
        /// </summary>
        public bool IsCycle { get; set; }

        /// <summary>
        /// 计价方式该行计价是否计价成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 是否继续计算
        /// </summary>
        public bool IsNextCal { get; set; }

        /// <summary>
        /// 香港计算时当前当前的Seq,默认是出库的最后一条Seq
        /// </summary>
        public OutStockAcctgSeq CurrCalMaxSeq { get; set; }

        /// <summary>
        /// 当前计算中的Seq对应的出库数
        /// </summary>
        public decimal CurrCalMaxEntryQty { get; set; }

        /// <summary>
        /// 当前计算中的Seq对应的出库数
        /// </summary>
        public decimal CurrCalSumInQtyForCal { get; set; }

        /// <summary>
        /// 获取当前计算单据的成本的结果状态
        /// </summary>
        public OutStcokAcctgState AcctgState { get; set; }


        /// <summary>
        /// 当前计算中的出库金额，移动平均含差异，用于横向成本计算时更新差异 MCNU-1000092
        /// </summary>
        public Dictionary<long, decimal> CurrCalMaxEntryAmount
        {
            get
            {
                // An assignment of null is undone here on the next read, which creates a new,
                // empty dictionary.
                if (this._dictCurrCalMaxEntryAmount == null)
                {
                    this._dictCurrCalMaxEntryAmount = new Dictionary<long, decimal>();
                }
                return this._dictCurrCalMaxEntryAmount;
            }
            set { this._dictCurrCalMaxEntryAmount = value; }
        }

        /// <summary>
        /// 当前所有SEQ
        /// </summary>
        public List<OutStockAcctgSeq> ListOutStockAcctgSeq { get; set; }

        /// <summary>
        /// 加计当前出库数
        /// </summary>
        public int Count;

        #region MCNU-1000128

        /// <summary>
        /// 实际领料SEQ额外金额
        /// </summary>
        public decimal SumAmount { get; set; }

        /// <summary>
        /// 应结算时参考计价单价
        /// </summary>
        public decimal AcctgPrice { get; set; }

        /// <summary>
        /// 当前获取的结余数量, 用于计价方式变更时的归正后剩余数量记录
        /// </summary>
        public decimal CurEndBanaceQtyForWriteLog { get; set; }

        #endregion
    }
}
