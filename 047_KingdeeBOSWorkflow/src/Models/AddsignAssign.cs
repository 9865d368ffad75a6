/*
 * Exposes an add-sign assignment record as typed properties over a DynamicObject, whose schema is
 * registered once in the static constructor and mapped to table T_WF_AddsignAssign. Each stored
 * property's getter and setter goes through a static DynamicProperty against base.DataEntity, so
 * the view has no fields of its own for those values. Three enum-valued members are kept as
 * integers and converted through their string form, and receiver rows sit in a child collection
 * that is wrapped lazily. The three object-reference properties at the end are plain members of
 * the view and are not part of the registered schema.
 */
namespace Kingdee.BOS.Workflow.Models
{
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Workflow.Assignment;
    using Kingdee.BOS.Workflow.Models.EnumStatus;
    using System;
    using System.Data;

    public class AddsignAssign : DynamicObjectView
    {
        /// <summary>
        /// Schema shared by all instances. It is built in the static constructor, which C# runs
        /// before any constructor or static member here is used, so the default constructor always
        /// sees it set.
        /// </summary>
        public static readonly DynamicObjectType AddsignAssignType;
        public static readonly DynamicProperty AddsignAssignIdProperty;
        public static readonly DynamicProperty AssignIdProperty;
        public static readonly DynamicProperty CreatorReceiverPidProperty;
        public static readonly DynamicProperty CreatorIdProperty;
        public static readonly DynamicProperty IsOriginProperty;
        public static readonly DynamicProperty NextAddsignAssignIdProperty;
        public static readonly DynamicProperty CreatorAddsignAssignIdProperty;
        public static readonly DynamicProperty AddsignTypeProperty;
        public static readonly DynamicProperty ApprovalModeProperty;
        public static readonly DynamicProperty StatusProperty;
        public static readonly DynamicProperty CreateTimeProperty;
        public static readonly DynamicProperty CompletedTimeProperty;
        public static readonly DynamicProperty AddsignReceiversProperty;
        public static readonly DynamicProperty AddsignDefIdProperty;
        /// <summary>
        /// Cached wrapper over the child collection, created on the first read of AddsignReceivers.
        /// </summary>
        private DynamicObjectViewCollection<AddsignReceiver> _addsignReceivers;

        /// <summary>
        /// Starts from a new entity of the registered type, so every setter writes into an
        /// AddsignAssignType object.
        /// </summary>
        public AddsignAssign()
            : this(new DynamicObject(AddsignAssignType))
        {
        }

        public AddsignAssign(DynamicObject obj)
            : base(obj)
        {
        }

        /// <summary>
        /// Lets a raw DynamicObject be used where an AddsignAssign is expected. Each conversion
        /// builds a new view, so two conversions of the same object do not share a cached receiver
        /// wrapper or the view-only references.
        /// </summary>
        public static implicit operator AddsignAssign(DynamicObject obj)
        {
            return new AddsignAssign(obj);
        }

