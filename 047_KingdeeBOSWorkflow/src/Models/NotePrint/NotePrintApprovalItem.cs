/*
 * Typed view over a DynamicObject that holds one approval item for note printing. A static
 * constructor builds the "ApprovalItem" entity type, aliased to T_WF_APPROVALITEM, and registers
 * one property descriptor per column. Every accessor reads or writes its value in the wrapped
 * DataEntity through those shared descriptors. The receiver is modelled twice: ReceiverId is the
 * stored key, and Receiver is a nested NotePrintReceiver object linked to that key by a reference
 * attribute.
 */
using System;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using LocaleValue = Kingdee.BOS.LocaleValue;

namespace Kingdee.BOS.Workflow.Models.NotePrint
{
    [Serializable]
    [DataEntityType]
    public class NotePrintApprovalItem : DynamicObjectView
    {
        #region Register

        /// <summary>
        /// The entity type the parameterless constructor instantiates; the static descriptors below
        /// belong to it, so a wrapped object should be of this type for the accessors to find their
        /// values.
        /// </summary>
        public static readonly DynamicObjectType ApprovalItemType;

        /// <summary>
        /// Each descriptor is created once in the static constructor and shared by every instance;
        /// an instance only supplies the DataEntity it reads from and writes to.
        /// </summary>
        public static readonly DynamicProperty ApprovalItemIdProperty;
        public static readonly DynamicProperty ApprovalAssignIdProperty;
        public static readonly DynamicProperty CompletedTimeProperty;
        public static readonly DynamicProperty StatusProperty;
        public static readonly DynamicProperty ActionResultProperty;
        public static readonly DynamicProperty ReceiverIdProperty;
        public static readonly DynamicProperty ReceiverProperty;
        public static readonly DynamicProperty DispositionProperty;
        public static readonly DynamicProperty ResultNameProperty;
        public static readonly DynamicProperty MobileEsignatureProperty;
        #endregion

        #region Constructor

