/*
 * Gives typed access to a workflow activity instance record held in a DynamicObject. The static
 * constructor builds one shared DynamicObjectType with three registered simple properties. Every
 * instance property then reads or writes the wrapped DataEntity through those shared
 * DynamicProperty handles, so the wrapper keeps no per-instance state of its own.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
   [DataEntityType]
    [Serializable]
	public class NotePrintActivityInstance : DynamicObjectView
	{
		public static readonly DynamicObjectType ActivityInstanceType;

		public static readonly DynamicProperty ActInstIdProperty;

		public static readonly DynamicProperty ActivityIdProperty;

		private static readonly DynamicProperty StatusProperty;

		[Description("节点实例内码")]
		public string ActInstId
		{
			get
			{
				return (string)ActInstIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ActInstIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[Description("节点内码")]
		public int ActivityId
		{
			get
			{
				// Unboxes straight to int, so the entity must hold a boxed int here; a null or a
				// value of another type makes this cast throw.
				return (int)ActivityIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ActivityIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[Description("节点状态")]
		public string Status
		{
			get
			{
				return (string)StatusProperty.GetValue(base.DataEntity);
			}
			set
			{
				StatusProperty.SetValue(base.DataEntity, value);
			}
		}

		public NotePrintActivityInstance(DynamicObject obj)
			: base(obj)
		{
		}

		/// <summary>
		/// Each conversion allocates a new view over the same DynamicObject, so two conversions of
		/// one object give distinct wrappers that share its data.
		/// </summary>
		public static implicit operator NotePrintActivityInstance(DynamicObject obj)
		{
			return new NotePrintActivityInstance(obj);
		}

		/// <summary>
		/// The runtime runs this before any static field is read or any instance is made, so the
		/// accessors' property handles already exist. The type is created first because each
		/// property is registered on it.
		/// </summary>
		static NotePrintActivityInstance()
		{
			ActivityInstanceType = new DynamicObjectType("ActivityInstance", null, null, 0, new DataEntityTypeAttribute
			{
				Alias = "t_wf_actInst"
			});
			ActInstIdProperty = ActivityInstanceType.RegisterSimpleProperty("ActInstId", typeof(string), null, false, new SimplePropertyAttribute(true)
			{
				Alias = "FActInstId",
				PrimaryKey = true
			});
			ActivityIdProperty = ActivityInstanceType.RegisterSimpleProperty("ActivityId", typeof(int), null, false, new SimplePropertyAttribute
			{
				Alias = "FActivityId"
			});
			StatusProperty = ActivityInstanceType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FStatus"
			});
		}
	}
}
