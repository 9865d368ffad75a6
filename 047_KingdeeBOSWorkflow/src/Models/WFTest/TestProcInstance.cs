/*
 * Wraps a DynamicObject of type TestProcInstanceType and exposes its stored values as typed C#
 * properties, each read and written through the property handles on that type. Id fields are read
 * back as long through Convert.ToInt64. Times are taken in and handed out as strings but stored as
 * DateTime or null. Status is stored as the string form of an integer. TestProcess deserializes
 * the stored XML once and keeps the result. The constructor casts the object's type, so an object
 * of any other type throws InvalidCastException there.
 */
using Kingdee.BOS.Workflow.Kernel;
using System;
using System.Xml.Serialization;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Elements;

namespace Kingdee.BOS.Workflow.Models.WFTest
{
	public class TestProcInstance : DynamicObjectView
	{
		/// <summary>
		/// Holds the property handles for the entity type, taken from the wrapped object in the
		/// constructor.
		/// </summary>
		private TestProcInstanceType _dt;

		/// <summary>
		/// Filled on the first read of TestProcess that finds non-blank XML, and kept for the life
		/// of this view; the TestProcessXML setter does not clear it.
		/// </summary>
		private Process _testProcessCache;

		public string Id
		{
			get
			{
				return _dt.IdProperty.GetValue(base.DataEntity) as string;
			}
			set
			{
				_dt.IdProperty.SetValue(base.DataEntity, value);
			}
		}

		public string ProcDefId
		{
			get
			{
				return _dt.ProcDefIdProperty.GetValue(base.DataEntity) as string;
			}
			set
			{
				_dt.ProcDefIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public string VersionId
		{
			get
			{
				return _dt.VersionIdProperty.GetValue(base.DataEntity) as string;
			}
			set
			{
				_dt.VersionIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public long TemplateId
		{
			get
			{
				// Convert.ToInt64 turns a null stored value into 0, so an unset TemplateId reads
				// as 0 rather than throwing.
				return Convert.ToInt64(_dt.TemplateIdProperty.GetValue(base.DataEntity));
			}
			set
			{
				_dt.TemplateIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public long TemplateDetailId
		{
			get
			{
				return Convert.ToInt64(_dt.TemplateDetailIdProperty.GetValue(base.DataEntity));
			}
			set
			{
				_dt.TemplateDetailIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public string CreateTime
		{
			get
			{
				// Returns null when nothing is stored; otherwise it returns the stored DateTime
				// formatted with the current culture.
				return _dt.CreateTimeProperty.GetValue(base.DataEntity)?.ToString();
			}
			set
			{
				// Null, empty or whitespace input clears the stored time.
				if (string.IsNullOrWhiteSpace(value))
				{
					_dt.CreateTimeProperty.SetValue(base.DataEntity, null);
					return;
				}
				// The DateTime.Now start value is always overwritten by TryParse, so an input that
				// cannot be parsed, such as "n/a", stores null and never the current time.
				DateTime result = DateTime.Now;
				if (DateTime.TryParse(value.ToString(), out result))
				{
					_dt.CreateTimeProperty.SetValue(base.DataEntity, result);
				}
				else
				{
					_dt.CreateTimeProperty.SetValue(base.DataEntity, null);
				}
			}
		}

		public string CompleteTime
		{
			get
			{
				// Follows the same null, parse and store rules as CreateTime.
				return _dt.CompleteTimeProperty.GetValue(base.DataEntity)?.ToString();
			}
			set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					_dt.CompleteTimeProperty.SetValue(base.DataEntity, null);
					return;
				}
				DateTime result = DateTime.Now;
				if (DateTime.TryParse(value.ToString(), out result))
				{
					_dt.CompleteTimeProperty.SetValue(base.DataEntity, result);
				}
				else
				{
					_dt.CompleteTimeProperty.SetValue(base.DataEntity, null);
				}
			}
		}

		public long OriginatorId
		{
			get
			{
				return Convert.ToInt64(_dt.OriginatorIdProperty.GetValue(base.DataEntity));
			}
			set
			{
				_dt.OriginatorIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public long OriginatorPostId
		{
			get
			{
				return Convert.ToInt64(_dt.OriginatorPostIdProperty.GetValue(base.DataEntity));
			}
			set
			{
				_dt.OriginatorPostIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public MapResult Status
		{
			get
			{
				// The status is stored as text; "3" reads as (MapResult)3, while null, blank or
				// non-numeric text such as "x" reads as (MapResult)0, because int.TryParse sets
				// num to 0 when it fails.
				string text = _dt.StatusProperty.GetValue(base.DataEntity) as string;
				int num = 0;
				if (!string.IsNullOrWhiteSpace(text))
				{
					int.TryParse(text, out num);
				}
				return (MapResult)num;
			}
			set
			{
				// Writes the enum's integer value as text, so (MapResult)3 is stored as "3", which
				// the getter parses back.
				_dt.StatusProperty.SetValue(base.DataEntity, ((int)value).ToString());
			}
		}

		public string FailureMessage
		{
			get
			{
				return _dt.FailureMessageProperty.GetValue(base.DataEntity) as string;
			}
			set
			{
				_dt.FailureMessageProperty.SetValue(base.DataEntity, value);
			}
		}

		public string FailureOutInfo
		{
			get
			{
				return _dt.FailureOutInfoProperty.GetValue(base.DataEntity) as string;
			}
			set
			{
				_dt.FailureOutInfoProperty.SetValue(base.DataEntity, value);
			}
		}

		public string VarInstList
		{
			get
			{
				return _dt.VarInstListProperty.GetValue(base.DataEntity) as string;
			}
			set
			{
				_dt.VarInstListProperty.SetValue(base.DataEntity, value);
			}
		}

		public string TestProcessXML
		{
			get
			{
				return _dt.TestProcessProperty.GetValue(base.DataEntity) as string;
			}
			set
			{
				_dt.TestProcessProperty.SetValue(base.DataEntity, value);
			}
		}

		public Process TestProcess
		{
			get
			{
				// When the XML is blank the cache stays null, so every later read checks the XML
				// again.
				if (_testProcessCache == null)
				{
					string testProcessXML = TestProcessXML;
					if (!string.IsNullOrWhiteSpace(testProcessXML))
					{
						WorkflowSerializer workflowSerializer = new WorkflowSerializer();
						_testProcessCache = workflowSerializer.Deserialize<Process>(testProcessXML);
						// The ProcessId is overwritten with this instance's Id, so it matches the
						// instance record whatever the XML held.
						_testProcessCache.ProcessId = Id;
					}
				}
				return _testProcessCache;
			}
		}

		public DynamicObjectCollection ActivityInstances
		{
			get
			{
				// The as cast yields null when the stored value is missing or is not a
				// DynamicObjectCollection.
				return _dt.ActivityInstancesProperty.GetValue(base.DataEntity) as DynamicObjectCollection;
			}
		}

		public TestProcInstance(DynamicObject obj)
			: base(obj)
		{
			// The cast fixes which property handles every accessor above uses.
			_dt = (TestProcInstanceType)obj.DynamicObjectType;
		}
	}
}
