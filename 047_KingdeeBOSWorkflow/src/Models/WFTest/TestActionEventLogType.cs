/*
 * Describes the ORM entity type for rows of t_WF_TestActionEventLog, with four simple properties,
 * Id, ActionEventId, ExecutedTime and ExecuteLog, mapped to columns with an F prefix. The
 * constructor registers the properties once and keeps their handles in fields, so callers can
 * reach a property without a name lookup. Those fields are marked NonSerialized and are therefore
 * empty after deserialization. OnDeserialization fills them again by looking each one up by name
 * in Properties.
 */
using Kingdee.BOS.Workflow.Kernel;
using System;
using System.Xml.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Models.WFTest
{
	public class TestActionEventLogType : DynamicObjectType
	{
		public const string DEFAULTENTITYNAME = "ActionEventLog";
		/// <summary>
		/// Not serialized; the handle is restored in OnDeserialization after the base type has
		/// rebuilt its properties.
		/// </summary>
		[NonSerialized]
		private DynamicProperty _idProperty;

		[NonSerialized]
		private DynamicProperty _actionEventIdProperty;

		[NonSerialized]
		private DynamicProperty _executedTimeProperty;

		[NonSerialized]
		private DynamicProperty _executeLogProperty;

		/// <summary>
		/// Passed as the type's Alias in the constructor, which maps this type to that table.
		/// </summary>
		private const string _TableName = "t_WF_TestActionEventLog";

		public DynamicProperty IdProperty
		{
			get
			{
				return _idProperty;
			}
		}

		public DynamicProperty ActionEventIdProperty
		{
			get
			{
				return _actionEventIdProperty;
			}
		}

		public DynamicProperty ExecutedTimeProperty
		{
			get
			{
				return _executedTimeProperty;
			}
		}

		public DynamicProperty ExecuteLogProperty
		{
			get
			{
				return _executeLogProperty;
			}
		}

		public TestActionEventLogType()
			: base(DEFAULTENTITYNAME, null, null, DataEntityTypeFlag.Class, new DataEntityTypeAttribute { Alias = _TableName })
		{
			CreateProperties();
		}

		private void CreateProperties()
		{
			// Id is the only property registered with SimplePropertyAttribute(true); its value is
			// a string, not a number.
			_idProperty = RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
			{
				Alias = "FActionLogId"
			});
			_actionEventIdProperty = RegisterSimpleProperty("ActionEventId", typeof(int), null, false, new SimplePropertyAttribute
			{
				Alias = "FActionEventId"
			});
			_executedTimeProperty = RegisterSimpleProperty("ExecutedTime", typeof(DateTime), null, false, new SimplePropertyAttribute
			{
				Alias = "FExecutedTime"
			});
			_executeLogProperty = RegisterSimpleProperty("ExecuteLog", typeof(string), null, false, new SimplePropertyAttribute
			{
				Alias = "FExecuteLog"
			});
		}

		/// <summary>
		/// Base deserialization must run first so that Properties is populated before it is
		/// indexed. The names used here must match the names passed to RegisterSimpleProperty in
		/// CreateProperties, or the lookup will not find them.
		/// </summary>
		protected override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);
			_idProperty = base.Properties["Id"];
			_actionEventIdProperty = base.Properties["ActionEventId"];
			_executedTimeProperty = base.Properties["ExecutedTime"];
			_executeLogProperty = base.Properties["ExecuteLog"];
		}
	}
}
