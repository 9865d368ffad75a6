/*
 * Wraps a DynamicObject as a typed record whose properties read and write fields through static
 * DynamicProperty handles instead of holding their own state. The static constructor builds one
 * shared DynamicObjectType aliased to T_WF_ENTRUSTRECEIVER and registers each property on it with
 * a column alias. Every accessor then goes through the wrapped DataEntity. Instances come either
 * from the parameterless constructor, which creates a fresh entity, or from wrapping an existing
 * DynamicObject.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.Assignment
{
	public class EntrustReceiver : DynamicObjectView
	{
		public const string KEY_TableName = "T_WF_ENTRUSTRECEIVER";

		/// <summary>
		/// Shared schema for every instance. It is assigned in the static constructor, which C#
		/// runs before the first instance is created, so the parameterless constructor always finds
		/// it set.
		/// </summary>
		public static readonly DynamicObjectType EntrustReceiverType;

		/// <summary>
		/// Primary-key handle. It is the only property registered with
		/// SimplePropertyAttribute(true) and PrimaryKey = true.
		/// </summary>
		public static readonly DynamicProperty EntrustReceiverIdProperty;

		/// <summary>
		/// String identifier under alias FId, kept apart from the long primary key
		/// EntrustReceiverId.
		/// </summary>
		public static readonly DynamicProperty FIdProperty;

		public static readonly DynamicProperty ReceiverIdProperty;

		public static readonly DynamicProperty EntrustRuleIdProperty;

		public static readonly DynamicProperty EntrustRuleEntryIdProperty;

		public static readonly DynamicProperty ConsignorProperty;

		public static readonly DynamicProperty ConsignorPostIdProperty;

		public static readonly DynamicProperty ConsignStatusProperty;

		public static readonly DynamicProperty ConsignTimeProperty;

		[SimpleProperty]
		public long EntrustReceiverId
		{
			get
			{
				// The getter unboxes straight to long, so the stored value must be a boxed long. A
				// null throws NullReferenceException and a boxed int throws InvalidCastException.
				// The other getters here follow the same rule for their own types.
				return (long)EntrustReceiverIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				EntrustReceiverIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string Id
		{
			get
			{
				return (string)FIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				FIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public long ReceiverId
		{
			get
			{
				return (long)ReceiverIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ReceiverIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public long EntrustRuleId
		{
			get
			{
				return (long)EntrustRuleIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				EntrustRuleIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public long EntrustRuleEntryId
		{
			get
			{
				return (long)EntrustRuleEntryIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				EntrustRuleEntryIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public long Consignor
		{
			get
			{
				return (long)ConsignorProperty.GetValue(base.DataEntity);
			}
			set
			{
				ConsignorProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Registered as int rather than long like the other id fields, so the entity must hold a
		/// boxed int here.
		/// </summary>
		[SimpleProperty]
		public int ConsignorPostId
		{
			get
			{
				return (int)ConsignorPostIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ConsignorPostIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int ConsignStatus
		{
			get
			{
				return (int)ConsignStatusProperty.GetValue(base.DataEntity);
			}
			set
			{
				ConsignStatusProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public DateTime ConsignTime
		{
			get
			{
				return (DateTime)ConsignTimeProperty.GetValue(base.DataEntity);
			}
			set
			{
				ConsignTimeProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Creates a new DynamicObject of the shared type and hands it to the wrapping constructor,
		/// giving a blank record for a new row.
		/// </summary>
		public EntrustReceiver()
			: this(new DynamicObject(EntrustReceiverType))
		{
		}

		public EntrustReceiver(DynamicObject obj)
			: base(obj)
		{
		}

		/// <summary>
		/// Lets a DynamicObject be used wherever an EntrustReceiver is expected. Each conversion
		/// allocates a new wrapper around the passed object.
		/// </summary>
		public static implicit operator EntrustReceiver(DynamicObject obj)
		{
			return new EntrustReceiver(obj);
		}

		/// <summary>
		/// Runs once for the type. The DynamicObjectType is created first because every later
		/// RegisterSimpleProperty call is made on it. Each registration pairs a property name and
		/// CLR type with the column alias given in its SimplePropertyAttribute.
		/// </summary>
		static EntrustReceiver()
		{
			EntrustReceiverType = new DynamicObjectType("EntrustReceiver", null, null, default(DataEntityTypeFlag), new object[]
			{
				new DataEntityTypeAttribute
				{
					Alias = KEY_TableName
				}
			});
			EntrustReceiverIdProperty = EntrustReceiverType.RegisterSimpleProperty("EntrustReceiverId", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute(true)
				{
					Alias = "FENTRUSTRECEIVERID",
					PrimaryKey = true
				}
			});
			FIdProperty = EntrustReceiverType.RegisterSimpleProperty("Id", typeof(string), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FId"
				}
			});
			ReceiverIdProperty = EntrustReceiverType.RegisterSimpleProperty("ReceiverId", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FRECEIVERID"
				}
			});
			EntrustRuleIdProperty = EntrustReceiverType.RegisterSimpleProperty("EntrustRuleId", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FENTRUSTRULEID"
				}
			});
			EntrustRuleEntryIdProperty = EntrustReceiverType.RegisterSimpleProperty("EntrustRuleEntryId", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FENTRUSTRULEENTRYID"
				}
			});
			ConsignorProperty = EntrustReceiverType.RegisterSimpleProperty("Consignor", typeof(long), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FCONSIGNOR"
				}
			});
			ConsignorPostIdProperty = EntrustReceiverType.RegisterSimpleProperty("ConsignorPostId", typeof(int), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FCONSIGNORPOSTID"
				}
			});
			ConsignStatusProperty = EntrustReceiverType.RegisterSimpleProperty("ConsignStatus", typeof(int), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FCONSIGNSTATUS"
				}
			});
			ConsignTimeProperty = EntrustReceiverType.RegisterSimpleProperty("ConsignTime", typeof(DateTime), null, false, new object[]
			{
				new SimplePropertyAttribute
				{
					Alias = "FCONSIGNTIME"
				}
			});
		}
	}
}
