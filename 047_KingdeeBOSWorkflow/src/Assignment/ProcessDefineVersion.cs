/*
 * Wraps a DynamicObject as a process definition version row aliased to T_WF_DEFVERSION, keyed by a
 * string version id and carrying the definition as XML text. ProcessDefine turns that XML into a
 * Process through WorkflowSerializer.Default, and ProcessInst reaches this type through its
 * ProcessVersion property.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Elements;

namespace Kingdee.BOS.Workflow.Assignment
{
	public class ProcessDefineVersion : DynamicObjectView
	{
		public static readonly DynamicObjectType ProcessDefineVersionType;

		public static readonly DynamicProperty ProcessDefineVersionIdProperty;

		public static readonly DynamicProperty ProcessDefineXmlProperty;

		public string ProcessDefineVersionId
		{
			get
			{
				return (string)ProcessDefineVersionIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ProcessDefineVersionIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public string ProcessDefineXml
		{
			get
			{
				return (string)ProcessDefineXmlProperty.GetValue(base.DataEntity);
			}
			set
			{
				ProcessDefineXmlProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// The view keeps no cached Process, so each read deserializes ProcessDefineXml again.
		/// Edits to the returned Process are not written back to the XML string.
		/// </summary>
		public Process ProcessDefine => WorkflowSerializer.Default.Deserialize<Process>(ProcessDefineXml);

		/// <summary>
		/// There is no parameterless constructor, so instances only wrap an existing DynamicObject,
		/// such as the one ProcessInst.ProcessVersion supplies.
		/// </summary>
		public ProcessDefineVersion(DynamicObject obj)
			: base(obj)
		{
		}

		public static implicit operator ProcessDefineVersion(DynamicObject obj)
		{
			return new ProcessDefineVersion(obj);
		}

		static ProcessDefineVersion()
		{
			ProcessDefineVersionType = new DynamicObjectType("ProcessDefineVersion", null, null, default(DataEntityTypeFlag), new object[]
			{
				new DataEntityTypeAttribute
				{
					Alias = "T_WF_DEFVERSION"
				}
			});
			ProcessDefineVersionIdProperty = ProcessDefineVersionType.RegisterSimpleProperty("ProcessDefineVersionId", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute(true)
				{
					Alias = "FVERSIONID",
					PrimaryKey = true
				}
			});
			ProcessDefineXmlProperty = ProcessDefineVersionType.RegisterSimpleProperty("ProcessDefineXml", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FDEFINITIONXML"
				}
			});
		}
	}
}
