/*
 * Wraps a DynamicObject as a process instance row aliased to T_WF_PROCINST. It has string ids for
 * the instance, definition and version, and a MapResult status stored as text. Besides the
 * ProcessVersionId column, the type registers a ProcessVersion complex property of
 * ProcessDefineVersionType, tied to that column by a reference attribute and marked DbIgnore.
 * ProcessVersion hands that linked object out as a ProcessDefineVersion view.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow.Assignment
{
	public class ProcessInst : DynamicObjectView
	{
		public static readonly DynamicObjectType ProcessInstType;

		public static readonly DynamicProperty ProcessInstIdProperty;

		public static readonly DynamicProperty ProcessDefineIdProperty;

		public static readonly DynamicProperty ProcessVersionIdProperty;

		public static readonly DynamicProperty ProcessVersionProperty;

		public static readonly DynamicProperty StatusProperty;

		public string ProcessInstId
		{
			get
			{
				return (string)ProcessInstIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ProcessInstIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public string ProcessDefineId
		{
			get
			{
				return (string)ProcessDefineIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ProcessDefineIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public string ProcessVersionId
		{
			get
			{
				return (string)ProcessVersionIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ProcessVersionIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// This uses the same text round trip as MapStateMqStore.Status: the MapResult's integer
		/// value is written as a string and parsed back with int.Parse, which throws on text that
		/// is not an integer.
		/// </summary>
		public MapResult Status
		{
			get
			{
				return (MapResult)int.Parse(StatusProperty.GetValue(base.DataEntity).ToString());
			}
			set
			{
				StatusProperty.SetValue(base.DataEntity, ((int)value).ToString());
			}
		}

		/// <summary>
		/// Wraps the referenced object in a new ProcessDefineVersion on each read. If the property
		/// holds anything other than a DynamicObject, the as cast hands null to the wrapper.
		/// </summary>
		public ProcessDefineVersion ProcessVersion => new ProcessDefineVersion(ProcessVersionProperty.GetValue(base.DataEntity) as DynamicObject);

		public ProcessInst(DynamicObject obj)
			: base(obj)
		{
		}

		public static implicit operator ProcessInst(DynamicObject obj)
		{
			return new ProcessInst(obj);
		}

		static ProcessInst()
		{
			ProcessInstType = new DynamicObjectType("ProcessInst", null, null, default(DataEntityTypeFlag), new object[]
			{
				new DataEntityTypeAttribute
				{
					Alias = "T_WF_PROCINST"
				}
			});
			ProcessInstIdProperty = ProcessInstType.RegisterSimpleProperty("ProcessInstId", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute(true)
				{
					Alias = "FPROCINSTID",
					PrimaryKey = true
				}
			});
			ProcessDefineIdProperty = ProcessInstType.RegisterSimpleProperty("ProcessDefineId", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FPROCDEFID"
				}
			});
			// The ReferenceAttribute points this FVERSIONID column at the ProcessVersion property
			// registered next, which is why both carry the same alias.
			ProcessVersionIdProperty = ProcessInstType.RegisterSimpleProperty("ProcessVersionId", typeof(string), null, false, new Attribute[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FVERSIONID"
				},
				new ReferenceAttribute("ProcessVersion")
				{
					ReferenceObjectProperty = "ProcessVersion"
				}
			});
			// Typed as ProcessDefineVersionType so ProcessVersion can wrap it. DbIgnoreAttribute
			// keeps it from being treated as its own stored column, so FVERSIONID is written
			// through ProcessVersionId.
			ProcessVersionProperty = ProcessInstType.RegisterComplexProperty("ProcessVersion", ProcessDefineVersion.ProcessDefineVersionType, false, new object[]
			{
				new DbIgnoreAttribute(),
				new SimplePropertyAttribute
				{
					Alias = "FVERSIONID"
				}
			});
			StatusProperty = ProcessInstType.RegisterSimpleProperty("Status", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FSTATUS"
				}
			});
		}
	}
}
