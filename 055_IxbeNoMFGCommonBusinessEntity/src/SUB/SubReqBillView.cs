// The subcontract requisition (SUB_SUBREQORDER).
// Views read and write the named properties of a bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.SUB
{
    /// <summary>
    /// A subcontract requisition with its rows (TreeEntity).
    /// </summary>
    public class SubReqBillView : DynamicObjectView4Model
    {
        public SubReqBillView(DynamicObject obj) : base(obj) { }

        public SubReqBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        public static implicit operator SubReqBillView(DynamicObject obj)
        {
            return obj == null ? null : new SubReqBillView(obj);
        }

        public static implicit operator DynamicObject(SubReqBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        public class TreeEntity : DynamicObjectView4Model
        {
            public TreeEntity(DynamicObject obj) : base(obj) { }

            public TreeEntity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator TreeEntity(DynamicObject obj)
            {
                return obj == null ? null : new TreeEntity(obj);
            }

            public static implicit operator DynamicObject(TreeEntity view)
            {
                return view == null ? null : view.DataEntity;
            }

            public decimal BaseUnitQty
            {
                get { return this.DataEntity["BaseUnitQty"] == null || this.DataEntity["BaseUnitQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseUnitQty"]); }
                set { this.DataEntity["BaseUnitQty"] = value; }
            }

            public decimal BasePurSelQty
            {
                get { return this.DataEntity["BasePurSelQty"] == null || this.DataEntity["BasePurSelQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BasePurSelQty"]); }
                set { this.DataEntity["BasePurSelQty"] = value; }
            }

            public decimal BaseYieldQty
            {
                get { return this.DataEntity["BaseYieldQty"] == null || this.DataEntity["BaseYieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BaseYieldQty"]); }
                set { this.DataEntity["BaseYieldQty"] = value; }
            }

            public DateTime? PlanStartDate
            {
                get { return this.DataEntity["PlanStartDate"] == null || this.DataEntity["PlanStartDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanStartDate"]); }
                set { this.DataEntity["PlanStartDate"] = value; }
            }

            public DateTime? PlanFinishDate
            {
                get { return this.DataEntity["PlanFinishDate"] == null || this.DataEntity["PlanFinishDate"] is DBNull ? (DateTime?)null : Convert.ToDateTime(this.DataEntity["PlanFinishDate"]); }
                set { this.DataEntity["PlanFinishDate"] = value; }
            }

            public long PurorgId_Id
            {
                get { return this.DataEntity["PurorgId_Id"] == null || this.DataEntity["PurorgId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["PurorgId_Id"]); }
                set { this.DataEntity["PurorgId_Id"] = value; }
            }

            public long SupplierId_Id
            {
                get { return this.DataEntity["SupplierId_Id"] == null || this.DataEntity["SupplierId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SupplierId_Id"]); }
                set { this.DataEntity["SupplierId_Id"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.UNIT BaseUnitId
            {
                get { return this.DataEntity["BaseUnitId"] as DynamicObject; }
                set { this.DataEntity["BaseUnitId"] = value == null ? null : value.DataEntity; }
            }

            public long BaseUnitId_Id
            {
                get { return this.DataEntity["BaseUnitId_Id"] == null || this.DataEntity["BaseUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BaseUnitId_Id"]); }
                set { this.DataEntity["BaseUnitId_Id"] = value; }
            }

            public long UnitId_Id
            {
                get { return this.DataEntity["UnitId_Id"] == null || this.DataEntity["UnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitId_Id"]); }
                set { this.DataEntity["UnitId_Id"] = value; }
            }

            public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MATERIAL MaterialId
            {
                get { return this.DataEntity["MaterialId"] as DynamicObject; }
                set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
            }

            public decimal Qty
            {
                get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                set { this.DataEntity["Qty"] = value; }
            }

            public decimal YieldQty
            {
                get { return this.DataEntity["YieldQty"] == null || this.DataEntity["YieldQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["YieldQty"]); }
                set { this.DataEntity["YieldQty"] = value; }
            }

            public decimal PickMtlQty
            {
                get { return this.DataEntity["PickMtlQty"] == null || this.DataEntity["PickMtlQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["PickMtlQty"]); }
                set { this.DataEntity["PickMtlQty"] = value; }
            }

            public decimal BasePickMtlQty
            {
                get { return this.DataEntity["BasePickMtlQty"] == null || this.DataEntity["BasePickMtlQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["BasePickMtlQty"]); }
                set { this.DataEntity["BasePickMtlQty"] = value; }
            }

            public string PickMtrlStatus
            {
                get { return Convert.ToString(this.DataEntity["PickMtrlStatus"]); }
                set { this.DataEntity["PickMtrlStatus"] = value; }
            }
        }
    }
}
