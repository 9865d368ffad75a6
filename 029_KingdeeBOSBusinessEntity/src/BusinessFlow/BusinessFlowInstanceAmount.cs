/*
 * Typed view over one amount row of a flow instance detail, reading and writing its id, source and
 * target field names, amount and creation time through BusinessFlowInstanceAmountType property
 * handles.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    public class BusinessFlowInstanceAmount : DynamicObjectView
    {
        #region 字段

        private BusinessFlowInstanceAmountType _dt;

        #endregion

        /// <summary>
        /// obj must be built from a BusinessFlowInstanceAmountType, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public BusinessFlowInstanceAmount(DynamicObject obj)
            : base(obj)
        {
            this._dt = (BusinessFlowInstanceAmountType)obj.DynamicObjectType;
        }

        #region 属性

        public string Id { get => this._dt.IdProperty.GetValueFast(this.DataEntity) as string; set => this._dt.IdProperty.SetValueFast(this.DataEntity, value); }
        public string SourceField { get => this._dt.SourceFieldProperty.GetValueFast(this.DataEntity) as string; set => this._dt.SourceFieldProperty.SetValueFast(this.DataEntity, value); }
        public string TargetField { get => this._dt.TargetFieldProperty.GetValueFast(this.DataEntity) as string; set => this._dt.TargetFieldProperty.SetValueFast(this.DataEntity, value); }
        /// <summary>
        /// Through Convert, a null stored amount reads as 0 and a null time reads as
        /// DateTime.MinValue.
        /// </summary>
        public Decimal Amount { get => Convert.ToDecimal(this._dt.AmountProperty.GetValueFast(this.DataEntity)); set => this._dt.AmountProperty.SetValueFast(this.DataEntity, value); }
        public DateTime CreateTime { get => Convert.ToDateTime(this._dt.CreateTimeProperty.GetValueFast(this.DataEntity)); set => this._dt.CreateTimeProperty.SetValueFast(this.DataEntity, value); }

        #endregion
    }
}
