/*
 * Holds one selected reserve bill entry together with its supply bill and its quantities. The
 * three constructors each fill a different subset of the properties, and any property a
 * constructor leaves out keeps its default of zero or null.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved
{
    using System;
    using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;

    public class ReserveBillSelRow
    {
        public long ReserveBillId
        {
            get;
            set;
        }

        public long ReserveBillEntryId
        {
            get;
            set;
        }

        public string ReserveBillNo
        {
            get;
            set;
        }

        public int ReserveBillEntrySeq
        {
            get;
            set;
        }
        /// <summary>
        /// 需求和供应单据的最小信息
        /// </summary>
        public OriBillInfo SupplyBillInfo
        {
            get;
            set;
        }

        public Decimal ReserveQty
        {
            get;
            set;
        }
        public Decimal TotalQty
        {
            get;
            set;
        }

        public Decimal WeakReserveQty
        {
            get;
            set;
        }

        public Decimal StrongReserveQty
        {
            get;
            set;
        }
        /// <summary>
        /// 需抓取的基本单位数量
        /// </summary>
        public decimal GrapWeakReserveQty { get; set; }
        public ReserveBillSelRow()
        {
        }

        /// <summary>
        /// 供需的构造函数(预留回冲使用)
        /// </summary>
        /// <param name="supplyBillInfo">供应</param>
        /// <param name="grapWeakReserveQty">数量</param>
        public ReserveBillSelRow(OriBillInfo supplyBillInfo, decimal grapWeakReserveQty)
        {
            // Used for reserve write-back: only the supply bill and the base-unit quantity to grab
            // are set. The bill id, entry id, bill number, sequence and the other quantities stay
            // zero or null.
            this.SupplyBillInfo = supplyBillInfo;
            this.GrapWeakReserveQty = grapWeakReserveQty;
        }

        /// <summary>
        /// Fills the reserve bill identity, the supply bill and ReserveQty. TotalQty,
        /// WeakReserveQty, StrongReserveQty and GrapWeakReserveQty stay zero until set separately.
        /// </summary>
        public ReserveBillSelRow(long reserveBillId, long reserveBillEntryId, string reserveBillNo, int ReserveBillEntrySeq, OriBillInfo supplyBillInfo, Decimal reserveQty)
        {
            this.ReserveBillId = reserveBillId;
            this.ReserveBillEntryId = reserveBillEntryId;
            this.ReserveBillNo = reserveBillNo;
            this.ReserveBillEntrySeq = ReserveBillEntrySeq;
            this.SupplyBillInfo = supplyBillInfo;
            this.ReserveQty = reserveQty;
        }
    }
}
