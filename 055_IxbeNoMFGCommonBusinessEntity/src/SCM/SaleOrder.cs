// The sales order (SAL_SaleOrder) as the planning forms read it.
// Views read and write the named properties of a bill's data object (the ORM names are the view's
// property names, as the callers write them); they convert from and back to DynamicObject.
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.SCM
{
    /// <summary>
    /// A sales order with its rows (SaleOrderEntry).
    /// </summary>
    public class SaleOrder : DynamicObjectView4Model
    {
        /// <summary>
        /// Builds a view with no form model. The implicit conversion from DynamicObject always uses
        /// this constructor.
        /// </summary>
        public SaleOrder(DynamicObject obj) : base(obj) { }

        /// <summary>
        /// Also passes a form model to the base. Views obtained through the implicit conversion
        /// never carry one, so code that needs the model must call this constructor directly.
        /// </summary>
        public SaleOrder(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

        /// <summary>
        /// A null object converts to null, so a missing sales order passes through as null.
        /// </summary>
        public static implicit operator SaleOrder(DynamicObject obj)
        {
            return obj == null ? null : new SaleOrder(obj);
        }

        public static implicit operator DynamicObject(SaleOrder view)
        {
            return view == null ? null : view.DataEntity;
        }

        public string BillNo
        {
            get { return Convert.ToString(this.DataEntity["BillNo"]); }
            set { this.DataEntity["BillNo"] = value; }
        }

        public DynamicObjectViewCollection<SaleOrderEntry> SaleOrderEntryList
        {
            // Every read wraps the stored "SaleOrderEntry" collection anew. If the collection is
            // missing, an empty one with this order as its parent is created and not stored back
            // into DataEntity, so the order enumerates as having no rows.
            get { return new DynamicObjectViewCollection<SaleOrderEntry>((this.DataEntity["SaleOrderEntry"] as DynamicObjectCollection) ?? new DynamicObjectCollection(null, this.DataEntity)); }
        }

        public long Id
        {
            // A null or DBNull Id reads as 0. Any other value is converted with Convert.ToInt64,
            // which throws on a value it cannot convert.
            get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
            set { this.DataEntity["Id"] = value; }
        }

        public string FFormId
        {
            // The form id is read as stored text. A null value gives an empty string.
            get { return Convert.ToString(this.DataEntity["FFormId"]); }
            set { this.DataEntity["FFormId"] = value; }
        }

        public class SaleOrderEntry : DynamicObjectView4Model
        {
            public SaleOrderEntry(DynamicObject obj) : base(obj) { }

            public SaleOrderEntry(IDynamicFormModel model, DynamicObject obj) : base(model, obj) { }

            /// <summary>
            /// Like the bill-level conversion, this always builds the row view without a form
            /// model, and null stays null.
            /// </summary>
            public static implicit operator SaleOrderEntry(DynamicObject obj)
            {
                return obj == null ? null : new SaleOrderEntry(obj);
            }

            public static implicit operator DynamicObject(SaleOrderEntry view)
            {
                return view == null ? null : view.DataEntity;
            }

            public long Id
            {
                get { return this.DataEntity["Id"] == null || this.DataEntity["Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["Id"]); }
                set { this.DataEntity["Id"] = value; }
            }

            public int Seq
            {
                // Convert.ToInt32 throws when the stored sequence is outside the int range.
                get { return this.DataEntity["Seq"] == null || this.DataEntity["Seq"] is DBNull ? default(int) : Convert.ToInt32(this.DataEntity["Seq"]); }
                set { this.DataEntity["Seq"] = value; }
            }

            public long MaterialId_Id
            {
                get { return this.DataEntity["MaterialId_Id"] == null || this.DataEntity["MaterialId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["MaterialId_Id"]); }
                set { this.DataEntity["MaterialId_Id"] = value; }
            }

            public long BomId_Id
            {
                // A row with no BOM stored reads BomId_Id as 0, the same as a stored 0.
                get { return this.DataEntity["BomId_Id"] == null || this.DataEntity["BomId_Id"] is DBNull ? default(long) : Convert.ToInt64(this.DataEntity["BomId_Id"]); }
                set { this.DataEntity["BomId_Id"] = value; }
            }
        }
    }
}
