/*
 * Gives typed access to one amount row held in a DynamicObject whose type is
 * BusinessFlowTrackerAmountType. Each property reads or writes through a handle cached on that
 * type. Strings are read with as, decimal and date values with Convert, so an unset value reads as
 * null, 0 or DateTime.MinValue.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
     public class BusinessFlowTrackerAmount : DynamicObjectView 
     {
          private BusinessFlowTrackerAmountType _dt;
          public BusinessFlowTrackerAmount(Orm.DataEntity.DynamicObject obj) : base(obj)
          {
               // The wrapped object must be non-null and must have been built with
               // BusinessFlowTrackerAmountType, or this cast throws.
               _dt = (BusinessFlowTrackerAmountType)obj.DynamicObjectType;
          }

          public string Id
          {
               get
               {
                    return _dt.IdProperty.GetValueFast(DataEntity) as string;
               }
               set
               {
                    _dt.IdProperty.SetValueFast(DataEntity, value);
               }

          }

          public string SourceField
          {
               get
               {
                    return _dt.SourceFieldProperty.GetValueFast(DataEntity) as string;
               }
               set
               {
                    _dt.SourceFieldProperty.SetValueFast(DataEntity, value);
               }
          }

          public string TargetField
          {
               get
               {
                    return _dt.TargetFieldProperty.GetValueFast(DataEntity) as string;
               }
               set
               {
                    _dt.TargetFieldProperty.SetValueFast(DataEntity, value);
               }
          }

          public decimal Amount
          {
               get
               {
                    // Convert.ToDecimal turns a null value into 0, so a missing amount looks the
                    // same as a zero amount.
                    return Convert.ToDecimal(_dt.AmountProperty.GetValueFast(DataEntity));
               }
               set
               {
                    _dt.AmountProperty.SetValueFast(DataEntity, value);
               }
          }

          public DateTime CreateTime
          {
               get
               {
                    return Convert.ToDateTime(_dt.CreateTimeProperty.GetValueFast(DataEntity));
               }
               set
               {
                    _dt.CreateTimeProperty.SetValueFast(DataEntity, value);
               }
          }
     }
}
