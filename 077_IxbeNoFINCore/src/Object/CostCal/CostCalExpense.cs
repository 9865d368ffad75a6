/*
 * Wraps one cost-calculation expense row, a DynamicObject described by CostCalExpenseType, and
 * exposes its fields as typed properties. Each property reads or writes the row through a
 * DynamicProperty held by the type object. The wrapper therefore stores no values of its own, and
 * every change lands directly in the underlying DataEntity. A constructor must resolve the type
 * object before any property is touched. Detail rows are reached through an ExpenseDetails
 * collection, built on first use, that indexes them by cost item and expense item.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    [System.Serializable]
    public class CostCalExpense : CostCalAmount
    {
        /// <summary>
        /// Set by every constructor, and every accessor below goes through it. The single-argument
        /// constructor throws rather than leave it unset.
        /// </summary>
        protected CostCalExpenseType _CostCalExpenseType;

        /// <summary>
        /// Created on the first read of ExpenseDetails and reused afterwards, so its key index
        /// lasts as long as this wrapper.
        /// </summary>
        private ExpenseDetails<CostCalExpenseDetail> _ExpenseDetails;

        /// <summary>
        /// Takes the row type from the object itself and throws unless it is a CostCalExpenseType.
        /// The base constructor has already run by the time this check happens.
        /// </summary>
        public CostCalExpense(DynamicObject obj) : base(obj)
        {
            if (obj.DynamicObjectType is CostCalExpenseType)
            {
                this._CostCalExpenseType = obj.DynamicObjectType as CostCalExpenseType;
                return;
            }
            throw new System.Exception("当前对象实体类型不符合");
        }

        /// <summary>
        /// Starts a new row created by the given type, so the new row carries all the properties
        /// the type registers.
        /// </summary>
        public CostCalExpense(CostCalExpenseType objectType) : base(objectType, objectType.CreateObjectInstance())
        {
            this._CostCalExpenseType = objectType;
        }

        /// <summary>
        /// Wraps an existing row with the supplied type. Unlike the single-argument constructor, it
        /// does not inspect the row's own DynamicObjectType.
        /// </summary>
        public CostCalExpense(CostCalExpenseType objectType, DynamicObject obj) : base(objectType, obj)
        {
            this._CostCalExpenseType = objectType;
        }

        /// <summary>
        /// Lets a DynamicObject be assigned where a CostCalExpense is expected. Null stays null;
        /// any other object goes through the type-checking constructor, so a row of another type
        /// throws.
        /// </summary>
        public static implicit operator CostCalExpense(DynamicObject obj)
        {
            if (obj != null)
            {
                return new CostCalExpense(obj);
            }
            return null;
        }

        public ExpenseDetails<CostCalExpenseDetail> ExpenseDetails
        {
            get
            {
                // Built only while the cached field is null. It is bound to the base Model under
                // entity key FExpenseDetails and to the collection stored in this row's
                // ExpenseDetailsProperty.
                this._ExpenseDetails = (this._ExpenseDetails ?? new ExpenseDetails<CostCalExpenseDetail>(base.Model, "FExpenseDetails", (DynamicObjectCollection)this._CostCalExpenseType.ExpenseDetailsProperty.GetValue(base.DataEntity)));
                return this._ExpenseDetails;
            }
        }

        /// <summary>
        /// CostCalExpenseType maps this to FEntryId, the only property it flags as primary key.
        /// </summary>
        public long EntryId
        {
            get
            {
                return this._CostCalExpenseType.EntryIdProperty.GetValue<long>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.EntryIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public long Id
        {
            get
            {
                return this._CostCalExpenseType.IdProperty.GetValue<long>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.IdProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal BeginQty
        {
            get
            {
                return this._CostCalExpenseType.BeginQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.BeginQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal CurrInputQty
        {
            get
            {
                return this._CostCalExpenseType.CurrInputQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.CurrInputQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal AdjCurrInputQty
        {
            get
            {
                return this._CostCalExpenseType.AdjCurrInputQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.AdjCurrInputQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Computed, never stored: opening quantity plus current input plus adjustment. For
        /// example, BeginQty 10, CurrInputQty 5 and AdjCurrInputQty -2 give 13. It is separate from
        /// SumInputQty below, which is a stored field even though its column alias is
        /// FSumCurrInputQty.
        /// </summary>
        public decimal SumCurrInputQty
        {
            get
            {
                return this.BeginQty + this.CurrInputQty + this.AdjCurrInputQty;
            }
        }

        public decimal SumInputQty
        {
            get
            {
                return this._CostCalExpenseType.SumInputQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.SumInputQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal EndQty
        {
            get
            {
                return this._CostCalExpenseType.EndQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.EndQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal QualifiedInQty
        {
            get
            {
                return this._CostCalExpenseType.QualifiedInQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.QualifiedInQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal DysInQty
        {
            get
            {
                return this._CostCalExpenseType.DysInQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.DysInQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal WasteInQty
        {
            get
            {
                return this._CostCalExpenseType.WasteInQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.WasteInQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal SumQualifiedInQty
        {
            get
            {
                return this._CostCalExpenseType.SumQualifiedInQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.SumQualifiedInQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal SumDysInQty
        {
            get
            {
                return this._CostCalExpenseType.SumDysInQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.SumDysInQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal SumWasteInQty
        {
            get
            {
                return this._CostCalExpenseType.SumWasteInQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.SumWasteInQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal BeginRpttostkQty
        {
            get
            {
                return this._CostCalExpenseType.BeginRpttostkQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.BeginRpttostkQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        public decimal EndRpttostkQty
        {
            get
            {
                return this._CostCalExpenseType.EndRpttostkQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.EndRpttostkQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Marked DbIgnore in the type, so this value lives only on the in-memory row and has no
        /// table column behind it.
        /// </summary>
        public decimal CompleteQty
        {
            get
            {
                return this._CostCalExpenseType.CompleteQtyProperty.GetValue<decimal>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.CompleteQtyProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Also DbIgnore: a flag kept on the in-memory row only, not persisted with it.
        /// </summary>
        public bool IsNotBackCalQty
        {
            get
            {
                return this._CostCalExpenseType.IsNotBackCalQtyProperty.GetValue<bool>(base.DataEntity);
            }
            set
            {
                this._CostCalExpenseType.IsNotBackCalQtyProperty.SetValue(base.DataEntity, value);
            }
        }
    }
}
