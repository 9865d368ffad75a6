/*
 * Describes one workflow log record as a typed wrapper over an ORM DynamicObject. The static
 * constructor builds the WfLog entity type on alias t_wf_log and registers one property per
 * column. Each instance property reads or writes the matching DynamicProperty on the wrapped
 * DataEntity. Enum-valued fields are stored as strings and converted on every get and set. The two
 * plain auto-properties live only on the wrapper object.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Msg
{
	/// <summary>
	/// All instances share the static type and property descriptors, so every wrapped DynamicObject
	/// must be of WfLogItemType for the property reads to resolve.
	/// </summary>
	public class WfLog : DynamicObjectView
	{
		public static readonly DynamicObjectType WfLogItemType;

		public static readonly DynamicProperty WfLogIdProperty;

		public static readonly DynamicProperty CreatorIdProperty;

		public static readonly DynamicProperty CreateDateProperty;

		public static readonly DynamicProperty ClientTypeProperty;

		public static readonly DynamicProperty LogTypeProperty;

		public static readonly DynamicProperty DescriptionProperty;

		public static readonly DynamicProperty ModuleProperty;

		public static readonly DynamicProperty ProcInstIdProperty;

		public static readonly DynamicProperty ActInstIdProperty;

		public static readonly DynamicProperty EmailResendInfoProperty;

		public static readonly DynamicProperty ResendEmailInfoProperty;

		public long CreatorId
		{
			get
			{
				// The cast unboxes, so the stored value must be a boxed long, as registered for
				// CreatorId.
				return (long)CreatorIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				CreatorIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public DateTime CreateDate
		{
			get
			{
				return (DateTime)CreateDateProperty.GetValue(base.DataEntity);
			}
			set
			{
				CreateDateProperty.SetValue(base.DataEntity, value);
			}
		}

		public ClientType ClientType
		{
			get
			{
				// Stored as the enum's integer text, so a value of 3 is written as "3" and parsed
				// back; the stored text must be a decimal integer or int.Parse throws.
				return (ClientType)int.Parse(ClientTypeProperty.GetValue(base.DataEntity).ToString());
			}
			set
			{
				ClientTypeProperty.SetValue(base.DataEntity, ((int)value).ToString());
			}
		}

		public LogType LogType
		{
			get
			{
				string text = (string)LogTypeProperty.GetValue(base.DataEntity);
				// Stored as the enum member name; blank or whitespace text reads as LogType.Info,
				// and any other text must match a member name exactly for Enum.Parse to succeed.
				return (string.IsNullOrWhiteSpace(text) ? LogType.Info : ((LogType)Enum.Parse(typeof(LogType), text)));
			}
			set
			{
				LogTypeProperty.SetValue(base.DataEntity, value.ToString());
			}
		}

		public string Description
		{
			get
			{
				return (string)DescriptionProperty.GetValue(base.DataEntity);
			}
			set
			{
				DescriptionProperty.SetValue(base.DataEntity, value);
			}
		}

		public WorkflowModule Module
		{
			get
			{
				string text = (string)ModuleProperty.GetValue(base.DataEntity);
				// Same scheme as LogType: the member name is stored, and blank text falls back to
				// WorkflowModule.Other.
				return (string.IsNullOrWhiteSpace(text) ? WorkflowModule.Other : ((WorkflowModule)Enum.Parse(typeof(WorkflowModule), text)));
			}
			set
			{
				ModuleProperty.SetValue(base.DataEntity, value.ToString());
			}
		}

		public string ProcInstId
		{
			get
			{
				return (string)ProcInstIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ProcInstIdProperty.SetValue(base.DataEntity, value);
			}
		}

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

		/// <summary>
		/// AssignId and AppendProcInfo are not registered on WfLogItemType, so they are never
		/// written to the DynamicObject and are lost when another WfLog is built over the same
		/// object.
		/// </summary>
		public string AssignId { get; set; }

		public bool AppendProcInfo { get; set; }

		/// <summary>
		/// Backed by EmailResendInfoProperty, column FEmailResend, while ResendEmailInfo below uses
		/// the separate column FResendEmailInfo.
		/// </summary>
		public string EmailResend
		{
			get
			{
				return (string)EmailResendInfoProperty.GetValue(base.DataEntity);
			}
			set
			{
				EmailResendInfoProperty.SetValue(base.DataEntity, value);
			}
		}

		public string ResendEmailInfo
		{
			get
			{
				return (string)ResendEmailInfoProperty.GetValue(base.DataEntity);
			}
			set
			{
				ResendEmailInfoProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Creates a fresh empty entity of WfLogItemType; the static constructor has already run,
		/// so the type is set.
		/// </summary>
		public WfLog()
			: this(new DynamicObject(WfLogItemType))
		{
		}

		public WfLog(DynamicObject obj)
			: base(obj)
		{
		}

		/// <summary>
		/// Each conversion builds a new wrapper around the same DynamicObject, so property writes
		/// go to the shared object but AssignId and AppendProcInfo start unset.
		/// </summary>
		public static implicit operator WfLog(DynamicObject obj)
		{
			return new WfLog(obj);
		}

		/// <summary>
		/// The entity type must be created first because each RegisterSimpleProperty call adds a
		/// column to it.
		/// </summary>
		static WfLog()
		{
			WfLogItemType = new DynamicObjectType("WfLog", null, null, (DataEntityTypeFlag)0, new DataEntityTypeAttribute
			{
				Alias = "t_wf_log"
			});
			// FId is the identity primary key, registered as int; no instance property exposes it.
			WfLogIdProperty = WfLogItemType.RegisterSimpleProperty("WfLogId", typeof(int), null, isReadOnly: false, new SimplePropertyAttribute(isIdentityKey: true)
			{
				Alias = "FId",
				PrimaryKey = true
			});
			CreatorIdProperty = WfLogItemType.RegisterSimpleProperty("CreatorId", typeof(long), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FCREATORID"
			});
			CreateDateProperty = WfLogItemType.RegisterSimpleProperty("CreateDate", typeof(DateTime), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FCREATEDATE"
			});
			ClientTypeProperty = WfLogItemType.RegisterSimpleProperty("ClientType", typeof(string), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FCLIENTTYPE"
			});
			LogTypeProperty = WfLogItemType.RegisterSimpleProperty("LogType", typeof(string), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FLOGTYPE"
			});
			DescriptionProperty = WfLogItemType.RegisterSimpleProperty("Description", typeof(string), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FDESCRIPTION"
			});
			ModuleProperty = WfLogItemType.RegisterSimpleProperty("Module", typeof(string), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FMODULE"
			});
			ProcInstIdProperty = WfLogItemType.RegisterSimpleProperty("ProcInstId", typeof(string), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FPROCINSTID"
			});
			ActInstIdProperty = WfLogItemType.RegisterSimpleProperty("ActInstId", typeof(string), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FACTINSTID"
			});
			EmailResendInfoProperty = WfLogItemType.RegisterSimpleProperty("EmailResend", typeof(string), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FEmailResend"
			});
			ResendEmailInfoProperty = WfLogItemType.RegisterSimpleProperty("ResendEmailInfo", typeof(string), null, isReadOnly: false, new SimplePropertyAttribute
			{
				Alias = "FResendEmailInfo"
			});
		}
	}
}
