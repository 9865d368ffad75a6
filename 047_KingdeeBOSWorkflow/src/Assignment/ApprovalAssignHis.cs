/*
 * Maps one approval-assignment history record onto a DynamicObject whose runtime type, aliased to
 * table T_WF_APPROVALASSIGNHIS, is built once by the static constructor. Each static
 * DynamicProperty descriptor is registered there with its column alias, and each instance property
 * reads or writes base.DataEntity through the matching descriptor. ApprovalAction, Rule and
 * ApprovalItems are different: they parse or wrap the stored data on first read and cache the
 * result on the wrapper instance. The Column, FlagColumn and RegisterSimple helpers keep the many
 * column registrations short, and FlagColumn gives boolean columns a single fixed-length
 * character.
 */
using System;
using System.Data;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Enums;
namespace Kingdee.BOS.Workflow.Assignment
{
	/// <summary>
	/// A typed wrapper over a DynamicObject. It holds no copies of field values; only the three
	/// lazily built caches and ApprovalLevel live on the wrapper itself.
	/// </summary>
	[Serializable]
	[DataEntityType]
	public class ApprovalAssignHis : ApprovalAssign
	{
		/// <summary>
		/// The runtime entity type created in the static constructor. The parameterless constructor
		/// builds new records of this type, and every descriptor below is registered on it.
		/// </summary>
		public static readonly DynamicObjectType ApprovalAssignHisType;
		/// <summary>
		/// Primary-key descriptor, mapped to column FApprovalAssignId.
		/// </summary>
		public static readonly DynamicProperty ApprovalAssignIdProperty;
		/// <summary>
		/// AssignId and the Assign complex property both use column alias FAssignId. Only AssignId
		/// is stored, because Assign carries DbIgnoreAttribute.
		/// </summary>
		public static readonly DynamicProperty AssignIdProperty;
		public static readonly DynamicProperty AssignHisProperty;
		public static readonly DynamicProperty ObjectTypeIdProperty;
		public static readonly DynamicProperty KeyValueProperty;
		public static readonly DynamicProperty VariableNameProperty;
		public static readonly DynamicProperty ResultProperty;
		/// <summary>
		/// Holds the serialized vote-rule text behind the Rule property, stored with DbType.Xml.
		/// </summary>
		public static readonly DynamicProperty PolicyXMLProperty;
		/// <summary>
		/// Backs both ApprovalActionStr (raw text) and ApprovalAction (parsed collection), which
		/// therefore share one stored value.
		/// </summary>
		public static readonly DynamicProperty ApprovalActionProperty;
		public static readonly DynamicProperty ResultNameProperty;
		public static readonly DynamicProperty OperationNumberProperty;
		public static readonly DynamicProperty OperationNameProperty;
		public static readonly DynamicProperty DispositionProperty;
		public static readonly DynamicProperty DefaultResultProperty;
		/// <summary>
		/// This and the other IsAllow/Can flag descriptors are bools stored through FlagColumn as
		/// one fixed-length character.
		/// </summary>
		public static readonly DynamicProperty IsAllowForwardProperty;
		public static readonly DynamicProperty IsAllowAddsignProperty;
		public static readonly DynamicProperty IsAllowPassRoundProperty;
		public static readonly DynamicProperty IsAllowBatchDealProperty;
		public static readonly DynamicProperty CanSpecifyNextProperty;
		public static readonly DynamicProperty CanAddParticipantProperty;
		public static readonly DynamicProperty NoticeTypeProperty;
		public static readonly DynamicProperty SendMailTimeProperty;
		public static readonly DynamicProperty SendMailMinuteProperty;
		public static readonly DynamicProperty SendSMSTimeProperty;
		public static readonly DynamicProperty SendSMSMinuteProperty;
		public static readonly DynamicProperty SendXunTongTimeProperty;
		public static readonly DynamicProperty SendXunTongMinuteProperty;
		public static readonly DynamicProperty IsAllowLockProperty;
		public static readonly DynamicProperty IsLockedProperty;
		public static readonly DynamicProperty LockedUserIdProperty;
		public static readonly DynamicProperty CanTimeoutDealProperty;
		public static readonly DynamicProperty TimeoutHoursProperty;
		public static readonly DynamicProperty TimeoutMinuteProperty;
		/// <summary>
		/// Registered with type int, while the wrapper property exposes it as FlowTimeoutStrategy.
		/// </summary>
		public static readonly DynamicProperty TimeoutStrategyProperty;
		public static readonly DynamicProperty AutoApprovalProperty;
		public static readonly DynamicProperty TimeOutDealWithProperty;
		/// <summary>
		/// HasAddsign and RejectReturnAct are read and written through GetValueFast/SetValueFast
		/// rather than GetValue/SetValue.
		/// </summary>
		public static readonly DynamicProperty HasAddsignProperty;
		public static readonly DynamicProperty RejectReturnActProperty;
		/// <summary>
		/// Collection of ApprovalItem rows, registered without column attributes. It is surfaced
		/// through the cached ApprovalItems view.
		/// </summary>
		public static readonly DynamicProperty ApprovalItemsHisProperty;
		public static readonly DynamicProperty DealTimeProperty;
		public static readonly DynamicProperty CalendarIdProperty;
		public static readonly DynamicProperty DealDateHoursProperty;
		public static readonly DynamicProperty CostHoursProperty;
		public static readonly DynamicProperty RepeatNoticeMinuteProperty;
		public static readonly DynamicProperty RepeatNoticeTimesProperty;
		public static readonly DynamicProperty RepeatNoticeMaxProperty;
		public static readonly DynamicProperty MsgNoticeTimeProperty;

