/*
 * Typed wrapper over a DynamicObject of type Expenses_LK_Type. Each property reads or writes one
 * value in base.DataEntity through the matching DynamicProperty on that type, so the wrapper keeps
 * no data of its own and every change lands directly in the underlying object. Use the
 * one-argument constructor to have the object's type checked, or the two-argument one when the
 * type is already at hand.
 */
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// ExpenseDetail动态类型的适配器类
    /// </summary>
    public class Expenses_LK : DynamicObjectView4Model
    {
        public Expenses_LK(DynamicObject obj) : base(obj)
        {
            // The is test also accepts types derived from Expenses_LK_Type. Any other type throws,
            // so the accessors never run against a type without these property fields.
            if (this.DataEntity.DynamicObjectType is Expenses_LK_Type)
            {
                this._Expenses_LK_Type = this.DataEntity.DynamicObjectType as Expenses_LK_Type;
                return;
            }
            else
            {
                throw new Exception("当前对象实体类型不符合");
            }
        }

        /// <summary>
        /// No check is made that objType is obj's own type. A mismatched pair makes the accessors
        /// use properties from the wrong type.
        /// </summary>
        public Expenses_LK(Expenses_LK_Type objType, DynamicObject obj) : base(obj)
        {
            this._Expenses_LK_Type = objType;
        }

        private Expenses_LK_Type _Expenses_LK_Type;



		/// <summary>核算要素组合</summary>
		public long AcctgId
		{
			get
			{
				// Every accessor dereferences a DynamicProperty field of the type. If that field
				// was never assigned, the read or write throws NullReferenceException.
				return this._Expenses_LK_Type.AcctgIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._Expenses_LK_Type.AcctgIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>维度组合ID</summary>
		public long DimensionId
		{
			get
			{
				return this._Expenses_LK_Type.DimensionIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._Expenses_LK_Type.DimensionIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>科目明细账核算要素组合ID</summary>
		public long SubDetailId
		{
			get
			{
				return this._Expenses_LK_Type.SubDetailIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._Expenses_LK_Type.SubDetailIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>费用明细账核算要素组合ID</summary>
		public long DetailId
		{
			get
			{
				return this._Expenses_LK_Type.DetailIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._Expenses_LK_Type.DetailIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>金额</summary>
		public decimal Amount
		{
			get
			{
				// GetValue<decimal> converts the stored value to decimal, and the setter stores
				// the decimal as given.
				return this._Expenses_LK_Type.AmountProperty.GetValue<decimal>(base.DataEntity);
			}
			set
			{
				this._Expenses_LK_Type.AmountProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>费用项目</summary>
		public long ExpensesItemId
		{
			get
			{
				return this._Expenses_LK_Type.ExpensesItemIdProperty.GetValue<long>(base.DataEntity);
			}
			set
			{
				this._Expenses_LK_Type.ExpensesItemIdProperty.SetValue(base.DataEntity, value);
			}
		}
	}
}
