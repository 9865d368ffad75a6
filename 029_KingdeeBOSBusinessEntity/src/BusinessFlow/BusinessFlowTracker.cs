/*
 * Gives typed access to a tracker record held in a DynamicObject whose type is
 * BusinessFlowTrackerType. Each property reads or writes the underlying object through a handle
 * cached on that type. Numeric, boolean and date values go through Convert, so an unset value
 * reads as that type's default. SourceCId and TargetCId build composite "table,id" keys and cache
 * them on first read. Those caches are not refreshed when the parts they were built from change.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
     public class BusinessFlowTracker : DynamicObjectView
     {
          private BusinessFlowTrackerType _dt;
          /// <summary>
          /// These caches are filled lazily by the SourceCId and TargetCId getters. A null value
          /// means not yet computed.
          /// </summary>
          private string _sourceCId;
          private string _targetCId;
          public BusinessFlowTracker(Orm.DataEntity.DynamicObject obj) : base(obj)
          {
               // The cast throws unless the wrapped object was created with
               // BusinessFlowTrackerType.
               _dt = (BusinessFlowTrackerType)obj.DynamicObjectType;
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

          public string InstanceId
          {
               get
               {
                    return _dt.InstanceIdProperty.GetValueFast(DataEntity) as string;
               }
               set
               {
                    _dt.InstanceIdProperty.SetValueFast(DataEntity, value);
               }
          }

          /// <summary>
          /// A new view is built on every read. The referenced object must be non-null, because the
          /// view's constructor reads its DynamicObjectType.
          /// </summary>
          public BusinessFlowTrackerRefInstance Instance
          {
               get
               {
                    var dobj = _dt.InstanceProperty.GetValueFast(DataEntity) as DynamicObject;
                    return new BusinessFlowTrackerRefInstance(dobj);
               }
          }

          public int LineId
          {
               get
               {
                    // Convert.ToInt32 turns a null value into 0, so an unset LineId reads as 0.
                    return Convert.ToInt32(_dt.LineIdProperty.GetValueFast(DataEntity));
               }
               set
               {
                    _dt.LineIdProperty.SetValueFast(DataEntity, value);
               }
          }

          public string SourceTableName
          {
               get
               {
                    return _dt.SourceTableNameProperty.GetValueFast(DataEntity) as string; ;
               }
               set
               {
                    _dt.SourceTableNameProperty.SetValueFast(DataEntity, value);
               }
          }

          public long SourceId
          {
               get
               {
                    // An unset SourceId reads as 0 through Convert.ToInt64.
                    return Convert.ToInt64(_dt.SourceIdProperty.GetValueFast(DataEntity));
               }
               set
               {
                    _dt.SourceIdProperty.SetValueFast(DataEntity, value);
               }
          }

          /// <summary>
          /// The key is built once. For example, table T_A with SourceId 1001 gives "T_A,1001". A
          /// null or whitespace table name gives an empty string, and that empty string is cached
          /// too. Later changes to SourceTableName or SourceId do not change the cached value.
          /// </summary>
          public string SourceCId
          {
               get
               {
                    if (_sourceCId == null)
                    {
                         var tableName = SourceTableName;
                         if (string.IsNullOrWhiteSpace(tableName))
                         {
                              _sourceCId = "";
                         }
                         else
                         {
                              _sourceCId = tableName + "," + SourceId.ToString();
                         }
                    }
                    return _sourceCId;
               }
               // A value set here replaces the computed key. Setting null makes the next read
               // rebuild the key from the current table name and id.
               set
               {
                    _sourceCId = value;
               }
          }

          public string TargetTableName
          {
               get
               {
                    return _dt.TargetTableNameProperty.GetValueFast(DataEntity) as string; ;
               }
               set
               {
                    _dt.TargetTableNameProperty.SetValueFast(DataEntity, value);
               }
          }

          public long TargetId
          {
               get
               {
                    return Convert.ToInt64(_dt.TargetIdProperty.GetValueFast(DataEntity));
               }
               set
               {
                    _dt.TargetIdProperty.SetValueFast(DataEntity, value);
               }
          }

          /// <summary>
          /// Follows the same rule as SourceCId. For example, table T_B with TargetId 7 gives
          /// "T_B,7". The result is cached until it is overwritten or set to null.
          /// </summary>
          public string TargetCId
          {
               get
               {
                    if (_targetCId == null)
                    {
                         var tableName = TargetTableName;
                         if (string.IsNullOrWhiteSpace(tableName))
                         {
                              _targetCId = "";
                         }
                         else
                         {
                              _targetCId = tableName + "," + TargetId.ToString();
                         }
                    }
                    return _targetCId;
               }
               set
               {
                    _targetCId = value;
               }
          }

          public bool FirstNode
          {
               get
               {
                    // Convert.ToBoolean treats a null value as false.
                    return Convert.ToBoolean(_dt.FirstNodeProperty.GetValueFast(DataEntity));
               }
               set
               {
                    _dt.FirstNodeProperty.SetValueFast(DataEntity, value);
               }
          }
          
          public DateTime CreateTime
          {
               get
               {
                    // A null value reads as DateTime.MinValue.
                    return Convert.ToDateTime(_dt.CreateTimeProperty.GetValueFast(DataEntity));
               }
               set
               {
                    _dt.CreateTimeProperty.SetValueFast(DataEntity, value);
               }
          }

          public DynamicObjectCollection AmountEntity
          {
               get
               {
                    // The as cast returns null when the stored value is not a
                    // DynamicObjectCollection.
                    return _dt.AmountEntityProperty.GetValueFast(DataEntity) as DynamicObjectCollection;
               }
          }
     }
}
