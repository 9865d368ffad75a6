// The MRP calculation bill: its compute, demand, supply and plan-area rows.
// Views read and write the named properties of a bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN
{
    public partial class MrpCalcBillView : DynamicObjectView
    {
        public static implicit operator DynamicObject(MrpCalcBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public DynamicObjectViewCollection<DemandData> DemandDataList
        {
            get { return new DynamicObjectViewCollection<DemandData>((this.DataEntity["DemandData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public DynamicObjectViewCollection<SupplyData> SupplyDataList
        {
            get { return new DynamicObjectViewCollection<SupplyData>((this.DataEntity["SupplyData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public string BillNo
        {
            get { return Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public string Id
        {
            get { return Convert.ToString(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public DynamicObjectViewCollection<PlanAreaData> PlanAreaDataList
        {
            get { return new DynamicObjectViewCollection<PlanAreaData>((this.DataEntity["PlanAreaData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public DynamicObjectViewCollection<ComputeData> ComputeDataList
        {
            get { return new DynamicObjectViewCollection<ComputeData>((this.DataEntity["ComputeData"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public string FFormId
        {
            get { return Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public DateTime? EndDate
        {
            get { return this.DataEntity["EndDate"] == null || this.DataEntity["EndDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["EndDate"]); }
            set { this.DataEntity["EndDate"] = value; }
        }

        public bool IsMpsPlan
        {
            get { return this.DataEntity["IsMpsPlan"] == null || this.DataEntity["IsMpsPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMpsPlan"]); }
            set { this.DataEntity["IsMpsPlan"] = value; }
        }

        public bool IsMrpPlan
        {
            get { return this.DataEntity["IsMrpPlan"] == null || this.DataEntity["IsMrpPlan"] is DBNull ? default(bool) : Convert.ToBoolean(this.DataEntity["IsMrpPlan"]); }
            set { this.DataEntity["IsMrpPlan"] = value; }
        }

        public long PlanSchemaId_Id
        {
            get { return this.DataEntity["PlanSchemaId_Id"] == null || this.DataEntity["PlanSchemaId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PlanSchemaId_Id"]); }
            set { this.DataEntity["PlanSchemaId_Id"] = value; }
        }

        public byte[] ContextXml
        {
            get { return this.DataEntity["ContextXml"] as byte[]; }
            set { this.DataEntity["ContextXml"] = value; }
        }

        public class ComputeData : DynamicObjectView4Model
        {
            public ComputeData(DynamicObject obj) : base(obj) { }

            public ComputeData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator ComputeData(DynamicObject obj)
            {
                return obj == null ? null : new ComputeData(obj);
            }

            public static implicit operator DynamicObject(ComputeData view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string RelationBillNo
            {
                get { return Convert.ToString(this.DataEntity["RelationBillNo"]); }
                set { this.DataEntity["RelationBillNo"] = value; }
            }

            public string RelationFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["RelationFormId_Id"]); }
                set { this.DataEntity["RelationFormId_Id"] = value; }
            }

            public string RelationInterId
            {
                get { return Convert.ToString(this.DataEntity["RelationInterId"]); }
                set { this.DataEntity["RelationInterId"] = value; }
            }

            public string RelationEntryId
            {
                get { return Convert.ToString(this.DataEntity["RelationEntryId"]); }
                set { this.DataEntity["RelationEntryId"] = value; }
            }

            public long RelationEntrySeq
            {
                get { return this.DataEntity["RelationEntrySeq"] == null || this.DataEntity["RelationEntrySeq"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["RelationEntrySeq"]); }
                set { this.DataEntity["RelationEntrySeq"] = value; }
            }

            public long RelationMaterialId_Id
            {
                get { return this.DataEntity["RelationMaterialId_Id"] == null || this.DataEntity["RelationMaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["RelationMaterialId_Id"]); }
                set { this.DataEntity["RelationMaterialId_Id"] = value; }
            }

            public long WorkCalId_Id
            {
                get { return this.DataEntity["WorkCalId_Id"] == null || this.DataEntity["WorkCalId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["WorkCalId_Id"]); }
                set { this.DataEntity["WorkCalId_Id"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public long DemandOrgId_Id
            {
                get { return this.DataEntity["DemandOrgId_Id"] == null || this.DataEntity["DemandOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["DemandOrgId_Id"]); }
                set { this.DataEntity["DemandOrgId_Id"] = value; }
            }

            public long AuxPropID
            {
                get { return this.DataEntity["AuxPropID"] == null || this.DataEntity["AuxPropID"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropID"]); }
                set { this.DataEntity["AuxPropID"] = value; }
            }
        }

        public class DemandData : DynamicObjectView4Model
        {
            public DemandData(DynamicObject obj) : base(obj) { }

            public DemandData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator DemandData(DynamicObject obj)
            {
                return obj == null ? null : new DemandData(obj);
            }

            public static implicit operator DynamicObject(DemandData view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string RelationFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["RelationFormId_Id"]); }
                set { this.DataEntity["RelationFormId_Id"] = value; }
            }

            public string RelationEntryId
            {
                get { return Convert.ToString(this.DataEntity["RelationEntryId"]); }
                set { this.DataEntity["RelationEntryId"] = value; }
            }

            public string RelationInterId
            {
                get { return Convert.ToString(this.DataEntity["RelationInterId"]); }
                set { this.DataEntity["RelationInterId"] = value; }
            }
        }

        public class SupplyData : DynamicObjectView4Model
        {
            public SupplyData(DynamicObject obj) : base(obj) { }

            public SupplyData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator SupplyData(DynamicObject obj)
            {
                return obj == null ? null : new SupplyData(obj);
            }

            public static implicit operator DynamicObject(SupplyData view)
            {
                return view == null ? null : view.DataEntity;
            }

            public string ProjectNo
            {
                get { return this.DataEntity["ProjectNo"] == null || this.DataEntity["ProjectNo"] is DBNull ? null : Convert.ToString(this.DataEntity["ProjectNo"]); }
                set { this.DataEntity["ProjectNo"] = value; }
            }

            public decimal YieldRate
            {
                get { return this.DataEntity["YieldRate"] == null || this.DataEntity["YieldRate"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["YieldRate"]); }
                set { this.DataEntity["YieldRate"] = value; }
            }

            public decimal BaseSupplyQty
            {
                get { return this.DataEntity["BaseSupplyQty"] == null || this.DataEntity["BaseSupplyQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseSupplyQty"]); }
                set { this.DataEntity["BaseSupplyQty"] = value; }
            }

            public decimal BaseTotalQty
            {
                get { return this.DataEntity["BaseTotalQty"] == null || this.DataEntity["BaseTotalQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseTotalQty"]); }
                set { this.DataEntity["BaseTotalQty"] = value; }
            }

            public decimal Qty
            {
                get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                set { this.DataEntity["Qty"] = value; }
            }

            public long SupplyOrgId_Id
            {
                get { return this.DataEntity["SupplyOrgId_Id"] == null || this.DataEntity["SupplyOrgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplyOrgId_Id"]); }
                set { this.DataEntity["SupplyOrgId_Id"] = value; }
            }

            public long InStockOrgId
            {
                get { return this.DataEntity["InStockOrgId"] == null || this.DataEntity["InStockOrgId"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["InStockOrgId"]); }
                set { this.DataEntity["InStockOrgId"] = value; }
            }

            public string RelationFormId_Id
            {
                get { return Convert.ToString(this.DataEntity["RelationFormId_Id"]); }
                set { this.DataEntity["RelationFormId_Id"] = value; }
            }

            public string RelationInterId
            {
                get { return Convert.ToString(this.DataEntity["RelationInterId"]); }
                set { this.DataEntity["RelationInterId"] = value; }
            }

            public string RelationEntryId
            {
                get { return Convert.ToString(this.DataEntity["RelationEntryId"]); }
                set { this.DataEntity["RelationEntryId"] = value; }
            }

            public string RelationBillNo
            {
                get { return Convert.ToString(this.DataEntity["RelationBillNo"]); }
                set { this.DataEntity["RelationBillNo"] = value; }
            }

            public long RelationEntrySeq
            {
                get { return this.DataEntity["RelationEntrySeq"] == null || this.DataEntity["RelationEntrySeq"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["RelationEntrySeq"]); }
                set { this.DataEntity["RelationEntrySeq"] = value; }
            }

            public long MaterialId_Id
            {
                get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                set { this.DataEntity["MaterialId_Id"] = value; }
            }

            public long BaseUnitID_Id
            {
                get { return this.DataEntity["BaseUnitID_Id"] == null || this.DataEntity["BaseUnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitID_Id"]); }
                set { this.DataEntity["BaseUnitID_Id"] = value; }
            }

            public DateTime SupplyDate
            {
                get { return this.DataEntity["SupplyDate"] == null || this.DataEntity["SupplyDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["SupplyDate"]); }
                set { this.DataEntity["SupplyDate"] = value; }
            }

            public long StockId_Id
            {
                get { return this.DataEntity["StockId_Id"] == null || this.DataEntity["StockId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockId_Id"]); }
                set { this.DataEntity["StockId_Id"] = value; }
            }

            public long StockLocId_Id
            {
                get { return this.DataEntity["StockLocId_Id"] == null || this.DataEntity["StockLocId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockLocId_Id"]); }
                set { this.DataEntity["StockLocId_Id"] = value; }
            }

            public long BomId_Id
            {
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }

            public long Lot_Id
            {
                get { return this.DataEntity["Lot_Id"] == null || this.DataEntity["Lot_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Lot_Id"]); }
                set { this.DataEntity["Lot_Id"] = value; }
            }

            public string Lot_Text
            {
                get { return Convert.ToString(this.DataEntity["Lot_Text"]); }
                set { this.DataEntity["Lot_Text"] = value; }
            }

            public long AuxPropId_Id
            {
                get { return this.DataEntity["AuxPropId_Id"] == null || this.DataEntity["AuxPropId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["AuxPropId_Id"]); }
                set { this.DataEntity["AuxPropId_Id"] = value; }
            }

            public string MtoNo
            {
                get { return Convert.ToString(this.DataEntity["MtoNo"]); }
                set { this.DataEntity["MtoNo"] = value; }
            }

            public string RelationEntityKey
            {
                get { return Convert.ToString(this.DataEntity["RelationEntityKey"]); }
                set { this.DataEntity["RelationEntityKey"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MATERIAL MaterialId
            {
                get { return this.DataEntity["MaterialId"] as DynamicObject; }
                set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
            }

            public long UnitId_Id
            {
                get { return this.DataEntity["UnitId_Id"] == null || this.DataEntity["UnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitId_Id"]); }
                set { this.DataEntity["UnitId_Id"] = value; }
            }

            public DateTime PlanFinishDate
            {
                get { return this.DataEntity["PlanFinishDate"] == null || this.DataEntity["PlanFinishDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(this.DataEntity["PlanFinishDate"]); }
                set { this.DataEntity["PlanFinishDate"] = value; }
            }

            public int Priority
            {
                get { return this.DataEntity["Priority"] == null || this.DataEntity["Priority"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Priority"]); }
                set { this.DataEntity["Priority"] = value; }
            }

            public string DataSource
            {
                get { return Convert.ToString(this.DataEntity["DataSource"]); }
                set { this.DataEntity["DataSource"] = value; }
            }
        }

        public class PlanAreaData : DynamicObjectView4Model
        {
            public PlanAreaData(DynamicObject obj) : base(obj) { }

            public PlanAreaData(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator PlanAreaData(DynamicObject obj)
            {
                return obj == null ? null : new PlanAreaData(obj);
            }

            public static implicit operator DynamicObject(PlanAreaData view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long PlanAreaId_Id
            {
                get { return this.DataEntity["PlanAreaId_Id"] == null || this.DataEntity["PlanAreaId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PlanAreaId_Id"]); }
                set { this.DataEntity["PlanAreaId_Id"] = value; }
            }
        }
    }
}
