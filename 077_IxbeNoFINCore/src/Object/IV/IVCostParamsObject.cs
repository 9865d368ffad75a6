/*
 * Holds one cost parameter row tied back to a source bill through its header, entry and sequence
 * ids, table name, form id and bill number, together with accounting policy, organisation, system
 * and policy currency, and the quantities, price and amount.
 */
using System;

namespace IxbeNo.FIN.Core.Object.IV
{
    /// <summary>
    ///  尽量不要直接通过SQL写入 代价参数表 由于该表有系统表 只能通过该对象来写入
    /// </summary>
    public class IVCostParamsObject
    {
        public long SrcId
        {
            get; set;
        }

        public long SrcEntryId
        {
            get; set;
        }

        public long SrcSeq
        {
            get; set;
        }

        public string SrcEntryTableName
        {
            get; set;
        }

        public string SrcBillFormId
        {
            get; set;
        }

        public long EntryId
        {
            get; set;
        }

        public long AcctPolicy
        {
            get; set;
        }

        public long AcctOrg
        {
            get; set;
        }

        public long AcctSys
        {
            get; set;
        }

        /// <summary>
        /// CostPrice, CostAmount and the two quantity fields are stored independently; nothing here
        /// derives one from another, so callers must keep them consistent.
        /// </summary>
        public decimal CostPrice
        {
            get; set;
        }

        public decimal BasicUnitQty
        {
            get; set;
        }

        public string SrcBillNo
        {
            get; set;
        }

        public decimal CostAmount
        {
            get; set;
        }

        public decimal CostBaseUnitQty
        {
            get; set;
        }

        public long AcctPolicyCurrency
        {
            get; set;
        }

        /// <summary>
        /// These three long ids are used as named, and no logic here relates them.
        /// </summary>
        public long FJSEntryID
        {
            get; set;
        }

        public long FZYENTRYID
        {
            get; set;
        }

        public long FARENTRYID
        {
            get; set;
        }


    }
}
