/*
 * Typed view over a DynamicObject of the "ApprovalItemHis" entity type, aliased to
 * T_WF_APPROVALITEMHIS. Its columns and conversions match NotePrintApprovalItem, but it is
 * registered against its own type. It has no Receiver accessor; only ReceiverName reaches into the
 * nested receiver object. As in that class, a static constructor registers the descriptors once
 * and all instances read and write through them.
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
    public class NotePrintApprovalItemHis : DynamicObjectView
    {
        #region Register

        /// <summary>
        /// The type new instances are created from; its descriptors are separate objects from
        /// NotePrintApprovalItem's, so neither class's properties can be used on the other's
        /// entities.
        /// </summary>
        public static readonly DynamicObjectType ApprovalItemHisType;

        /// <summary>
        /// Shared by every instance and assigned only in the static constructor; each accessor
        /// passes its own DataEntity to these.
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

        public NotePrintApprovalItemHis(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Creates an empty entity of ApprovalItemHisType.
        /// </summary>
        public NotePrintApprovalItemHis()
            : this(new DynamicObject(ApprovalItemHisType))
        {
        }

        /// <summary>
        /// Wraps the given object without checking its type, so a NotePrintApprovalItem entity can
        /// be converted here while its values stay registered under the other type's descriptors.
        /// </summary>
        public static implicit operator NotePrintApprovalItemHis(DynamicObject obj)
        {
            return new NotePrintApprovalItemHis(obj);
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
        /// Unboxing cast: a null stored value throws NullReferenceException.
        /// </summary>
        public DateTime CompletedTime
        {
            get { return (DateTime)CompletedTimeProperty.GetValue(DataEntity); }
            set { CompletedTimeProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// Stored as the enum's integer in text form, for example "2"; the getter throws if the
        /// value is null or not numeric.
        /// </summary>
        public ApprovalItemStatus Status
        {
            get { return (ApprovalItemStatus)int.Parse(StatusProperty.GetValue(DataEntity).ToString()); }
            set { StatusProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        /// Read-only through this view.
        /// </summary>
        public string ActionResult
        {
            get { return (string)ActionResultProperty.GetValue(DataEntity); }
        }

        /// <summary>
        /// Also an unboxing cast, so the value must be present before it is read.
        /// </summary>
        public long ReceiverId
        {
            get { return (long)ReceiverIdProperty.GetValue(DataEntity); }
            set { ReceiverIdProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// Empty string when the nested receiver object is missing; otherwise the name is read
        /// through a temporary NotePrintReceiver view.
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

        public string Disposition
        {
            get { return (string)DispositionProperty.GetValue(DataEntity); }
            set { DispositionProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// Holds a LocaleValue because the property is registered through LocaleHelper rather than
        /// as a simple string.
        /// </summary>
        public LocaleValue ResultName
        {
            get { return (LocaleValue)ResultNameProperty.GetValue(DataEntity); }
            set { ResultNameProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// A reference cast, so an unset value simply comes back as null.
        /// </summary>
        public Byte[] MobileEsignature
        {
            get { return (Byte[])MobileEsignatureProperty.GetValue(DataEntity); }
            set { MobileEsignatureProperty.SetValue(DataEntity, value); }
        }

        /// <summary>
        /// Runs before the first instance or static member is used, so the descriptors are ready
        /// before any accessor runs.
        /// </summary>
        static NotePrintApprovalItemHis()
        {
            #region T Object

            ApprovalItemHisType = new DynamicObjectType("ApprovalItemHis", null, null, default(DataEntityTypeFlag),
                new DataEntityTypeAttribute { Alias = "T_WF_APPROVALITEMHIS" });

            // Primary key column FApprovalItemId.
            ApprovalItemIdProperty = ApprovalItemHisType.RegisterSimpleProperty("ApprovalItemId", typeof(string), null, false,
               new SimplePropertyAttribute(true) { Alias = "FApprovalItemId", PrimaryKey = true });

            ApprovalAssignIdProperty = ApprovalItemHisType.RegisterSimpleProperty("ApprovalAssignId", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FApprovalAssignId" });

            CompletedTimeProperty = ApprovalItemHisType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false,
                new SimplePropertyAttribute() { Alias = "FCompletedTime" });

            StatusProperty = ApprovalItemHisType.RegisterSimpleProperty("Status", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FStatus" });

            ActionResultProperty = ApprovalItemHisType.RegisterSimpleProperty("ActionResult", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FActionResult" });

            // The reference attribute points at the "Receiver" complex property, so this stored
            // key and the nested object describe the same receiver.
            ReceiverIdProperty = ApprovalItemHisType.RegisterSimpleProperty(
                "ReceiverId",
                typeof(long),
                null,
                false,
                new SimplePropertyAttribute() { Alias = "FReceiverId" },
                new ReferenceAttribute("Receiver") { ReferenceObjectProperty = "Receiver" }
                );

            // Shares the FReceiverId alias with ReceiverId and is marked DbIgnore; using
            // NotePrintReceiver.ReceiverType here forces that class's static initialisation first.
            ReceiverProperty = ApprovalItemHisType.RegisterComplexProperty(
                "Receiver",
                NotePrintReceiver.ReceiverType,
                false,
                new DbIgnoreAttribute(),
                new SimplePropertyAttribute() { Alias = "FReceiverId" }
                );

            DispositionProperty = ApprovalItemHisType.RegisterSimpleProperty("Disposition", typeof(string), null, false,
                new SimplePropertyAttribute() { Alias = "FDisposition" });

            ResultNameProperty = LocaleHelper.RegisterLocaleProperty(ApprovalItemHisType, "ResultName", typeof(string),
                new object[] { new SimplePropertyAttribute() { Alias = "FResultName" } }, typeof(string));

            MobileEsignatureProperty = ApprovalItemHisType.RegisterSimpleProperty("MobileEsignature", typeof(Byte[]), null, false,
                new SimplePropertyAttribute() { Alias = "FMobileEsignature" }); 
            #endregion


        }
    }
}
