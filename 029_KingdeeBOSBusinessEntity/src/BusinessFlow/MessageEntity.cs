/*
 * Exposes one message row as typed properties over a dynamic object whose type maps to the
 * t_wf_Message table, each property reading and writing through a static DynamicProperty
 * registered once on that type. The view holds no data of its own: every getter and setter goes to
 * the wrapped DataEntity, and the implicit conversion lets any DynamicObject be used as a
 * MessageEntity. Sender and receiver ids are stored as Int32 but exposed as long, and status and
 * message type are stored as numeric strings but exposed as enums. Clone copies values into a new
 * object of the same type.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    public class MessageEntity : DynamicObjectView, ICloneable
    {
        #region DynamicObjectType
        /// <summary>
        /// This type must stay declared first, because static fields initialize in textual order
        /// and the registrations below would otherwise call RegisterSimpleProperty on null.
        /// </summary>
        public static readonly DynamicObjectType MessageEntityType = new DynamicObjectType("MessageEntity", null, null, default(DataEntityTypeFlag),new DataEntityTypeAttribute { Alias = "t_wf_Message" });

        public static readonly DynamicProperty MessageIdProperty = MessageEntityType.RegisterSimpleProperty("MessageId", typeof(string), (object)null, false, new SimplePropertyAttribute(true) { Alias = "FMessageId", PrimaryKey = true });

        public static readonly DynamicProperty SenderIdProperty = MessageEntityType.RegisterSimpleProperty("SenderId", typeof(Int32), (object)null, false, new SimplePropertyAttribute() { Alias = "FSenderId" });

        public static readonly DynamicProperty ReceiverIdProperty = MessageEntityType.RegisterSimpleProperty("ReceiverId", typeof(Int32), (object)null, false, new SimplePropertyAttribute() { Alias = "FReceiverId" });

        public static readonly DynamicProperty TitleProperty = MessageEntityType.RegisterSimpleProperty("Title", typeof(string), (object)null, false, new SimplePropertyAttribute() { Alias = "FTitle" });

        public static readonly DynamicProperty ContentProperty = MessageEntityType.RegisterSimpleProperty("Content", typeof(string), (object)null, false, new SimplePropertyAttribute() { Alias = "FContent" });

        public static readonly DynamicProperty CreateTimeProperty = MessageEntityType.RegisterSimpleProperty("CreateTime", typeof(DateTime), (object)null, false, new SimplePropertyAttribute() { Alias = "FCreateTime" });

        /// <summary>
        /// Registered under the name CompletedTime, not the field's name, so lookups by property
        /// name must use CompletedTime.
        /// </summary>
        public static readonly DynamicProperty CompleteTimeProperty = MessageEntityType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), (object)null, false, new SimplePropertyAttribute() { Alias = "FCompletedTime" });
		
        public static readonly DynamicProperty StatusProperty = MessageEntityType.RegisterSimpleProperty("Status", typeof(string), (object)null, false, new SimplePropertyAttribute() { Alias = "FStatus" });

        public static readonly DynamicProperty MsgTypeProperty = MessageEntityType.RegisterSimpleProperty("MsgType", typeof(string), (object)null, false, new SimplePropertyAttribute() { Alias = "FType" });

        public static readonly DynamicProperty ObjectTypeIdProperty = MessageEntityType.RegisterSimpleProperty("ObjectTypeId", typeof(string), (object)null, false, new SimplePropertyAttribute() { Alias = "FObjectTypeId" });

        public static readonly DynamicProperty KeyValueProperty = MessageEntityType.RegisterSimpleProperty("KeyValue", typeof(string), (object)null, false, new SimplePropertyAttribute() { Alias = "FKeyValue" });

        /// <summary>
        /// Registered as SendMsgId_Id against column FSENDMSGID; the SendMsgId property below reads
        /// and writes it.
        /// </summary>
        public static readonly DynamicProperty SendMessageIdProperty = MessageEntityType.RegisterSimpleProperty("SendMsgId_Id", typeof(string), (object)null, false, new SimplePropertyAttribute() { Alias = "FSENDMSGID" });

        public static readonly DynamicProperty ReceiversDispProperty = MessageEntityType.RegisterSimpleProperty("RECEIVERSDISP", typeof(string), (object)null, false, new SimplePropertyAttribute() { Alias = "FRECEIVERSDISP" });

        public static readonly DynamicProperty AttachDataProperty = MessageEntityType.RegisterSimpleProperty("ATTACHDATA", typeof(string), (object)null, false, new SimplePropertyAttribute() { Alias = "FATTACHDATA" });


        #endregion

        public MessageEntity(DynamicObject obj)
            : base(obj)
        {

        }
        /// <summary>
        /// Wraps the given object in a new view without copying it, so writes through the result
        /// change that object.
        /// </summary>
        public static implicit operator MessageEntity(DynamicObject obj)
        {
            return new MessageEntity(obj);
        }



        public string MessageId
        {
            get { return (string)MessageIdProperty.GetValue(DataEntity); }
            set { MessageIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// The getter unboxes the stored value as int before widening, so the column must hold an
        /// Int32; the setter narrows with Convert.ToInt32, which throws OverflowException for ids
        /// outside the Int32 range, e.g. 3000000000.
        /// </summary>
        public long SenderId
        {
            get { return (int)SenderIdProperty.GetValue(DataEntity); }
            set { SenderIdProperty.SetValue(DataEntity, Convert.ToInt32(value)); }
        }

        public long ReceiverId
        {
            get { return (int)ReceiverIdProperty.GetValue(DataEntity); }
            set { ReceiverIdProperty.SetValue(DataEntity, Convert.ToInt32(value)); }
        }

        public string Title
        {
            get { return (string)TitleProperty.GetValue(DataEntity); }
            set { TitleProperty.SetValue(DataEntity, value); }
        }

        public string Content
        {
            get { return (string)ContentProperty.GetValue(DataEntity); }
            set { ContentProperty.SetValue(DataEntity, value); }
        }

        public DateTime CreateTime
        {
            get { return (DateTime)CreateTimeProperty.GetValue(DataEntity); }
            set { CreateTimeProperty.SetValue(DataEntity, value); }
        }

        public DateTime CompletedTime
        {
            get { return (DateTime)CompleteTimeProperty.GetValue(DataEntity); }
            set { CompleteTimeProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// Stored as the enum's integer written as text; null, empty or whitespace text reads as
        /// Unread, other text goes through Convert.ToInt32, which throws FormatException when it is
        /// not a number, and numbers with no named member still cast.
        /// </summary>
        public ReadStatus Status
        {
            get
            {
                string str = (string)StatusProperty.GetValue(DataEntity);
                if (!string.IsNullOrWhiteSpace(str))
                {
                    return (ReadStatus)Convert.ToInt32(str);
                }
                return ReadStatus.Unread;
            }
            // For example, a status whose integer value is 2 is saved as the string "2".
            set { StatusProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        /// Same scheme as Status, using column FType, with a blank value read as WorkflowMessage.
        /// </summary>
        public MessageType MsgType
        {
            get
            {
                string str = (string)MsgTypeProperty.GetValue(DataEntity);
                if (!string.IsNullOrWhiteSpace(str))
                {
                    return (MessageType)Convert.ToInt32(str);
                }
                return MessageType.WorkflowMessage;
            }
            set { MsgTypeProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }

        [SimpleProperty]
        public string ObjectTypeId
        {
            get { return (string)ObjectTypeIdProperty.GetValue(DataEntity); }
            set { ObjectTypeIdProperty.SetValue(DataEntity, value); }
        }

        [SimpleProperty]
        public string KeyValue
        {
            get { return (string)KeyValueProperty.GetValue(DataEntity); }
            set { KeyValueProperty.SetValue(DataEntity, value); }
        }

        public string SendMsgId
        {
            get { return (string)SendMessageIdProperty.GetValue(DataEntity); }
            set { SendMessageIdProperty.SetValue(DataEntity, value); }
        }

        public string ReceiversDisp
        {
            get { return (string)ReceiversDispProperty.GetValue(DataEntity); }
            set { ReceiversDispProperty.SetValue(DataEntity, value); }
        }

        [SimpleProperty]
        public string AttachData
        {
            get { return (string)AttachDataProperty.GetValue(DataEntity); }
            set { AttachDataProperty.SetValue(DataEntity, value); }
        }

        public object Clone()
        {
            // Builds a separate DynamicObject of the same type and copies values through the typed
            // properties, so changes to the copy do not reach the source. A blank stored Status or
            // MsgType comes back as its default enum and is written into the copy as that enum's
            // number. SendMsgId and ReceiversDisp are not assigned here, so the copy holds
            // whatever a new object of this type starts with.
            MessageEntity message = new MessageEntity(new DynamicObject(MessageEntityType))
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
                KeyValue = KeyValue,
                AttachData = AttachData
            };
            return message;
        }
    }
}
