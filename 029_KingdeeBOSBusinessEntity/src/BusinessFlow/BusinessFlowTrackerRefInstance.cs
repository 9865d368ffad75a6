/*
 * Gives typed access to the instance record that a tracker references. Each of the five properties
 * reads or writes a string through a handle cached on BusinessFlowTrackerRefInstanceType. Because
 * every getter uses an as cast, a stored value of another type reads as null instead of throwing.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
     public class BusinessFlowTrackerRefInstance : DynamicObjectView
     {
          private BusinessFlowTrackerRefInstanceType _dt;
          public BusinessFlowTrackerRefInstance(Orm.DataEntity.DynamicObject obj) : base(obj)
          {
               // The object must be non-null and must have been built with
               // BusinessFlowTrackerRefInstanceType, or this line throws.
               _dt = (BusinessFlowTrackerRefInstanceType)obj.DynamicObjectType;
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

          public string FlowId
          {
               get
               {
                    return _dt.FlowIdProperty.GetValueFast(DataEntity) as string;
               }
               set
               {
                    _dt.FlowIdProperty.SetValueFast(DataEntity, value);
               }
          }

          /// <summary>
          /// Here SourceId is a string, while on BusinessFlowTracker it is a long.
          /// </summary>
          public string SourceId
          {
               get
               {
                    return _dt.SourceIdProperty.GetValueFast(DataEntity) as string;
               }
               set
               {
                    _dt.SourceIdProperty.SetValueFast(DataEntity, value);
               }
          }

          public string MasterId
          {
               get
               {
                    return _dt.MasterIdProperty.GetValueFast(DataEntity) as string;
               }
               set
               {
                    _dt.MasterIdProperty.SetValueFast(DataEntity, value);
               }
          }
          
          /// <summary>
          /// Status is handled as a plain string. No set of allowed values is checked here.
          /// </summary>
          public string Status
          {
               get
               {
                    return _dt.StatusProperty.GetValueFast(DataEntity) as string;
               }
               set
               {
                    _dt.StatusProperty.SetValueFast(DataEntity, value);
               }
          }
     }
}