        public NotePrintApprovalItem(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Starts from an empty object of ApprovalItemType; the static constructor has already run
        /// by the time this executes, so the type is never null here.
        /// </summary>
        public NotePrintApprovalItem()
            : this(new DynamicObject(ApprovalItemType))
        {
        }

        /// <summary>
        /// Wraps any DynamicObject as it is, without checking that its type is ApprovalItemType.
        /// </summary>
        public static implicit operator NotePrintApprovalItem(DynamicObject obj)
        {
            return new NotePrintApprovalItem(obj);
        }

        #endregion

        public string ApprovalItemId
        {
            get { return (string)ApprovalItemIdProperty.GetValue(DataEntity); }
            set { ApprovalItemIdProperty.SetValue(DataEntity, value); }
        }

        public string ApprovalAssignId
        {
            get { return (string)ApprovalAssignIdProperty.GetValue(DataEntity); }
            set { ApprovalAssignIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// Unboxing cast: a null stored value throws NullReferenceException rather than giving
        /// DateTime.MinValue.
        /// </summary>
        public DateTime CompletedTime
        {
            get { return (DateTime)CompletedTimeProperty.GetValue(DataEntity); }
            set { CompletedTimeProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// The column is registered as a string, so the setter writes the enum's integer as text
        /// and the getter parses it back (an enum member with value 3 is stored as "3"); a null
        /// value throws on ToString and non-numeric text throws FormatException.
        /// </summary>
        public ApprovalItemStatus Status
        {
            get { return (ApprovalItemStatus)int.Parse(StatusProperty.GetValue(DataEntity).ToString()); }
            set { StatusProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        /// No setter here, so this value can only be changed through the DynamicObject or the
        /// descriptor directly.
        /// </summary>
        public string ActionResult
        {
            get { return (string)ActionResultProperty.GetValue(DataEntity); }
        }

        public long ReceiverId
        {
            get { return (long)ReceiverIdProperty.GetValue(DataEntity); }
            set { ReceiverIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// Returns an empty string, not null, when the nested receiver object is absent, so callers
        /// can print it without a null check.
        /// </summary>
        public string ReceiverName
        {
            get
            {
                var receiverObj = ReceiverProperty.GetValue(DataEntity) as DynamicObject;
                if (receiverObj == null)
                {
                    return string.Empty;
                }
                NotePrintReceiver receiver = new NotePrintReceiver(receiverObj);
                return receiver.ReceiverName;
            }
        }

        /// <summary>
        /// Returns null when no receiver object is present; otherwise it builds a new
        /// NotePrintReceiver view over the nested object on every call.
        /// </summary>
        public NotePrintReceiver Receiver
        {
            get
            {
                var receiverObj = ReceiverProperty.GetValue(DataEntity) as DynamicObject;
                if (receiverObj == null)
                {
                    return null;
                }
                NotePrintReceiver receiver = new NotePrintReceiver(receiverObj);

                return receiver;
            }
        }

        public string Disposition
        {
            get { return (string)DispositionProperty.GetValue(DataEntity); }
            set { DispositionProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// Registered through LocaleHelper as a locale property, so the stored value is a
        /// LocaleValue and not a plain string.
        /// </summary>
        public LocaleValue ResultName
        {
            get { return (LocaleValue)ResultNameProperty.GetValue(DataEntity); }
            set { ResultNameProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// A null stored value comes back as null, unlike the DateTime and long casts above, which
        /// throw.
        /// </summary>
        public Byte[] MobileEsignature
        {
            get { return (Byte[])MobileEsignatureProperty.GetValue(DataEntity); }
            set { MobileEsignatureProperty.SetValue(DataEntity, value); }
        }

        static NotePrintApprovalItem()
        {
            #region T Object

            ApprovalItemType = new DynamicObjectType("ApprovalItem", null, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute { Alias = "T_WF_APPROVALITEM" });

            // The primary key of the entity, mapped to FApprovalItemId.
            ApprovalItemIdProperty = ApprovalItemType.RegisterSimpleProperty("ApprovalItemId", typeof(string), null, false,
               new SimplePropertyAttribute(true) { Alias = "FApprovalItemId", PrimaryKey = true });

            ApprovalAssignIdProperty = ApprovalItemType.RegisterSimpleProperty("ApprovalAssignId", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FApprovalAssignId" });

            CompletedTimeProperty = ApprovalItemType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false,
                new SimplePropertyAttribute() { Alias = "FCompletedTime" });

            StatusProperty = ApprovalItemType.RegisterSimpleProperty("Status", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FStatus" });

            ActionResultProperty = ApprovalItemType.RegisterSimpleProperty("ActionResult", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FActionResult" });

            // The ReferenceAttribute names "Receiver" as the property that holds the referenced
            // record, which ties this key to ReceiverProperty below.
            ReceiverIdProperty = ApprovalItemType.RegisterSimpleProperty(
                "ReceiverId",
                typeof(long),
                null,
                false,
                new SimplePropertyAttribute() { Alias = "FReceiverId" },
                new ReferenceAttribute("Receiver") { ReferenceObjectProperty = "Receiver" }
                );

            // Reading NotePrintReceiver.ReceiverType runs that class's static constructor first.
            // The property is marked DbIgnore and carries the same FReceiverId alias as
            // ReceiverId, making it the object side of that reference.
            ReceiverProperty = ApprovalItemType.RegisterComplexProperty(
                "Receiver",
                NotePrintReceiver.ReceiverType,
                false,
                new DbIgnoreAttribute(),
                new SimplePropertyAttribute() { Alias = "FReceiverId" }
                );

            DispositionProperty = ApprovalItemType.RegisterSimpleProperty("Disposition", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FDisposition" });

            ResultNameProperty = LocaleHelper.RegisterLocaleProperty(ApprovalItemType, "ResultName", typeof(string),
                new object[] { new SimplePropertyAttribute() { Alias = "FResultName" } }, typeof(string));

            MobileEsignatureProperty = ApprovalItemType.RegisterSimpleProperty("MobileEsignature", typeof(Byte[]), null, false,
                new SimplePropertyAttribute() { Alias = "FMobileEsignature" });
            #endregion


        }
    }
}