		/// <summary>
		/// Parsed cache of ApprovalActionProperty. It stays null until a read finds non-blank text
		/// or the setter assigns a collection.
		/// </summary>
		private AssignResultCollection _approvalAction;

		/// <summary>
		/// Parsed cache of PolicyXMLProperty, filled the same way as _approvalAction.
		/// </summary>
		private VoteRuleCollection _voteRule;

		/// <summary>
		/// A plain public field, not a registered property, so its value lives only on this wrapper
		/// and is not part of DataEntity.
		/// </summary>
		public EnumApprovalLevel ApprovalLevel;

		/// <summary>
		/// View over the ApprovalItems collection, created on first read and reused afterwards.
		/// </summary>
		private DynamicObjectViewCollection<ApprovalItem> _approvalItems;

		/// <summary>
		/// Creates an empty record of ApprovalAssignHisType. The static constructor is guaranteed
		/// to have run first, so the type is already set.
		/// </summary>
		public ApprovalAssignHis() : this(new DynamicObject(ApprovalAssignHis.ApprovalAssignHisType))
		{
		}

		/// <summary>
		/// Wraps an existing record. The caches start empty, so a new wrapper re-parses
		/// ApprovalAction and Rule on first access.
		/// </summary>
		public ApprovalAssignHis(DynamicObject obj) : base(obj)
		{
		}

		/// <summary>
		/// Each conversion allocates a fresh wrapper. Two wrappers over the same DynamicObject
		/// share field values but not their cached collections, and not ApprovalLevel.
		/// </summary>
		public static implicit operator ApprovalAssignHis(DynamicObject obj)
		{
			return new ApprovalAssignHis(obj);
		}

