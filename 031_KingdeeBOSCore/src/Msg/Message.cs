/*
 * Wraps a dynamic entity as a typed workflow message. A static constructor builds one shared
 * entity type and registers every stored field on it. The instance properties read and write those
 * fields through the registered descriptors on the wrapped entity. Read status and both message
 * types are kept as numeric strings and turned back into enums on read. A further group of
 * auto-properties and one public field live only on the wrapper, not in the entity. Clone builds a
 * new entity of the shared type and copies values into it through the setters.
 */
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Msg
{
	public class Message : DynamicObjectView, ICloneable
	{
		/// <summary>
		/// Shared by every message. The static constructor builds it once, before any instance can
		/// use the descriptors below.
		/// </summary>
		public static readonly DynamicObjectType MessageDynamicObjectType;

		/// <summary>
		/// Each descriptor is bound to MessageDynamicObjectType and reads or writes one field of
		/// any entity of that type.
		/// </summary>
		public static readonly DynamicProperty MessageIdProperty;

		public static readonly DynamicProperty ProcinstIdProperty;

		public static readonly DynamicProperty BillNoProperty;

		public static readonly DynamicProperty ActivityIdProperty;

		public static readonly DynamicProperty SenderIdProperty;

		public static readonly DynamicProperty ReceiverIdProperty;

		public static readonly DynamicProperty TitleProperty;

		public static readonly DynamicProperty ContentProperty;

		public static readonly DynamicProperty CreateTimeProperty;

		public static readonly DynamicProperty CompleteTimeProperty;

		public static readonly DynamicProperty StatusProperty;

		public static readonly DynamicProperty MsgTypeProperty;

		public static readonly DynamicProperty WFMessageTypeProperty;

		public static readonly DynamicProperty ObjectTypeIdProperty;

		public static readonly DynamicProperty KeyValueProperty;

		public static readonly DynamicProperty SendMessageIdProperty;

		public static readonly DynamicProperty ReceiversDispProperty;

		public static readonly DynamicProperty FileUpdateProperty;

		/// <summary>
		/// A plain field on the wrapper: not registered on the entity type and not copied by Clone.
		/// </summary>
		public string FFilePath;

		public string MessageId
		{
			get
			{
				return (string)(object)MessageIdProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				MessageIdProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		/// <summary>
		/// This and the other auto-properties are held on the wrapper, so a second Message over the
		/// same entity does not see their values.
		/// </summary>
		public string AssignId { get; set; }

		public bool IsPassRound { get; set; }

		public string Module { get; set; }

		public string ActInstId { get; set; }

		public string ProcinstId
		{
			get
			{
				return (string)(object)ProcinstIdProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				ProcinstIdProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public string BillNo
		{
			get
			{
				return (string)(object)BillNoProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				BillNoProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public int ActivityId
		{
			get
			{
				return (int)ActivityIdProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				ActivityIdProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public long SenderId
		{
			get
			{
				// The field is registered as int, so the stored value is unboxed as int and
				// widened to long.
				return (int)SenderIdProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				SenderIdProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public long ReceiverId
		{
			get
			{
				return (int)ReceiverIdProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				ReceiverIdProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public string Title
		{
			get
			{
				return (string)(object)TitleProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				TitleProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public string Content
		{
			get
			{
				return (string)(object)ContentProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				ContentProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public DateTime CreateTime
		{
			get
			{
				return (DateTime)CreateTimeProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				CreateTimeProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public DateTime CompletedTime
		{
			get
			{
				return (DateTime)CompleteTimeProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				CompleteTimeProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public ReadStatus Status
		{
			get
			{
				// The status is stored as the enum's number in text form. Enum.Parse accepts that
				// form, so a member with value 2 is written as "2" and read back as the same
				// member.
				string text = (string)StatusProperty.GetValue((object)base.DataEntity);
				// Null, empty or whitespace text counts as unread, so a new entity without a
				// status reads as Unread instead of throwing.
				if (!string.IsNullOrWhiteSpace(text))
				{
					// Text that is neither a member name nor a number makes Enum.Parse throw an
					// ArgumentException.
					return (ReadStatus)Enum.Parse(typeof(ReadStatus), text);
				}
				return ReadStatus.Unread;
			}
			set
			{
				// The int cast stores the number, not the member name, so stored text stays
				// numeric.
				StatusProperty.SetValue((object)base.DataEntity, (object)((int)value).ToString());
			}
		}

		public MsgType MsgType
		{
			get
			{
				string text = (string)MsgTypeProperty.GetValue((object)base.DataEntity);
				// Missing or blank type text falls back to the common message type.
				if (!string.IsNullOrWhiteSpace(text))
				{
					return (MsgType)Enum.Parse(typeof(MsgType), text);
				}
				return MsgType.CommonMessage;
			}
			set
			{
				MsgTypeProperty.SetValue((object)base.DataEntity, (object)((int)value).ToString());
			}
		}

		public WFMessageType WFMessageType
		{
			get
			{
				string text = (string)WFMessageTypeProperty.GetValue((object)base.DataEntity);
				// Missing or blank text falls back to the default workflow message type.
				if (!string.IsNullOrWhiteSpace(text))
				{
					return (WFMessageType)Enum.Parse(typeof(WFMessageType), text);
				}
				return WFMessageType.DefaultMessage;
			}
			set
			{
				WFMessageTypeProperty.SetValue((object)base.DataEntity, (object)((int)value).ToString());
			}
		}

		[SimpleProperty]
		public string ObjectTypeId
		{
			get
			{
				return (string)(object)ObjectTypeIdProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				ObjectTypeIdProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		[SimpleProperty]
		public string KeyValue
		{
			get
			{
				return (string)(object)KeyValueProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				KeyValueProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public string SendMsgId
		{
			get
			{
				return (string)(object)SendMessageIdProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				SendMessageIdProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public string ReceiversDisp
		{
			get
			{
				return (string)(object)ReceiversDispProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				ReceiversDispProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public string FFileUpdate
		{
			get
			{
				return (string)(object)FileUpdateProperty.GetValue((object)base.DataEntity);
			}
			set
			{
				FileUpdateProperty.SetValue((object)base.DataEntity, (object)value);
			}
		}

		public string ContentClob { get; set; }

		public bool IsMailBCC { get; set; }

		public Dictionary<long, string> UiMiMap { get; set; }

		public string WriteWfLogType { get; set; }

		/// <summary>
		/// Every property reads and writes the given entity, so changes made through this view show
		/// up in the entity itself.
		/// </summary>
		public Message(DynamicObject obj)
			: base(obj)
		{
		}

		/// <summary>
		/// Lets a DynamicObject be used wherever a Message is expected. Each conversion makes a new
		/// wrapper over the same entity.
		/// </summary>
		public static implicit operator Message(DynamicObject obj)
		{
			return new Message(obj);
		}

		public object Clone()
		{
			// The clone gets its own entity of the shared type, so later changes to either message
			// do not reach the other. Enum values pass through their getters and setters and are
			// stored again as numeric text.
			Message message = new Message(new DynamicObject(MessageDynamicObjectType))
			{
				MessageId = MessageId,
				MsgType = MsgType,
				Status = Status,
				SenderId = SenderId,
				CompletedTime = CompletedTime,
				Content = Content,
				CreateTime = CreateTime,
				ReceiverId = ReceiverId,
				Title = Title,
				ObjectTypeId = ObjectTypeId,
				AssignId = AssignId,
				ProcinstId = ProcinstId,
				BillNo = BillNo,
				ActInstId = ActInstId,
				ActivityId = ActivityId,
				KeyValue = KeyValue,
				SendMsgId = SendMsgId,
				ReceiversDisp = ReceiversDisp,
				FFileUpdate = FFileUpdate,
				ContentClob = ContentClob,
				WFMessageType = WFMessageType,
				IsMailBCC = IsMailBCC,
				WriteWfLogType = WriteWfLogType
			};
			return message;
		}

		static Message()
		{
			// The alias on the type and on each property names the stored table or column; the
			// message type is aliased to t_wf_Message.
			MessageDynamicObjectType = new DynamicObjectType("Message", (DynamicObjectType)null, (Type)null, default(DataEntityTypeFlag), new DataEntityTypeAttribute[1]
			{
				new DataEntityTypeAttribute
				{
					Alias = "t_wf_Message"
				}
			});
			// MessageId is the only property marked as primary key.
			MessageIdProperty = MessageDynamicObjectType.RegisterSimpleProperty("MessageId", typeof(string), (object)null, false, new SimplePropertyAttribute(true)
			{
				Alias = "FMessageId",
				PrimaryKey = true
			});
			ProcinstIdProperty = MessageDynamicObjectType.RegisterSimpleProperty("ProcinstId", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FProcinstId"
			});
			BillNoProperty = MessageDynamicObjectType.RegisterSimpleProperty("BillNo", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FBillNo"
			});
			ActivityIdProperty = MessageDynamicObjectType.RegisterSimpleProperty("ActivityId", typeof(int), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FActivityId"
			});
			SenderIdProperty = MessageDynamicObjectType.RegisterSimpleProperty("SenderId", typeof(int), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FSenderId"
			});
			ReceiverIdProperty = MessageDynamicObjectType.RegisterSimpleProperty("ReceiverId", typeof(int), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FReceiverId"
			});
			TitleProperty = MessageDynamicObjectType.RegisterSimpleProperty("Title", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FTitle"
			});
			ContentProperty = MessageDynamicObjectType.RegisterSimpleProperty("Content", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FContent"
			});
			CreateTimeProperty = MessageDynamicObjectType.RegisterSimpleProperty("CreateTime", typeof(DateTime), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FCreateTime"
			});
			CompleteTimeProperty = MessageDynamicObjectType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FCompletedTime"
			});
			StatusProperty = MessageDynamicObjectType.RegisterSimpleProperty("Status", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FStatus"
			});
			// Registered under the name "Type" with alias FType, while the C# property is MsgType.
			MsgTypeProperty = MessageDynamicObjectType.RegisterSimpleProperty("Type", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FType"
			});
			WFMessageTypeProperty = MessageDynamicObjectType.RegisterSimpleProperty("WFMessageType", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FWFMessageType"
			});
			ObjectTypeIdProperty = MessageDynamicObjectType.RegisterSimpleProperty("ObjectTypeId", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FObjectTypeId"
			});
			KeyValueProperty = MessageDynamicObjectType.RegisterSimpleProperty("KeyValue", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FKeyValue"
			});
			// The registered name and alias differ from the SendMsgId property that exposes this
			// field.
			SendMessageIdProperty = MessageDynamicObjectType.RegisterSimpleProperty("SendMsgId_Id", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FSENDMSGID"
			});
			ReceiversDispProperty = MessageDynamicObjectType.RegisterSimpleProperty("RECEIVERSDISP", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FRECEIVERSDISP"
			});
			FileUpdateProperty = MessageDynamicObjectType.RegisterSimpleProperty("FFILEUPDATE", typeof(string), (object)null, false, new SimplePropertyAttribute
			{
				Alias = "FFILEUPDATE"
			});
		}
	}
}
