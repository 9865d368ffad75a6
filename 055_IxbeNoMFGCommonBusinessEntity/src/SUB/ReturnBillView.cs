// The subcontract return bill (SUB_RETURNMTRL) view 080 reads — written in the
// style of 055's PRD/MoBillView.cs: name-based accessors over the bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject. Member types follow the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.SUB
{

    public class ReturnBillView : DynamicObjectView4Model
    {
        /// <summary>
        /// Builds the return-bill view without a form model. The implicit conversion below always
        /// uses this constructor.
        /// </summary>
        public ReturnBillView(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Carries a form model into the base as well. Only callers that construct the view
        /// directly get one.
        /// </summary>
        public ReturnBillView(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        /// <summary>
        /// Null converts to null, so an absent return bill stays null instead of becoming a view
        /// over nothing.
        /// </summary>
        public static implicit operator ReturnBillView(DynamicObject obj)
        {
            return obj == null ? null : new ReturnBillView(obj);
        }

        public static implicit operator DynamicObject(ReturnBillView view)
        {
            return view == null ? null : view.DataEntity;
        }

        /// <summary>
        /// Wraps one row of the return bill. Its two constructors and two conversions mirror the
        /// bill-level ones, so a row view made by conversion has no form model.
        /// </summary>
        public class Entity : DynamicObjectView4Model
        {
            public Entity(DynamicObject obj) : base(obj) { }

            public Entity(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            public static implicit operator Entity(DynamicObject obj)
            {
                return obj == null ? null : new Entity(obj);
            }

            public static implicit operator DynamicObject(Entity view)
            {
                return view == null ? null : view.DataEntity;
            }

                /// <summary>
                /// A null or DBNull material id reads as 0. This key is separate from the
                /// "MaterialId" reference below.
                /// </summary>
                public long MaterialId_Id
                {
                    get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                    set { this.DataEntity["MaterialId_Id"] = value; }
                }

                public IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MATERIAL MaterialId
                {
                    // Gives a PRD.MoBillSplitRowView.MATERIAL only when the stored reference is a
                    // DynamicObject, and null otherwise. The setter replaces the reference alone
                    // and does not touch MaterialId_Id.
                    get { DynamicObject o = this.DataEntity["MaterialId"] as DynamicObject; return o == null ? null : new IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillSplitRowView.MATERIAL(o); }
                    set { this.DataEntity["MaterialId"] = value == null ? null : value.DataEntity; }
                }

                public long UnitID_Id
                {
                    // The three unit ids each read 0 when absent and are stored under separate
                    // keys. Changing one unit does not change the others.
                    get { return this.DataEntity["UnitID_Id"] == null || this.DataEntity["UnitID_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["UnitID_Id"]); }
                    set { this.DataEntity["UnitID_Id"] = value; }
                }

                public long StockUnitId_Id
                {
                    get { return this.DataEntity["StockUnitId_Id"] == null || this.DataEntity["StockUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["StockUnitId_Id"]); }
                    set { this.DataEntity["StockUnitId_Id"] = value; }
                }

                public long SecUnitId_Id
                {
                    get { return this.DataEntity["SecUnitId_Id"] == null || this.DataEntity["SecUnitId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["SecUnitId_Id"]); }
                    set { this.DataEntity["SecUnitId_Id"] = value; }
                }

                public decimal Qty
                {
                    // Qty, StockQty and SecStockQty are independent keys. Each reads 0 when null
                    // or DBNull, and setting one recalculates none of the others or their units.
                    get { return this.DataEntity["Qty"] == null || this.DataEntity["Qty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["Qty"]); }
                    set { this.DataEntity["Qty"] = value; }
                }

                public decimal StockQty
                {
                    get { return this.DataEntity["StockQty"] == null || this.DataEntity["StockQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["StockQty"]); }
                    set { this.DataEntity["StockQty"] = value; }
                }

                public decimal SecStockQty
                {
                    get { return this.DataEntity["SecStockQty"] == null || this.DataEntity["SecStockQty"] is DBNull ? default(decimal) : Convert.ToDecimal(this.DataEntity["SecStockQty"]); }
                    set { this.DataEntity["SecStockQty"] = value; }
                }
        }
    }

}
