/*
 * Wraps a DynamicObject of the MessageSend type as a typed sent-message record, with each value
 * held in a property registered once, in static fields, against that shared type and aliased to a
 * column name. Receivers are a nested collection of ReceiverEntity rows registered on a second
 * type. Each row links a MsgUser and its owning message, and its setters copy the linked object's
 * id into the row's own id column. Status and message type are stored as numeric text and parsed
 * back into enums on read. The receiver collection is wrapped lazily and cached, and Clone copies
 * only the scalar fields into a fresh DynamicObject.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Core.Util;
using System.Linq;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Msg
{
    public class MessageSend : DynamicObjectView, ICloneable, IMessageSendWithBillInfo<MsgUser>
    {
        /// <summary>
        /// Static initializers run in textual order, so this type must be declared before every
        /// property registered on it below; moving it lower would leave those registrations working
        /// on null.
        /// </summary>
        public static readonly DynamicObjectType MessageSendType = new DynamicObjectType("MessageSend", null, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute
        {
            Alias = "t_wf_MessageSend"
        });
        public static readonly DynamicProperty MessageIdProperty = MessageSendType.RegisterSimpleProperty("Id", typeof(string), null, false, new SimplePropertyAttribute(true)
        {
            Alias = "FMESSAGEID",
            PrimaryKey = true
        });

        /// <summary>
        /// Registered as int while the SenderId wrapper is long; the getter goes through ToString
        /// and int.Parse, so a boxed int or long both read back if the value fits in an int.
        /// </summary>
        public static readonly DynamicProperty SenderIdProperty = MessageSendType.RegisterSimpleProperty("SenderId_Id", typeof(int), null, false, new SimplePropertyAttribute()
        {
            Alias = "FSENDERID"
        });

        public static readonly DynamicProperty TitleProperty = MessageSendType.RegisterSimpleProperty("Title", typeof(string), null, false, new SimplePropertyAttribute()
        {
            Alias = "FTitle"
        });

        public static readonly DynamicProperty ContentProperty = MessageSendType.RegisterSimpleProperty("Content", typeof(string), null, false, new SimplePropertyAttribute()
        {
            Alias = "FContent"
        });

        public static readonly DynamicProperty CreateTimeProperty = MessageSendType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute()
        {
            Alias = "FCreateTime"
        });

        public static readonly DynamicProperty CompleteTimeProperty = MessageSendType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false, new SimplePropertyAttribute()
        {
            Alias = "FCompletedTime"
        });

        public static readonly DynamicProperty StatusProperty = MessageSendType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute()
        {
            Alias = "FStatus"
        });

        public static readonly DynamicProperty MsgTypeProperty = MessageSendType.RegisterSimpleProperty("Type", typeof(string), null, false, new SimplePropertyAttribute()
        {
            Alias = "FType"
        });

        public static readonly DynamicProperty ObjectTypeIdProperty = MessageSendType.RegisterSimpleProperty("ObjectTypeId_Id", typeof(string), null, false, new SimplePropertyAttribute()
        {
            Alias = "FObjectTypeId"
        });

        public static readonly DynamicProperty KeyValueProperty = MessageSendType.RegisterSimpleProperty("KeyValue", typeof(string), null, false, new SimplePropertyAttribute()
        {
            Alias = "FKeyValue"
        });

        public static readonly DynamicProperty ReceiversDispProperty = MessageSendType.RegisterSimpleProperty("RECEIVERSDISP", typeof(string), null, false, new SimplePropertyAttribute()
        {
            Alias = "FRECEIVERSDISP"
        });

        public static readonly DynamicObjectType ReceiverEntityType = new DynamicObjectType("ReceiverEntity", null, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute()
        {
            Alias = "T_WF_OUTBOXRECEIVER"
        });

        /// <summary>
        /// Each element of this collection is a DynamicObject of ReceiverEntityType, which the
        /// Receivers property wraps as ReceiverEntity views.
        /// </summary>
        public static readonly DynamicProperty ReceiverIdListProperty = MessageSendType.RegisterCollectionProperty("RECEIVERS", ReceiverEntityType);

        public static readonly DynamicProperty FileUpdateProperty = MessageSendType.RegisterSimpleProperty("FFILEUPDATE", typeof(string), null, false, new SimplePropertyAttribute()
        {
            Alias = "FFILEUPDATE"
        }); 

        /// <summary>
        /// Set on the first read of Receivers and never reset in this class, so later reads reuse
        /// the wrapper built around the collection instance present at that moment.
        /// </summary>
        private DynamicObjectViewCollection<ReceiverEntity> _ReceiverIdList;

        public MessageSend(DynamicObject obj)
            : base(obj)
        {

        }

        /// <summary>
        /// Lets callers cast a DynamicObject straight to MessageSend, as ReceiverEntity.MessageSend
        /// does; unlike the ReceiverEntity conversion it does not test for null.
        /// </summary>
        public static implicit operator MessageSend(DynamicObject obj)
        {
            return new MessageSend(obj);
        }

        public string MessageId
        {
            get
            {
                return (string)MessageIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                MessageIdProperty.SetValue(this.DataEntity, value);
            }
        }
        public long SenderId
        {
            get
            {
                // An unset sender reads as 0 instead of failing in the parse below.
                if (SenderIdProperty.GetValue(this.DataEntity) == null)
                {
                    return 0;
                }
                // For example a stored 1001 becomes the text "1001", is parsed as int 1001 and
                // widened to long; a value beyond the int range makes int.Parse throw
                // OverflowException.
                return int.Parse(SenderIdProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                SenderIdProperty.SetValue(this.DataEntity, value);
            }
        }
        public string Title
        {
            get
            {
                return (string)TitleProperty.GetValue(this.DataEntity);
            }
            set
            {
                TitleProperty.SetValue(this.DataEntity, value);
            }
        }
        public string Content
        {
            get
            {
                return (string)ContentProperty.GetValue(this.DataEntity);
            }
            set
            {
                ContentProperty.SetValue(this.DataEntity, value);
            }
        }
        public DateTime CreateTime
        {
            get
            {
                // Unboxing a null stored value to DateTime throws NullReferenceException, so
                // CreateTime must be set before it is read; CompletedTime below follows the same
                // rule.
                return (DateTime)CreateTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                CreateTimeProperty.SetValue(this.DataEntity, value);
            }
        }
        public DateTime CompletedTime
        {
            get
            {
                return (DateTime)CompleteTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                CompleteTimeProperty.SetValue(this.DataEntity, value);
            }
        }
        public ReadStatus Status
        {
            get
            {
                string strStatus = ((string)StatusProperty.GetValue(this.DataEntity));
                // Null, empty or whitespace text is treated as never set and reads as Unread.
                if (!string.IsNullOrWhiteSpace(strStatus))
                {
                    // Enum.Parse accepts either a member name or numeric text, so both "Unread"
                    // and the text the setter writes parse; any other text throws
                    // ArgumentException.
                    return (ReadStatus)Enum.Parse(typeof(ReadStatus), strStatus);
                }
                return ReadStatus.Unread;
            }
            set
            {
                // Writes the enum's underlying integer as text, for example a member whose value
                // is 1 is stored as "1", not its name.
                StatusProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }
        public MsgType MsgType
        {
            get
            {
                string strStatus = ((string)MsgTypeProperty.GetValue(this.DataEntity));
                if (!string.IsNullOrWhiteSpace(strStatus))
                {
                    // Same storage rule as Status: numeric text or a member name parses, and blank
                    // text reads as CommonMessage.
                    return (MsgType)Enum.Parse(typeof(MsgType), strStatus);
                }
                return MsgType.CommonMessage;
            }
            set
            {
                // Stored in the same numeric-text form as Status, which the getter above parses
                // back.
                MsgTypeProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }


        [SimpleProperty]
        public string ObjectTypeId
        {
            get
            {
                return (string)ObjectTypeIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                ObjectTypeIdProperty.SetValue(this.DataEntity, value);
            }
        }

        [SimpleProperty]
        public string KeyValue
        {
            get
            {
                return (string)KeyValueProperty.GetValue(this.DataEntity);
            }
            set
            {
                KeyValueProperty.SetValue(this.DataEntity, value);
            }
        }
        public string FFileUpdate
        {
            get
            {
                return (string)FileUpdateProperty.GetValue(this.DataEntity);
            }
            set
            {
                FileUpdateProperty.SetValue(this.DataEntity, value);
            }
        }

        /// <summary>
        /// A plain auto-property, not backed by DataEntity or any registered property, so it lives
        /// only on this wrapper instance and is carried over only by Clone.
        /// </summary>
        public string ContentClob { get; set; }

        public DynamicObjectViewCollection<ReceiverEntity> Receivers
        {
            get
            {
                // If the stored value is not a DynamicObjectCollection, the as-cast passes null to
                // the collection wrapper.
                _ReceiverIdList = _ReceiverIdList ?? new DynamicObjectViewCollection<ReceiverEntity>(ReceiverIdListProperty.GetValue(this.DataEntity) as DynamicObjectCollection);
                return _ReceiverIdList;
            }
        }

        public string ReceiversIdList
        {
            get
            {
                // Builds a comma-separated id list: receivers with ids 5 and 9 give "5,9", and an
                // empty collection gives "". Every row must have its Receiver loaded, since u.Id
                // is read without a null check.
                string RecId = "";
                IEnumerable<MsgUser> recUsers = Receivers.Select(u => u.Receiver);
                foreach (var u in recUsers)
                {
                    if (RecId == "")
                    {
                        RecId = RecId + u.Id;
                    }
                    else
                    {
                        RecId = RecId + "," + u.Id;
                    }
                }
                return RecId;
            }
        }

        public string ReceiversDisplayList
        {
            get
            {
                // Unlike ReceiversIdList, this skips null rows, rows without a Receiver and blank
                // names; names "A", null, "B" give "A,B".
                List<string> names = Receivers
                    .Where(u => u != null && u.Receiver != null)
                    .Select(item => item.Receiver.Name)
                    .Where(n => !string.IsNullOrEmpty(n))
                    .ToList();

                string receiverNames = string.Join(",", names);

                return receiverNames;
            }
        }

        /// <summary>
        /// Stored display text kept separately from the computed ReceiversDisplayList; nothing in
        /// this class keeps the two in step.
        /// </summary>
        public string ReceiversDisp
        {
            get
            {
                return (string)ReceiversDispProperty.GetValue(this.DataEntity);
            }
            set
            {
                ReceiversDispProperty.SetValue(this.DataEntity, value);
            }
        }

        IEnumerable<MsgUser> IMessageSendInfo<MsgUser>.Receivers
        {
            get
            {
                // ToList materializes the users at call time, so the returned sequence does not
                // follow later changes to Receivers.
                return Receivers.Select(r => r.Receiver).ToList();
            }
        }

        public object Clone()
        {
            // Values pass through the getters and setters, so Status and MsgType are reparsed and
            // rewritten as numeric text, and unset CreateTime or CompletedTime throws while
            // cloning. Receiver rows are not copied.
            var message = new MessageSend(new DynamicObject(MessageSendType))
            {
                MessageId = this.MessageId,
                MsgType = this.MsgType,
                Status = this.Status,
                SenderId = this.SenderId,
                CompletedTime = this.CompletedTime,
                Content = this.Content,
                CreateTime = this.CreateTime,
                Title = this.Title,
                ObjectTypeId = this.ObjectTypeId,
                KeyValue = this.KeyValue,
                ReceiversDisp = this.ReceiversDisp,
                FFileUpdate = this.FFileUpdate,
                ContentClob = this.ContentClob
            };
            return message;
        }

        /// <summary>
        /// One receiver row of a message. The Receiver and Message links are complex properties
        /// carrying DbIgnoreAttribute, while the receiver id, message id and PkId are simple
        /// properties with column aliases, so the setters below copy each linked object's id into
        /// those id columns.
        /// </summary>
        public class ReceiverEntity : DynamicObjectView4Model
        {
            public static readonly DynamicProperty ReceiverProperty = ReceiverEntityType.RegisterComplexProperty("RECEIVERS", MsgUser.UserType,false, new DbIgnoreAttribute());

            public static readonly DynamicProperty RECEIVERID_IdProperty = ReceiverEntityType.RegisterSimpleProperty("RECEIVERS_Id", typeof(long), null, false, new SimplePropertyAttribute
            { Alias = "FRECEIVERID" });

            public static readonly DynamicProperty MessageIDProperty = ReceiverEntityType.RegisterSimpleProperty("MessageId", typeof(string), null, false, new SimplePropertyAttribute
            { Alias = "FMessageId" });

            public static readonly DynamicProperty MessageSendProperty = ReceiverEntityType.RegisterComplexProperty("Message", MessageSend.MessageSendType, false, new DbIgnoreAttribute());

            public static readonly DynamicProperty PkIdProperty = ReceiverEntityType.RegisterSimpleProperty("PkId", typeof(string), null, false, new SimplePropertyAttribute(true)
            { Alias = "FPkId"});
            public ReceiverEntity(DynamicObject obj) : base(obj) { }

            public ReceiverEntity(IDynamicFormModel model, DynamicObject dataEntity) : base(model, dataEntity)
            {
            }

            public static implicit operator ReceiverEntity(DynamicObject obj)
            {
                // Returns null for a null object rather than a wrapper around null.
                return obj == null ? null : new ReceiverEntity(obj);
            }

            public MsgUser Receiver
            {
                get
                {
                    // Reads the linked DynamicObject and converts it through MsgUser's implicit
                    // conversion from DynamicObject.
                    return (MsgUser)(DynamicObject)ReceiverProperty.GetValue(this.DataEntity);
                }
                set
                {
                    ReceiverProperty.SetValue(this.DataEntity, value == null ? null : value.DataEntity);
                    // Keeps the id column in step with the linked user. Setting null clears the
                    // link but leaves the previous id in place.
                    if (value != null) Recevier_Id = value.Id;
                }
            }

            public long Recevier_Id
            {
                get
                {
                    // Unboxing to long throws if the id was never set, so Receiver or Recevier_Id
                    // must be assigned before this is read.
                    return (long)RECEIVERID_IdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    RECEIVERID_IdProperty.SetValue(this.DataEntity, value);
                }
            }

            public string MessageId
            {
                get
                {
                    return (string)MessageIDProperty.GetValue(this.DataEntity);
                }
                set
                {
                    MessageIDProperty.SetValue(this.DataEntity, value);
                }
            }

            public MessageSend MessageSend
            {
                get
                {
                    // The inner DynamicObject cast selects MessageSend's implicit conversion, so a
                    // missing link yields a MessageSend wrapping null rather than null.
                    return (MessageSend)(DynamicObject)MessageSendProperty.GetValue(this.DataEntity);
                }
                set
                {
                    MessageSendProperty.SetValue(this.DataEntity, value == null ? null : value.DataEntity);
                    // Mirrors the Receiver setter: the message id column follows the linked
                    // message, and assigning null leaves the old MessageId untouched.
                    if (value != null) MessageId = value.MessageId;
                }
            }

            public string PkId
            {
                get
                {
                    return (string)PkIdProperty.GetValue(this.DataEntity);
                }
                set
                {
                    PkIdProperty.SetValue(this.DataEntity, value);
                }
            }
        }
    }
}
