/*
 * Typed view over one row of T_WF_AddsignReceiver, holding a receiver of an add-sign with its
 * status, result and times. A static constructor registers the table type and one DynamicProperty
 * per column, and each property reads or writes the wrapped DataEntity through those static
 * fields. A blank record comes from the parameterless constructor. An existing one is wrapped by
 * the DynamicObject constructor or the implicit conversion. The two enum-valued properties write
 * integer text and read back through int.Parse, while the id, number and DateTime properties use
 * direct casts.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;

namespace Kingdee.BOS.Workflow.Models
{
    public class AddsignReceiver : DynamicObjectView
    {
        public static readonly DynamicObjectType AddsignReceiverType;

        public static readonly DynamicProperty AddsignReceiverIdProperty;

        public static readonly DynamicProperty AssignIdProperty;

        public static readonly DynamicProperty AddsignAssignIdProperty;

        public static readonly DynamicProperty ApprovalItemIdProperty;

        public static readonly DynamicProperty AssignReceiverPidProperty;

        public static readonly DynamicProperty ReceiverIdProperty;

        public static readonly DynamicProperty StatusProperty;

        public static readonly DynamicProperty ActionResultProperty;

        public static readonly DynamicProperty ActionApprovalTypeProperty;

        public static readonly DynamicProperty CreateTimeProperty;

        public static readonly DynamicProperty CompletedTimeProperty;

        /// <summary>
        /// Builds a blank record of AddsignReceiverType; the static constructor has finished before
        /// any instance constructor runs, so the type is already set here.
        /// </summary>
        public AddsignReceiver()
          : this(new DynamicObject(AddsignReceiver.AddsignReceiverType))
        {
        }

        public AddsignReceiver(DynamicObject obj)
          : base(obj)
        {
        }

        /// <summary>
        /// Wraps a DynamicObject loaded by the ORM; each conversion creates a new view through the
        /// constructor below.
        /// </summary>
        public static implicit operator AddsignReceiver(DynamicObject obj)
        {
            return new AddsignReceiver(obj);
        }

        public long AddsignReceiverId
        {
            get
            {
                // Unboxing cast: the field must hold a boxed long, so a null or differently typed
                // value throws instead of giving 0.
                return (long)AddsignReceiver.AddsignReceiverIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                AddsignReceiver.AddsignReceiverIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public string AssignId
        {
            get
            {
                // AssignId is a string key while AddsignAssignId below is a long; each cast has to
                // match the type registered in the static constructor.
                return (string)AddsignReceiver.AssignIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                AddsignReceiver.AssignIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public long AddsignAssignId
        {
            get
            {
                return (long)AddsignReceiver.AddsignAssignIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                AddsignReceiver.AddsignAssignIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public string ApprovalItemId
        {
            get
            {
                return (string)AddsignReceiver.ApprovalItemIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                AddsignReceiver.ApprovalItemIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public string AssignReceiverPid
        {
            get
            {
                return (string)AddsignReceiver.AssignReceiverPidProperty.GetValue(this.DataEntity);
            }
            set
            {
                AddsignReceiver.AssignReceiverPidProperty.SetValue(this.DataEntity, value);
            }
        }

        public long ReceiverId
        {
            get
            {
                // Same long unboxing rule as AddsignReceiverId: the stored value must be exactly a
                // long.
                return (long)AddsignReceiver.ReceiverIdProperty.GetValue(this.DataEntity);
            }
            set
            {
                AddsignReceiver.ReceiverIdProperty.SetValue(this.DataEntity, value);
            }
        }

        public AddsignReceiverStatus Status
        {
            get
            {
                // Goes through ToString before int.Parse, so it gives the same enum whether the
                // field holds a boxed int 2 or the text "2"; a null field throws.
                return (AddsignReceiverStatus)int.Parse(AddsignReceiver.StatusProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                // Writes the enum's integer as decimal text, so a member whose value is 2 is
                // stored as "2".
                AddsignReceiver.StatusProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }

        public AssignResultApprovalType ActionApprovalType
        {
            get
            {
                // Same read path as Status: ToString then int.Parse, throwing on a null or
                // non-numeric value.
                return (AssignResultApprovalType)int.Parse(AddsignReceiver.ActionApprovalTypeProperty.GetValue(this.DataEntity).ToString());
            }
            set
            {
                // Stores the enum's integer as text, mirroring the Status setter.
                AddsignReceiver.ActionApprovalTypeProperty.SetValue(this.DataEntity, ((int)value).ToString());
            }
        }

        public string ActionResult
        {
            get
            {
                return (string)AddsignReceiver.ActionResultProperty.GetValue(this.DataEntity);
            }
            set
            {
                AddsignReceiver.ActionResultProperty.SetValue(this.DataEntity, value);
            }
        }

        public DateTime CreateTime
        {
            get
            {
                // DateTime unboxing: the field must hold a DateTime, and a null value makes the
                // cast throw.
                return (DateTime)AddsignReceiver.CreateTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                AddsignReceiver.CreateTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        public DateTime CompletedTime
        {
            get
            {
                // The property is a non-nullable DateTime, so a record with no completion time
                // stored cannot be read through it without throwing.
                return (DateTime)AddsignReceiver.CompletedTimeProperty.GetValue(this.DataEntity);
            }
            set
            {
                AddsignReceiver.CompletedTimeProperty.SetValue(this.DataEntity, value);
            }
        }

        static AddsignReceiver()
        {
            // Runs once, before the first use of the type. Each RegisterSimpleProperty call binds
            // a property name and CLR type to a column alias in this table.
            AddsignReceiverType = new DynamicObjectType("AddsignReceiver", null, null, 0, new object[]
            {
                new DataEntityTypeAttribute() { Alias = "T_WF_AddsignReceiver" }
            });
            // The primary key, typed long, on column FAddsignReceiverId.
            AddsignReceiverIdProperty = AddsignReceiverType.RegisterSimpleProperty("AddsignReceiverId", typeof(long), null, false, new object[]
            {
                new SimplePropertyAttribute(true) { Alias = "FAddsignReceiverId", PrimaryKey = true }
            });
            AssignIdProperty = AddsignReceiverType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FAssignId" }
            });
            AddsignAssignIdProperty = AddsignReceiverType.RegisterSimpleProperty("AddsignAssignId", typeof(long), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FAddsignAssignId" }
            });
            ApprovalItemIdProperty = AddsignReceiverType.RegisterSimpleProperty("ApprovalItemId", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FApprovalItemId" }
            });
            AssignReceiverPidProperty = AddsignReceiverType.RegisterSimpleProperty("AssignReceiverPid", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FAssignReceiverPid" }
            });
            ReceiverIdProperty = AddsignReceiverType.RegisterSimpleProperty("ReceiverId", typeof(long), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FReceiverId" }
            });
            // Registered as int; the Status accessors work with both a boxed int and digit text on
            // read, but write text.
            StatusProperty = AddsignReceiverType.RegisterSimpleProperty("Status", typeof(int), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FStatus" }
            });
            ActionResultProperty = AddsignReceiverType.RegisterSimpleProperty("ActionResult", typeof(string), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FActionResult" }
            });
            ActionApprovalTypeProperty = AddsignReceiverType.RegisterSimpleProperty("ActionApprovalType", typeof(int), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FActionApprovalType" }
            });
            CreateTimeProperty = AddsignReceiverType.RegisterSimpleProperty("CreateTime", typeof(DateTime), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FCreateTime" }
            });
            CompletedTimeProperty = AddsignReceiverType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false, new object[]
            {
                new SimplePropertyAttribute() { Alias = "FCompletedTime" }
            });
        }
    }
}
