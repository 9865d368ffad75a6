/*
 * Holds one purchase requisition entry's data (ids, quantities, units, supplier, dates and
 * settlement ids) as a plain carrier object for quota processing. Most members are private fields
 * behind get/set properties that only read and write the field, with no checks or derived values.
 * The exceptions are BillId, which is computed from Fid, and the last three public fields, which
 * have no property. Reference members (DynamicObject, strings) start as null until a caller
 * assigns them.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.PUR
{
    public class PurQuotaReqDataInfo
    {
        /// <summary>
        /// Starts as a fixed bill type identifier; as a public field, any caller can overwrite it
        /// per instance.
        /// </summary>
        public string BillTypeId = "93591469feb54ca2b08eb635f8b79de3";
        public string TargetBillTypeId = string.Empty;
        long entryid;

        public long Entryid
        {
            get { return entryid; }
            set { entryid = value; }
        }
        long fid;

        public long Fid
        {
            get { return fid; }
            set { fid = value; }
        }
        /// <summary>The requisition's id (Fid) as text, as a list selected row takes it.</summary>
        public string BillId
        {
            // Converts the numeric Fid to text, so an unset Fid gives "0" rather than null or an
            // empty string.
            get { return Convert.ToString(fid); }
        }

        /// <summary>The requisition entry's row number.</summary>
        public int Seq { get; set; }

        /// <summary>
        /// Kept separately from qty below; no member here converts one quantity to the other, so
        /// callers must set both.
        /// </summary>
        decimal baseQty;

        public decimal BaseQty
        {
            get { return baseQty; }
            set { baseQty = value; }
        }
        decimal qty;

        public decimal Qty
        {
            get { return qty; }
            set { qty = value; }
        }
        long unitId;

        public long UnitId
        {
            get { return unitId; }
            set { unitId = value; }
        }
        /// <summary>
        /// Stored independently of unitId; nothing here keeps the object and the id in step.
        /// </summary>
        DynamicObject purchaseUnit;

        public DynamicObject PurchaseUnit
        {
            get { return purchaseUnit; }
            set { purchaseUnit = value; }
        }
        long supplierId;

        public long SupplierId
        {
            get { return supplierId; }
            set { supplierId = value; }
        }
        /// <summary>
        /// Like purchaseUnit, this object is held apart from supplierId and is not checked against
        /// it.
        /// </summary>
        DynamicObject supplier;

        public DynamicObject Supplier
        {
            get { return supplier; }
            set { supplier = value; }
        }
        decimal pururnom;

        public decimal Pururnom
        {
            get { return pururnom; }
            set { pururnom = value; }
        }
        decimal pururnum;

        public decimal Pururnum
        {
            get { return pururnum; }
            set { pururnum = value; }
        }
        /// <summary>
        /// A DateTime value type, so an unassigned delivery date reads as DateTime.MinValue rather
        /// than null.
        /// </summary>
        DateTime deliveryDate;

        public DateTime DeliveryDate
        {
            get { return deliveryDate; }
            set { deliveryDate = value; }
        }
        long localCurrencyId;

        public long LocalCurrencyId
        {
            get { return localCurrencyId; }
            set { localCurrencyId = value; }
        }

        long providerId;

        public long ProviderId
        {
            get { return providerId; }
            set { providerId = value; }
        }
        long payConditionId;

        public long PayConditionId
        {
            get { return payConditionId; }
            set { payConditionId = value; }
        }
        long settleId;

        public long SettleId
        {
            get { return settleId; }
            set { settleId = value; }
        }
        long chargeId;

        public long ChargeId
        {
            get { return chargeId; }
            set { chargeId = value; }
        }
        long exchangeTypeId;

        public long ExchangeTypeId
        {
            get { return exchangeTypeId; }
            set { exchangeTypeId = value; }
        }

        string supMatNo;

        public string SupMatNo
        {
            get { return supMatNo; }
            set { supMatNo = value; }
        }
        string supMatName;

        public string SupMatName
        {
            get { return supMatName; }
            set { supMatName = value; }
        }
        /// <summary>
        /// These three are bare public fields with no backing property, unlike the members above.
        /// </summary>
        public long SettleTypeId;
        public bool IsVmi;
        public DynamicObject QuoteResulRow;
    }
}