		[SimpleProperty]
		public string ApprovalAssignId
		{
			get
			{
				// A null stored value passes through this string cast as null. The value-type
				// properties below unbox instead and need a boxed value of the exact type.
				return (string)ApprovalAssignHis.ApprovalAssignIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.ApprovalAssignIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string AssignId
		{
			get
			{
				return (string)ApprovalAssignHis.AssignIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.AssignIdProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Returns a new AssignHis on every read, wrapping the complex property's object. The "as"
		/// cast yields null when the stored value is not a DynamicObject.
		/// </summary>
		public AssignHis Assign
		{
			get
			{
				return new AssignHis(ApprovalAssignHis.AssignHisProperty.GetValue(base.DataEntity) as DynamicObject);
			}
		}

		[SimpleProperty]
		public string ObjectTypeId
		{
			get
			{
				return (string)ApprovalAssignHis.ObjectTypeIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.ObjectTypeIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string KeyValue
		{
			get
			{
				return (string)ApprovalAssignHis.KeyValueProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.KeyValueProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string VariableName
		{
			get
			{
				return (string)ApprovalAssignHis.VariableNameProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.VariableNameProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string Result
		{
			get
			{
				return (string)ApprovalAssignHis.ResultProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.ResultProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string DefaultResult
		{
			get
			{
				return (string)ApprovalAssignHis.DefaultResultProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.DefaultResultProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Raw text of the vote rules. Writing here leaves any collection already cached by Rule
		/// unchanged, so Rule keeps returning that cached collection.
		/// </summary>
		[SimpleProperty]
		public string PolicyXML
		{
			get
			{
				return (string)ApprovalAssignHis.PolicyXMLProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.PolicyXMLProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Raw serialized form of ApprovalAction, stored in the same property. A write here does
		/// not touch _approvalAction, so a collection cached earlier is still what ApprovalAction
		/// returns.
		/// </summary>
		[SimpleProperty]
		public string ApprovalActionStr
		{
			get
			{
				return (string)ApprovalAssignHis.ApprovalActionProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.ApprovalActionProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Locale-valued text registered through LocaleHelper. Unlike the neighbouring properties,
		/// it carries no SimpleProperty attribute.
		/// </summary>
		public LocaleValue ResultName
		{
			get
			{
				return (LocaleValue)ApprovalAssignHis.ResultNameProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.ResultNameProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string OperationNumber
		{
			get
			{
				return (string)ApprovalAssignHis.OperationNumberProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.OperationNumberProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public LocaleValue OperationName
		{
			get
			{
				return (LocaleValue)ApprovalAssignHis.OperationNameProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.OperationNameProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string Disposition
		{
			get
			{
				return (string)ApprovalAssignHis.DispositionProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.DispositionProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Stored through FlagColumn as a one-character column. The getter unboxes, so the value
		/// handed back by GetValue must be a boxed bool.
		/// </summary>
		[SimpleProperty]
		public bool IsAllowForward
		{
			get
			{
				return (bool)ApprovalAssignHis.IsAllowForwardProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.IsAllowForwardProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public bool IsAllowAddsign
		{
			get
			{
				return (bool)ApprovalAssignHis.IsAllowAddsignProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.IsAllowAddsignProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public bool IsAllowPassRound
		{
			get
			{
				return (bool)ApprovalAssignHis.IsAllowPassRoundProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.IsAllowPassRoundProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public bool IsAllowBatchDeal
		{
			get
			{
				return (bool)ApprovalAssignHis.IsAllowBatchDealProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.IsAllowBatchDealProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public bool CanSpecifyNext
		{
			get
			{
				return (bool)ApprovalAssignHis.CanSpecifyNextProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.CanSpecifyNextProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public bool CanAddParticipant
		{
			get
			{
				return (bool)ApprovalAssignHis.CanAddParticipantProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.CanAddParticipantProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// NoticeType and the Send*Time/Send*Minute values are plain int columns. The getters
		/// unbox, so each stored value must be a boxed int.
		/// </summary>
		[SimpleProperty]
		public int NoticeType
		{
			get
			{
				return (int)ApprovalAssignHis.NoticeTypeProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.NoticeTypeProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int SendMailTime
		{
			get
			{
				return (int)ApprovalAssignHis.SendMailTimeProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.SendMailTimeProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int SendMailMinute
		{
			get
			{
				return (int)ApprovalAssignHis.SendMailMinuteProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.SendMailMinuteProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int SendSMSTime
		{
			get
			{
				return (int)ApprovalAssignHis.SendSMSTimeProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.SendSMSTimeProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int SendSMSMinute
		{
			get
			{
				return (int)ApprovalAssignHis.SendSMSMinuteProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.SendSMSMinuteProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int SendXunTongTime
		{
			get
			{
				return (int)ApprovalAssignHis.SendXunTongTimeProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.SendXunTongTimeProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int SendXunTongMinute
		{
			get
			{
				return (int)ApprovalAssignHis.SendXunTongMinuteProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.SendXunTongMinuteProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public bool IsAllowLock
		{
			get
			{
				return (bool)ApprovalAssignHis.IsAllowLockProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.IsAllowLockProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public bool IsLocked
		{
			get
			{
				return (bool)ApprovalAssignHis.IsLockedProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.IsLockedProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Stored as a long in column FLockedUserId, next to the IsAllowLock and IsLocked flags.
		/// </summary>
		[SimpleProperty]
		public long LockedUserId
		{
			get
			{
				return (long)ApprovalAssignHis.LockedUserIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.LockedUserIdProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public bool CanTimeoutDeal
		{
			get
			{
				return (bool)ApprovalAssignHis.CanTimeoutDealProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.CanTimeoutDealProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int TimeoutHours
		{
			get
			{
				return (int)ApprovalAssignHis.TimeoutHoursProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.TimeoutHoursProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int TimeoutMinute
		{
			get
			{
				return (int)ApprovalAssignHis.TimeoutMinuteProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.TimeoutMinuteProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// The descriptor is registered as int, and the getter unboxes the stored value directly to
		/// FlowTimeoutStrategy.
		/// </summary>
		[SimpleProperty]
		public FlowTimeoutStrategy TimeoutStrategy
		{
			get
			{
				return (FlowTimeoutStrategy)ApprovalAssignHis.TimeoutStrategyProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.TimeoutStrategyProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public string AutoApproval
		{
			get
			{
				return (string)ApprovalAssignHis.AutoApprovalProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.AutoApprovalProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public long TimeOutDealWith
		{
			get
			{
				return (long)ApprovalAssignHis.TimeOutDealWithProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.TimeOutDealWithProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Lazily parsed view of the ApprovalAction text. Example: if the stored text is blank, the
		/// getter returns null and caches nothing, so the next read parses again. Once a collection
		/// is cached, later changes to the stored text are not seen through this property.
		/// </summary>
		public AssignResultCollection ApprovalAction
		{
			get
			{
				// Parsing happens only while the cache is empty, so
				// AssignResultForSer.GetCollection runs at most once per non-blank value seen.
				if (this._approvalAction == null)
				{
					string text = (string)ApprovalAssignHis.ApprovalActionProperty.GetValue(base.DataEntity);
					// Blank or whitespace text is never handed to the parser; the result stays
					// null.
					if (!string.IsNullOrWhiteSpace(text))
					{
						this._approvalAction = AssignResultForSer.GetCollection(text);
					}
				}
				return this._approvalAction;
			}
			set
			{
				// Assigning null clears the cache but leaves the stored text as it was, so the
				// next read parses that old text again.
				if (value != null)
				{
					// A non-null value is serialized at once, and the same instance is cached.
					// Later edits to that collection reach the record only when it is assigned
					// again.
					ApprovalAssignHis.ApprovalActionProperty.SetValue(base.DataEntity, AssignResultForSer.GetCollenctionStr(value));
				}
				this._approvalAction = value;
			}
		}

		/// <summary>
		/// Registered through FlagColumn like the other flags, but accessed with the fast get/set
		/// methods and carrying no SimpleProperty attribute.
		/// </summary>
		public bool HasAddsign
		{
			get
			{
				return (bool)ApprovalAssignHis.HasAddsignProperty.GetValueFast(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.HasAddsignProperty.SetValueFast(base.DataEntity, value);
			}
		}

		public int RejectReturnAct
		{
			get
			{
				return (int)ApprovalAssignHis.RejectReturnActProperty.GetValueFast(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.RejectReturnActProperty.SetValueFast(base.DataEntity, value);
			}
		}

		/// <summary>
		/// DealTime, CalendarId, DealDateHours and CostHours map to upper-case columns and carry no
		/// SimpleProperty attribute here.
		/// </summary>
		public DateTime DealTime
		{
			get
			{
				return (DateTime)ApprovalAssignHis.DealTimeProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.DealTimeProperty.SetValue(base.DataEntity, value);
			}
		}

		public long CalendarId
		{
			get
			{
				return (long)ApprovalAssignHis.CalendarIdProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.CalendarIdProperty.SetValue(base.DataEntity, value);
			}
		}

		public decimal DealDateHours
		{
			get
			{
				return (decimal)ApprovalAssignHis.DealDateHoursProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.DealDateHoursProperty.SetValue(base.DataEntity, value);
			}
		}

		public decimal CostHours
		{
			get
			{
				return (decimal)ApprovalAssignHis.CostHoursProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.CostHoursProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// RepeatNoticeMinute, RepeatNoticeTimes and RepeatNoticeMax are independent int columns;
		/// nothing in this class relates or checks them.
		/// </summary>
		[SimpleProperty]
		public int RepeatNoticeMinute
		{
			get
			{
				return (int)ApprovalAssignHis.RepeatNoticeMinuteProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.RepeatNoticeMinuteProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int RepeatNoticeTimes
		{
			get
			{
				return (int)ApprovalAssignHis.RepeatNoticeTimesProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.RepeatNoticeTimesProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public int RepeatNoticeMax
		{
			get
			{
				return (int)ApprovalAssignHis.RepeatNoticeMaxProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.RepeatNoticeMaxProperty.SetValue(base.DataEntity, value);
			}
		}

		[SimpleProperty]
		public DateTime MsgNoticeTime
		{
			get
			{
				return (DateTime)ApprovalAssignHis.MsgNoticeTimeProperty.GetValue(base.DataEntity);
			}
			set
			{
				ApprovalAssignHis.MsgNoticeTimeProperty.SetValue(base.DataEntity, value);
			}
		}

		/// <summary>
		/// Lazily parsed vote rules read from PolicyXML, with the same caching rules as
		/// ApprovalAction: blank text yields null, a null set clears only the cache, and a non-null
		/// set serializes through VoteRuleForSer.
		/// </summary>
		public VoteRuleCollection Rule
		{
			get
			{
				if (this._voteRule == null)
				{
					string text = (string)ApprovalAssignHis.PolicyXMLProperty.GetValue(base.DataEntity);
					if (!string.IsNullOrWhiteSpace(text))
					{
						this._voteRule = VoteRuleForSer.GetCollection(text);
					}
				}
				return this._voteRule;
			}
			set
			{
				if (value != null)
				{
					ApprovalAssignHis.PolicyXMLProperty.SetValue(base.DataEntity, VoteRuleForSer.GetCollenctionStr(value));
				}
				this._voteRule = value;
			}
		}

		/// <summary>
		/// Read-only. The view wraps the record's own collection object, so adding or removing
		/// through it changes DataEntity directly. The cast throws if the stored value is not a
		/// DynamicObjectCollection.
		/// </summary>
		public DynamicObjectViewCollection<ApprovalItem> ApprovalItems
		{
			get
			{
				if (this._approvalItems == null)
				{
					this._approvalItems = new DynamicObjectViewCollection<ApprovalItem>((DynamicObjectCollection)ApprovalAssignHis.ApprovalItemsHisProperty.GetValue(base.DataEntity));
				}
				return this._approvalItems;
			}
		}

		/// <summary>
		/// Builds the entity type and registers every descriptor in order. The type must exist
		/// before any registration, and AssignHis.AssignHisType and ApprovalItem.ApprovalItemType
		/// are read here, so those types are initialized first.
		/// </summary>
		static ApprovalAssignHis()
		{
			// The attribute's Alias names the table that backs the whole entity.
			DataEntityTypeAttribute tableAttribute = new DataEntityTypeAttribute();
			tableAttribute.Alias = "T_WF_APPROVALASSIGNHIS";
			ApprovalAssignHis.ApprovalAssignHisType = new DynamicObjectType("ApprovalAssignHis", (DynamicObjectType)null, (Type)null, default(DataEntityTypeFlag), new object[] { tableAttribute });

			// The true constructor argument together with PrimaryKey marks FApprovalAssignId as
			// the record key.
			SimplePropertyAttribute keyAttribute = new SimplePropertyAttribute(true);
			keyAttribute.Alias = "FApprovalAssignId";
			keyAttribute.PrimaryKey = true;
			ApprovalAssignHis.ApprovalAssignIdProperty = ApprovalAssignHis.ApprovalAssignHisType.RegisterSimpleProperty("ApprovalAssignId", typeof(string), null, false, new object[] { keyAttribute });

			// Links AssignId to the complex property named "Assign" as its reference object.
			ReferenceAttribute referenceAttribute = new ReferenceAttribute("Assign");
			referenceAttribute.ReferenceObjectProperty = "Assign";
			ApprovalAssignHis.AssignIdProperty = ApprovalAssignHis.ApprovalAssignHisType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new object[] { ApprovalAssignHis.Column("FAssignId"), referenceAttribute });

			// The complex Assign object shares alias FAssignId, but DbIgnoreAttribute keeps it
			// from being stored as a column of its own.
			ApprovalAssignHis.AssignHisProperty = ApprovalAssignHis.ApprovalAssignHisType.RegisterComplexProperty("Assign", AssignHis.AssignHisType, false, new object[] { new DbIgnoreAttribute(), ApprovalAssignHis.Column("FAssignId") });

			ApprovalAssignHis.ObjectTypeIdProperty = ApprovalAssignHis.RegisterSimple("ObjectTypeId", typeof(string), ApprovalAssignHis.Column("FObjectTypeId"));
			ApprovalAssignHis.KeyValueProperty = ApprovalAssignHis.RegisterSimple("KeyValue", typeof(string), ApprovalAssignHis.Column("FKeyValue"));
			ApprovalAssignHis.VariableNameProperty = ApprovalAssignHis.RegisterSimple("VariableName", typeof(string), ApprovalAssignHis.Column("FVariableName"));
			ApprovalAssignHis.ResultProperty = ApprovalAssignHis.RegisterSimple("Result", typeof(string), ApprovalAssignHis.Column("FResult"));

			// PolicyXML gets DbType.Xml set on top of its plain column attribute.
			SimplePropertyAttribute policyAttribute = ApprovalAssignHis.Column("FPolicyXML");
			policyAttribute.DbType = DbType.Xml;
			ApprovalAssignHis.PolicyXMLProperty = ApprovalAssignHis.RegisterSimple("PolicyXML", typeof(string), policyAttribute);

			ApprovalAssignHis.ApprovalActionProperty = ApprovalAssignHis.RegisterSimple("ApprovalAction", typeof(string), ApprovalAssignHis.Column("FApprovalAction"));
			// Locale properties go through LocaleHelper, passing the column attribute in an object
			// array instead of through RegisterSimple.
			ApprovalAssignHis.ResultNameProperty = LocaleHelper.RegisterLocaleProperty(ApprovalAssignHis.ApprovalAssignHisType, "ResultName", typeof(string), new object[] { ApprovalAssignHis.Column("FResultName") }, typeof(string));
			ApprovalAssignHis.OperationNumberProperty = ApprovalAssignHis.RegisterSimple("OperationNumber", typeof(string), ApprovalAssignHis.Column("FOperationNumber"));
			ApprovalAssignHis.OperationNameProperty = LocaleHelper.RegisterLocaleProperty(ApprovalAssignHis.ApprovalAssignHisType, "OperationName", typeof(string), new object[] { ApprovalAssignHis.Column("FOperationName") }, typeof(string));
			ApprovalAssignHis.DispositionProperty = ApprovalAssignHis.RegisterSimple("Disposition", typeof(string), ApprovalAssignHis.Column("FDisposition"));
			ApprovalAssignHis.DefaultResultProperty = ApprovalAssignHis.RegisterSimple("DefaultResult", typeof(string), ApprovalAssignHis.Column("FDefaultResult"));
			ApprovalAssignHis.IsAllowForwardProperty = ApprovalAssignHis.RegisterSimple("IsAllowForward", typeof(bool), ApprovalAssignHis.FlagColumn("FIsAllowForward"));
			ApprovalAssignHis.IsAllowAddsignProperty = ApprovalAssignHis.RegisterSimple("IsAllowAddsign", typeof(bool), ApprovalAssignHis.FlagColumn("FIsAllowAddsign"));
			ApprovalAssignHis.IsAllowPassRoundProperty = ApprovalAssignHis.RegisterSimple("IsAllowPassRound", typeof(bool), ApprovalAssignHis.FlagColumn("FIsAllowPassRound"));
			ApprovalAssignHis.IsAllowBatchDealProperty = ApprovalAssignHis.RegisterSimple("IsAllowBatchDeal", typeof(bool), ApprovalAssignHis.FlagColumn("FIsAllowBatchDeal"));
			ApprovalAssignHis.CanSpecifyNextProperty = ApprovalAssignHis.RegisterSimple("CanSpecifyNext", typeof(bool), ApprovalAssignHis.FlagColumn("FCanSpecifyNext"));
			ApprovalAssignHis.CanAddParticipantProperty = ApprovalAssignHis.RegisterSimple("CanAddParticipant", typeof(bool), ApprovalAssignHis.FlagColumn("FCanAddParticipant"));
			ApprovalAssignHis.NoticeTypeProperty = ApprovalAssignHis.RegisterSimple("NoticeType", typeof(int), ApprovalAssignHis.Column("FNoticeType"));
			ApprovalAssignHis.SendMailTimeProperty = ApprovalAssignHis.RegisterSimple("SendMailTime", typeof(int), ApprovalAssignHis.Column("FSendMailTime"));
			ApprovalAssignHis.SendMailMinuteProperty = ApprovalAssignHis.RegisterSimple("SendMailMinute", typeof(int), ApprovalAssignHis.Column("FSendMailMinute"));
			ApprovalAssignHis.SendSMSTimeProperty = ApprovalAssignHis.RegisterSimple("SendSMSTime", typeof(int), ApprovalAssignHis.Column("FSendSMSTime"));
			ApprovalAssignHis.SendSMSMinuteProperty = ApprovalAssignHis.RegisterSimple("SendSMSMinute", typeof(int), ApprovalAssignHis.Column("FSendSMSMinute"));
			ApprovalAssignHis.SendXunTongTimeProperty = ApprovalAssignHis.RegisterSimple("SendXunTongTime", typeof(int), ApprovalAssignHis.Column("FSendXunTongTime"));
			ApprovalAssignHis.SendXunTongMinuteProperty = ApprovalAssignHis.RegisterSimple("SendXunTongMinute", typeof(int), ApprovalAssignHis.Column("FSendXunTongMinute"));
			ApprovalAssignHis.IsAllowLockProperty = ApprovalAssignHis.RegisterSimple("IsAllowLock", typeof(bool), ApprovalAssignHis.FlagColumn("FIsAllowLock"));
			ApprovalAssignHis.IsLockedProperty = ApprovalAssignHis.RegisterSimple("IsLocked", typeof(bool), ApprovalAssignHis.FlagColumn("FIsLocked"));
			ApprovalAssignHis.LockedUserIdProperty = ApprovalAssignHis.RegisterSimple("LockedUserId", typeof(long), ApprovalAssignHis.Column("FLockedUserId"));
			// The property name CanTimeoutDeal maps to column FTimeoutDeal, so the names differ
			// here.
			ApprovalAssignHis.CanTimeoutDealProperty = ApprovalAssignHis.RegisterSimple("CanTimeoutDeal", typeof(bool), ApprovalAssignHis.FlagColumn("FTimeoutDeal"));
			ApprovalAssignHis.TimeoutHoursProperty = ApprovalAssignHis.RegisterSimple("TimeoutHours", typeof(int), ApprovalAssignHis.Column("FTimeoutHours"));
			ApprovalAssignHis.TimeoutMinuteProperty = ApprovalAssignHis.RegisterSimple("TimeoutMinute", typeof(int), ApprovalAssignHis.Column("FTimeoutMinute"));
			// Registered as int even though the wrapper exposes the FlowTimeoutStrategy enum.
			ApprovalAssignHis.TimeoutStrategyProperty = ApprovalAssignHis.RegisterSimple("TimeoutStrategy", typeof(int), ApprovalAssignHis.Column("FTimeoutStrategy"));
			ApprovalAssignHis.AutoApprovalProperty = ApprovalAssignHis.RegisterSimple("AutoApproval", typeof(string), ApprovalAssignHis.Column("FAutoApproval"));
			ApprovalAssignHis.TimeOutDealWithProperty = ApprovalAssignHis.RegisterSimple("TimeOutDealWith", typeof(long), ApprovalAssignHis.Column("FTimeOutDealWith"));
			ApprovalAssignHis.HasAddsignProperty = ApprovalAssignHis.RegisterSimple("HasAddsign", typeof(bool), ApprovalAssignHis.FlagColumn("FHasAddsign"));
			ApprovalAssignHis.RejectReturnActProperty = ApprovalAssignHis.RegisterSimple("RejectReturnAct", typeof(int), ApprovalAssignHis.Column("FRejectReturnAct"));
			// Unlike the other registrations, this collection gets an empty attribute array, so no
			// column alias is attached to it.
			ApprovalAssignHis.ApprovalItemsHisProperty = ApprovalAssignHis.ApprovalAssignHisType.RegisterCollectionProperty("ApprovalItems", ApprovalItem.ApprovalItemType, (Type)null, new object[0]);
			ApprovalAssignHis.DealTimeProperty = ApprovalAssignHis.RegisterSimple("DealTime", typeof(DateTime), ApprovalAssignHis.Column("FDEALTIME"));
			ApprovalAssignHis.CalendarIdProperty = ApprovalAssignHis.RegisterSimple("CalendarId", typeof(long), ApprovalAssignHis.Column("FCALENDARID"));
			ApprovalAssignHis.DealDateHoursProperty = ApprovalAssignHis.RegisterSimple("DealDateHours", typeof(decimal), ApprovalAssignHis.Column("FDEALDATEHOURS"));
			ApprovalAssignHis.CostHoursProperty = ApprovalAssignHis.RegisterSimple("CostHours", typeof(decimal), ApprovalAssignHis.Column("FCOSTHOURS"));
			ApprovalAssignHis.RepeatNoticeMinuteProperty = ApprovalAssignHis.RegisterSimple("RepeatNoticeMinute", typeof(int), ApprovalAssignHis.Column("FRepeatNoticeMinute"));
			ApprovalAssignHis.RepeatNoticeTimesProperty = ApprovalAssignHis.RegisterSimple("RepeatNoticeTimes", typeof(int), ApprovalAssignHis.Column("FRepeatNoticeTimes"));
			ApprovalAssignHis.RepeatNoticeMaxProperty = ApprovalAssignHis.RegisterSimple("RepeatNoticeMax", typeof(int), ApprovalAssignHis.Column("FRepeatNoticeMax"));
			ApprovalAssignHis.MsgNoticeTimeProperty = ApprovalAssignHis.RegisterSimple("MsgNoticeTime", typeof(DateTime), ApprovalAssignHis.Column("FMsgNoticeTime"));
		}

		/// <summary>
		/// Registers on ApprovalAssignHisType with no extra type argument, false for the flag, and
		/// exactly one attribute.
		/// </summary>
		private static DynamicProperty RegisterSimple(string name, Type propertyType, SimplePropertyAttribute attribute)
		{
			return ApprovalAssignHis.ApprovalAssignHisType.RegisterSimpleProperty(name, propertyType, null, false, new object[] { attribute });
		}

		/// <summary>
		/// Returns a fresh attribute carrying only the column alias, so callers such as FlagColumn
		/// and the PolicyXML setup can adjust it without affecting other columns.
		/// </summary>
		private static SimplePropertyAttribute Column(string alias)
		{
			SimplePropertyAttribute attribute = new SimplePropertyAttribute();
			attribute.Alias = alias;
			return attribute;
		}

		/// <summary>
		/// Builds on Column, then sets DbType.StringFixedLength with Size 1, so each bool flag
		/// occupies one character.
		/// </summary>
		private static SimplePropertyAttribute FlagColumn(string alias)
		{
			SimplePropertyAttribute attribute = ApprovalAssignHis.Column(alias);
			attribute.DbType = DbType.StringFixedLength;
			attribute.Size = 1;
			return attribute;
		}
	}
}
