// IxbeNo.FIN.HS.Common: view over the costing adjustment bill (HS_AdjustmentBill) as the import of a source bill gives it:
// its entry rows (ORM HS_AdjustmentBillEntry) with the members 053's AdjustmentBillEdit copies into its grid.
using System;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.HS.Common.BusinessEntity.HS
{
    /// <summary>
    /// Typed view over an adjustment bill data object. The entry list is wrapped on first use from
    /// the HS_AdjustmentBillEntry rows and kept for later reads.
    /// </summary>
    [Serializable]
    public class HS_AdjustmentBill : HSObjectView
    {
        /// <summary>
        /// Cached wrapper that stays null until a read finds entry rows.
        /// </summary>
        private DynamicObjectViewCollection4Model<HS_AdjustmentBillEntry> _entryList;

        /// <summary>
        /// Only stores the data object; no entry rows are touched until HS_AdjustmentBillEntryList
        /// is first read.
        /// </summary>
        public HS_AdjustmentBill(DynamicObject dataEntity) : base(dataEntity) { }

        /// <summary>The entry rows; null when the bill has none.</summary>
        public DynamicObjectViewCollection4Model<HS_AdjustmentBillEntry> HS_AdjustmentBillEntryList
        {
            get
            {
                // Built only when rows exist. While Rows returns null the field stays null and the
                // check repeats on every read. Once built, the same wrapper is returned each time.
                if (this._entryList == null && this.Rows("HS_AdjustmentBillEntry") != null)
                {
                    this._entryList = new DynamicObjectViewCollection4Model<HS_AdjustmentBillEntry>(this.Rows("HS_AdjustmentBillEntry"));
                }
                return this._entryList;
            }
        }

        /// <summary>
        /// Read-only view of one entry row. Each property reads the ORM field of the same name and
        /// none has a setter, so the view never writes to the row.
        /// </summary>
        [Serializable]
        public class HS_AdjustmentBillEntry : HSObjectView
        {
            public HS_AdjustmentBillEntry(DynamicObject dataEntity) : base(dataEntity) { }

            /// <summary>
            /// Each _Id property returns the referenced id as a long through GetLong.
            /// SrcBillTypeID_Id is the exception: it is read as a string.
            /// </summary>
            public long StockOrgID_Id { get { return this.GetLong("StockOrgID_Id"); } }
            public long MaterialID_Id { get { return this.GetLong("MaterialID_Id"); } }
            public long LOT_Id { get { return this.GetLong("LOT_Id"); } }
            public long AuxPropId_Id { get { return this.GetLong("AuxPropId_Id"); } }
            public long BOMId_Id { get { return this.GetLong("BOMId_Id"); } }
            public long FSTOCKSTATUSID_Id { get { return this.GetLong("FSTOCKSTATUSID_Id"); } }
            public long OwnerID_Id { get { return this.GetLong("OwnerID_Id"); } }
            public long StockID_Id { get { return this.GetLong("StockID_Id"); } }
            public long STOCKLOCID_Id { get { return this.GetLong("STOCKLOCID_Id"); } }
            public long OriginalCurrencyId_Id { get { return this.GetLong("OriginalCurrencyId_Id"); } }
            public string SrcBillTypeID_Id { get { return this.GetString("SrcBillTypeID_Id"); } }
            public string MtoNo { get { return this.GetString("MtoNo"); } }
            public long SeqId { get { return this.GetLong("SeqId"); } }
            public string OwnerTypeId { get { return this.GetString("OwnerTypeId"); } }
            public long SrcSeq { get { return this.GetLong("SrcSeq"); } }
            public long SrcBillID { get { return this.GetLong("SrcBillID"); } }
            public long SrcEntryID { get { return this.GetLong("SrcEntryID"); } }
        }
    }
}
