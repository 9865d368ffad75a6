/*
 * Carries the data for one match between a join bill entry and its source entries: the join bill's
 * form id and entry id, flags for whether write-off amounts change, and a list of per-source
 * records held in the nested SourceJoinBillMatch class. The outer quantity is either set
 * explicitly or summed from that list, so callers can fill SourceBillInfos and read MatchQty to
 * get the total. Both classes are marked Serializable so an instance can be serialized together
 * with the source records in its list.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Match
{
    /// <summary>
    /// 结合单匹配对核销过程起作用
    /// </summary>
    [Serializable]
    public class JoinBillMatch
    {
        /// <summary>
        /// Defaults: writing amounts is on, PurposeId is -1 and JoinInfo is a single space rather
        /// than null; STableName stays null unless the six-argument constructor is used.
        /// </summary>
        public JoinBillMatch(string fromid, long entryid, bool isWriteAmount = true, long purposeid = -1, string joinInfo = " ")
        {
            this.FromId = fromid;
            this.EntryId = entryid;
            this.IsWriteAmount = isWriteAmount;
            this.JoinInfo = joinInfo;
            this.PurposeId = purposeid;
            isDifferentCurrency = false;
        }

        /// <summary>
        /// Chains to the first constructor for all shared fields, so only STableName is set here.
        /// </summary>
        public JoinBillMatch(string fromid, long entryid, bool isWriteAmount, long purposeid, string joinInfo, string stablename)
            : this(fromid, entryid, isWriteAmount, purposeid, joinInfo)
        {
            STableName = stablename;
        }

        /// <summary>
        /// 匹配信息
        /// </summary>
        public string JoinInfo { get; private set; }
        /// <summary>
        /// 结合单标识
        /// </summary>
        public string FromId { get; private set; }

        /// <summary>
        /// 结合分录标识
        /// </summary>
        public long EntryId { get; private set; }
        /// <summary>
        /// 是否改变付款单上的核销金额
        /// </summary>
        public bool IsWriteAmount { get; set; }

        /// <summary>
        /// 设置不改变单据的核销金额，且全额上
        /// </summary>
        public bool IsNoChangeAmount { get; set; }

        public long PrepaidEntryId { get; set; }

        public bool isDifferentCurrency { get; set; }

        /// <summary>
        /// 结合单编码
        /// </summary>
        public string billno { get; set; }
        /// <summary>
        /// 暂估业务类型key
        /// </summary>
        public long PurposeId { get; set; }
        /// <summary>
        /// 付款退款用料清单 预付退款
        /// </summary>
        public string PrepaidTablenName { get; set; }

        /// <summary>
        /// Zero means no explicit quantity; the MatchQty getter then falls back to the sum of the
        /// source records.
        /// </summary>
        decimal _matchQty = 0;
        /// <summary>
        /// 结合数量
        /// </summary>
        public decimal MatchQty
        {
            get
            {
                // An explicitly set nonzero quantity wins; otherwise the total is summed, so with
                // nothing set and sources of 2 and 3.5 the getter returns 5.5, setting MatchQty
                // back to 0 restores the summing, and an empty list gives 0.
                if (_matchQty != 0) return _matchQty;
                decimal rtnvalue = 0;
                foreach (var item in this.SourceBillInfos)
                {
                    rtnvalue = rtnvalue + item.MatchQty;
                }
                return rtnvalue;
            }
            set
            {
                _matchQty = value;
            }
        }

        public string STableName { get; set; }

        List<SourceJoinBillMatch> _sourceBillInfos;
        /// <summary>
        ///源单信息 
        /// </summary>
        public List<SourceJoinBillMatch> SourceBillInfos
        {
            get
            {
                // Created on first read, so readers never get null; assigning null through the
                // setter just yields a fresh empty list on the next read, and the earlier entries
                // are no longer reachable from this object.
                if (_sourceBillInfos == null)
                {
                    _sourceBillInfos = new List<SourceJoinBillMatch>();
                }
                return _sourceBillInfos;
            }
            set
            {
                this._sourceBillInfos = value;
            }
        }

        /// <summary>
        /// Marked Serializable in its own right because its instances sit inside SourceBillInfos
        /// and must serialize along with the outer object.
        /// </summary>
        [Serializable]
        public class SourceJoinBillMatch
        {
            /// <summary>
            /// Only form id, entry id and quantity are required; IsWriteAmount defaults to false
            /// here, unlike the outer constructor where it defaults to true, all amounts default to
            /// 0 and the bill number to an empty string.
            /// </summary>
            public SourceJoinBillMatch(string fromid, long entryid, decimal qty, bool isWriteAmount = false, decimal curMatchAmount = 0M,
                decimal curMatchNotTaxAmount = 0, string sourcebillno = "", decimal curSrcMatchAmount = 0, decimal curSrcMatchQty = 0, decimal curSrcMatchNoTaxAmount = 0,
                decimal curSrcMatchAmountLocal = 0, decimal curSrcMatchNoTaxAmountLocal = 0)
            {
                this.SourceFromId = fromid;
                this.SourceBillEntryId = entryid;
                this.IsWriteAmount = isWriteAmount;
                this.MatchQty = qty;
                this.curMatchAmount = curMatchAmount;
                this.curMatchNotTaxAmount = curMatchNotTaxAmount;
                this.sourcebillno = sourcebillno;
                this.curSrcMatchAmount = curSrcMatchAmount;
                this.curSrcMatchQty = curSrcMatchQty;
                this.curSrcMatchNoTaxAmount = curSrcMatchNoTaxAmount;
                this.curSrcMatchAmountLocal = curSrcMatchAmountLocal;
                this.curSrcMatchNoTaxAmountLocal = curSrcMatchNoTaxAmountLocal;
            }

            /// <summary>
            /// Passes only the first seven values on, so the curSrc amounts, quantity and
            /// local-currency amounts stay 0; only sTableName is added.
            /// </summary>
            public SourceJoinBillMatch(string fromid, long entryid, decimal qty, bool isWriteAmount, decimal curMatchAmount,
                decimal curMatchNotTaxAmount, string sourcebillno, string stableName) : this(fromid, entryid, qty, isWriteAmount,
                    curMatchAmount, curMatchNotTaxAmount, sourcebillno)
            {
                this.sTableName = stableName;
            }

            /// <summary>
            /// 是否改变付款单上的核销金额
            /// </summary>
            public bool IsWriteAmount { get; set; }

            /// <summary>
            /// 源单结构或者是暂估单据表单标识
            /// </summary>
            public string SourceFromId { get; private set; }
            /// <summary>
            /// 源单分录标识
            /// </summary>
            public long SourceBillEntryId { get; private set; }
            /// <summary>
            /// 单据匹配数量
            /// </summary>
            public decimal MatchQty { get; set; }
            /// <summary>
            /// 设置不改变单据的核销金额，且全额上
            /// </summary>
            public bool IsNoChangeAmount { get; set; }
            /// <summary>
            /// 匹配价税合计
            /// </summary>
            public decimal curMatchAmount { get; set; }
            /// <summary>
            /// 匹配未税金额
            /// </summary>
            public decimal curMatchNotTaxAmount { get; set; }
            /// <summary>
            /// 已匹配单据价税合计
            /// </summary>
            public decimal curSrcMatchAmount { get; set; }
            /// <summary>
            /// 已匹配单据数量
            /// </summary>
            public decimal curSrcMatchQty { get; set; }
            /// <summary>
            /// 已匹配单据未税金额
            /// </summary>
            public decimal curSrcMatchNoTaxAmount { get; set; }
            /// <summary>
            /// 本位币价税合计
            /// </summary>
            public decimal curSrcMatchAmountLocal { get; set; }
            /// <summary>
            /// 本位币未税合计
            /// </summary>
            public decimal curSrcMatchNoTaxAmountLocal { get; set; }
            /// <summary>
            /// 单据编码
            /// </summary>
            public string sourcebillno { get; set; }

            public string sTableName { get; set; }

        }
    }
}