        public long AddsignAssignId
        {
            get
            {
                // The cast unboxes, so the stored value must be a long, and a null stored value
                // makes it throw.
                return (long)AddsignAssignIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                AddsignAssignIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public string AssignId
        {
            get
            {
                return (string)AssignIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                AssignIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public string CreatorReceiverPid
        {
            get
            {
                return (string)CreatorReceiverPidProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreatorReceiverPidProperty.SetValue(base.DataEntity, value);
            }
        }

        public long CreatorId
        {
            get
            {
                return (long)CreatorIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreatorIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public bool IsOrigin
        {
            get
            {
                // Uses the fast accessors. The column is declared as a one-character fixed-length
                // string while the property type is bool, which leaves the conversion to the ORM
                // mapping.
                return (bool)IsOriginProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                IsOriginProperty.SetValueFast(base.DataEntity, value);
            }
        }

        public long NextAddsignAssignId
        {
            get
            {
                return (long)NextAddsignAssignIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                NextAddsignAssignIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public long CreatorAddsignAssignId
        {
            get
            {
                return (long)CreatorAddsignAssignIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreatorAddsignAssignIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public AddsignType AddsignType
        {
            get
            {
                // The property is registered as int but the setter stores text, so the getter goes
                // through ToString and int.Parse to accept either form. For example, an enum
                // member with underlying value 2 is written as "2" and read back as 2. A null
                // stored value throws at ToString.
                return (AddsignType)int.Parse(AddsignTypeProperty.GetValue(base.DataEntity).ToString());
            }
            set
            {
                // Writes the enum's integer value as a string, not as an int.
                AddsignTypeProperty.SetValue(base.DataEntity, ((int)value).ToString());
            }
        }

        public AddsignApprovalMode ApprovalMode
        {
            get
            {
                // Same round trip as AddsignType. A stored value that is not a whole number makes
                // int.Parse throw FormatException.
                return (AddsignApprovalMode)int.Parse(ApprovalModeProperty.GetValue(base.DataEntity).ToString());
            }
            set
            {
                ApprovalModeProperty.SetValue(base.DataEntity, ((int)value).ToString());
            }
        }

        public AddsignAssignStatus Status
        {
            get
            {
                // Same round trip. A number with no matching enum member still casts without
                // error, because C# enum casts do not check range.
                return (AddsignAssignStatus)int.Parse(StatusProperty.GetValue(base.DataEntity).ToString());
            }
            set
            {
                StatusProperty.SetValue(base.DataEntity, ((int)value).ToString());
            }
        }

        public DateTime CreateTime
        {
            get
            {
                return (DateTime)CreateTimeProperty.GetValue(base.DataEntity);
            }
            set
            {
                CreateTimeProperty.SetValue(base.DataEntity, value);
            }
        }

        public DateTime CompletedTime
        {
            get
            {
                // If the stored value is null, the unboxing cast throws rather than returning
                // DateTime.MinValue.
                return (DateTime)CompletedTimeProperty.GetValue(base.DataEntity);
            }
            set
            {
                CompletedTimeProperty.SetValue(base.DataEntity, value);
            }
        }

        public long AddsignDefId
        {
            get
            {
                return (long)AddsignDefIdProperty.GetValue(base.DataEntity);
            }
            set
            {
                AddsignDefIdProperty.SetValue(base.DataEntity, value);
            }
        }

        public DynamicObjectViewCollection<AddsignReceiver> AddsignReceivers
        {
            get
            {
                // Built from the collection held in DataEntity on the first read; later reads
                // return the same wrapper instance.
                if (this._addsignReceivers == null)
                {
                    this._addsignReceivers = new DynamicObjectViewCollection<AddsignReceiver>((DynamicObjectCollection)AddsignReceiversProperty.GetValue(base.DataEntity));
                }
                return this._addsignReceivers;
            }
        }

        /// <summary>
        /// Not registered on the type, so it is not kept in DataEntity and does not follow
        /// NextAddsignAssignId unless callers set both. A view made by the implicit conversion
        /// starts with it null.
        /// </summary>
        public AddsignAssign NextAddsignAssign { get; set; }

        /// <summary>
        /// Like NextAddsignAssign, this is view-only and starts null, and CreatorAddsignAssignId is
        /// not updated from it.
        /// </summary>
        public AddsignAssign CreatorAddsignAssign { get; set; }

        public Receiver CreatorReceiver { get; set; }

        static AddsignAssign()
        {
            // The aliases give the table and column names used by the ORM mapping.
            AddsignAssignType = new DynamicObjectType("AddsignAssign", null, null, 0, new object[] { new DataEntityTypeAttribute { Alias = "T_WF_AddsignAssign" } });
            // The id is registered as the primary key, column FAddsignAssignId.
            AddsignAssignIdProperty = AddsignAssignType.RegisterSimpleProperty("AddsignAssignId", typeof(long), null, false, new object[] { new SimplePropertyAttribute(true) { Alias = "FAddsignAssignId", PrimaryKey = true } });
            AssignIdProperty = AddsignAssignType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAssignId" } });
            CreatorReceiverPidProperty = AddsignAssignType.RegisterSimpleProperty("CreatorReceiverPid", typeof(string), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCreatorReceiverPid" } });
            CreatorIdProperty = AddsignAssignType.RegisterSimpleProperty("CreatorId", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCreatorId" } });
            IsOriginProperty = AddsignAssignType.RegisterSimpleProperty("IsOrigin", typeof(bool), null, false, new object[] { new SimplePropertyAttribute { Alias = "FIsOrigin", DbType = DbType.StringFixedLength, Size = 1 } });
            NextAddsignAssignIdProperty = AddsignAssignType.RegisterSimpleProperty("NextAddsignAssignId", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FNextAddsignAssignId" } });
            CreatorAddsignAssignIdProperty = AddsignAssignType.RegisterSimpleProperty("CreatorAddsignAssignId", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCreatorAddsignAssignId" } });
            // Registered as int, although the enum setters above write strings.
            AddsignTypeProperty = AddsignAssignType.RegisterSimpleProperty("AddsignType", typeof(int), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAddsignType" } });
            ApprovalModeProperty = AddsignAssignType.RegisterSimpleProperty("ApprovalMode", typeof(int), null, false, new object[] { new SimplePropertyAttribute { Alias = "FApprovalMode" } });
            StatusProperty = AddsignAssignType.RegisterSimpleProperty("Status", typeof(int), null, false, new object[] { new SimplePropertyAttribute { Alias = "FStatus" } });
            CreateTimeProperty = AddsignAssignType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCreateTime" } });
            CompletedTimeProperty = AddsignAssignType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false, new object[] { new SimplePropertyAttribute { Alias = "FCompletedTime" } });
            // Receiver rows form a child collection of AddsignReceiver's type and carry no column
            // alias here.
            AddsignReceiversProperty = AddsignAssignType.RegisterCollectionProperty("AddsignReceivers", AddsignReceiver.AddsignReceiverType, null, new object[0]);
            AddsignDefIdProperty = AddsignAssignType.RegisterSimpleProperty("AddsignDefId", typeof(long), null, false, new object[] { new SimplePropertyAttribute { Alias = "FAddsignDefId" } });
        }
    }
}
