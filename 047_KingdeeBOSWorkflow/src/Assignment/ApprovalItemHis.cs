/*
 * Wraps a DynamicObject as an approval-item history record and exposes its fields as typed
 * properties. The static constructor builds one shared DynamicObjectType named "ApprovalItemHis"
 * with the table alias T_WF_APPROVALITEMHIS, registers each column on it, and keeps the returned
 * DynamicProperty handles in static fields. Every column-backed property reads and writes the
 * wrapped object through these handles, so the type must be fully registered before any instance
 * is built. Enum properties are stored as the string form of their integer value and parsed back
 * on read. The ActionResult setter also fills ResultName from the Actions list.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Workflow.Assignment
{
    public class ApprovalItemHis : ApprovalItem
    {
        /// <summary>
        /// Shared schema for every instance; the parameterless constructor creates new
        /// DynamicObjects from it.
        /// </summary>
        public static readonly Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType ApprovalItemType;
        public static readonly DynamicProperty ApprovalItemIdProperty;
        public static readonly DynamicProperty ApprovalAssignIdProperty;
        public static readonly DynamicProperty OpenTimeProperty;
        public static readonly DynamicProperty CompletedTimeProperty;
        public static readonly DynamicProperty ReadStatusProperty;
        public static readonly DynamicProperty StatusProperty;
        public static readonly DynamicProperty ActionResultProperty;
        public static readonly DynamicProperty ActionResultTypeProperty;
        public static readonly DynamicProperty ReceiverIdProperty;
        public static readonly DynamicProperty ReceiverPostIdProperty;
        public static readonly DynamicProperty DispositionProperty;
        public static readonly DynamicProperty ResultNameProperty;
        public static readonly DynamicProperty AutomaticProperty;
        public static readonly DynamicProperty OpinionIdProperty;
        public static readonly DynamicProperty ClientTypeProperty;
        public static readonly DynamicProperty DeviceIdProperty;



        /// <summary>
        /// Hands the DynamicObject to the ApprovalItem base; the properties below reach it through
        /// DataEntity.
        /// </summary>
        public ApprovalItemHis(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// The static constructor runs before this call, so ApprovalItemType is already registered
        /// when the new DynamicObject is created from it.
        /// </summary>
        public ApprovalItemHis() : this(new DynamicObject(ApprovalItemType))
        {
        }

        /// <summary>
        /// Each conversion builds a new wrapper around the given DynamicObject through the
        /// one-argument constructor.
        /// </summary>
        public static implicit operator ApprovalItemHis(DynamicObject obj)
        {
            return new ApprovalItemHis(obj);
        }

        /// <summary>
        /// The static readonly fields can only be assigned here, and the order matters:
        /// ApprovalItemType must exist before any property is registered on it.
        /// </summary>
        static ApprovalItemHis()
        {
            ApprovalItemType = new Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType("ApprovalItemHis", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute
            {
                Alias = "T_WF_APPROVALITEMHIS"
            });
            // The only property registered with PrimaryKey set, which makes FApprovalItemId the
            // key column of the record.
            ApprovalItemIdProperty = ApprovalItemType.RegisterSimpleProperty("ApprovalItemId", typeof(string), null, false, new SimplePropertyAttribute(true)
            {
                Alias = "FApprovalItemId",
                PrimaryKey = true
            });
            ApprovalAssignIdProperty = ApprovalItemType.RegisterSimpleProperty("ApprovalAssignId", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FApprovalAssignId"
            });
            OpenTimeProperty = ApprovalItemType.RegisterSimpleProperty("OpenTime", typeof(DateTime), null, false, new SimplePropertyAttribute
            {
                Alias = "FOpenTime"
            });
            CompletedTimeProperty = ApprovalItemType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false, new SimplePropertyAttribute
            {
                Alias = "FCompletedTime"
            });
            ReadStatusProperty = ApprovalItemType.RegisterSimpleProperty("ReadStatus", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FReadStatus"
            });

            StatusProperty = ApprovalItemType.RegisterSimpleProperty("Status", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FStatus"
            });
            ActionResultProperty = ApprovalItemType.RegisterSimpleProperty("ActionResult", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FActionResult"
            });
            ActionResultTypeProperty = ApprovalItemType.RegisterSimpleProperty("ActionResultType", typeof(int), null, false, new SimplePropertyAttribute
            {
                Alias = "FActionResultType"
            });
            ReceiverIdProperty = ApprovalItemType.RegisterSimpleProperty("ReceiverId", typeof(long), null, false, new SimplePropertyAttribute
            {
                Alias = "FReceiverId"
            });
            // Registered as long? so that a missing post can be held as null, unlike ReceiverId.
            ReceiverPostIdProperty = ApprovalItemType.RegisterSimpleProperty("ReceiverPostId", typeof(long?), null, false, new SimplePropertyAttribute
            {
                Alias = "FReceiverPostId"
            });
            DispositionProperty = ApprovalItemType.RegisterSimpleProperty("Disposition", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FDisposition"
            });
            // Registered through LocaleHelper instead of RegisterSimpleProperty, so the ResultName
            // property reads and writes a LocaleValue rather than a plain string.
            ResultNameProperty = LocaleHelper.RegisterLocaleProperty(ApprovalItemType, "ResultName", typeof(string), new object[]
            {
                new SimplePropertyAttribute
                {
                    Alias = "FResultName"
                }
            }, typeof(string));
            // A bool property stored in a one-character fixed-length column.
            AutomaticProperty = ApprovalItemType.RegisterSimpleProperty("Automatic", typeof(bool), null, false, new SimplePropertyAttribute
            {
                Alias = "FAutomatic",
                DbType = System.Data.DbType.StringFixedLength,
                Size = 1
            });
            OpinionIdProperty = ApprovalItemType.RegisterSimpleProperty("OpinionId", typeof(long), null, false, new SimplePropertyAttribute
            {
                Alias = "FOpinionId"
            });
            ClientTypeProperty = ApprovalItemType.RegisterSimpleProperty("ClientType", typeof(short), null, false, new SimplePropertyAttribute
            {
                Alias = "FClientType"
            });

            DeviceIdProperty = ApprovalItemType.RegisterSimpleProperty("DeviceId", typeof(string), null, false, new SimplePropertyAttribute
            {
                Alias = "FDeviceId"
            });
        }

        public string ApprovalItemId
        {
            get { return (string)ApprovalItemIdProperty.GetValueFast(DataEntity); }
            set { ApprovalItemIdProperty.SetValueFast(DataEntity, value); }
        }

        public string ApprovalAssignId
        {
            get { return (string)ApprovalAssignIdProperty.GetValueFast(DataEntity); }
            set { ApprovalAssignIdProperty.SetValueFast(DataEntity, value); }
        }

        public DateTime OpenTime
        {
            get { return (DateTime)OpenTimeProperty.GetValueFast(DataEntity); }
            set { OpenTimeProperty.SetValueFast(DataEntity, value); }
        }

        public DateTime CompletedTime
        {
            get { return (DateTime)CompletedTimeProperty.GetValueFast(DataEntity); }
            set { CompletedTimeProperty.SetValueFast(DataEntity, value); }
        }

        /// <summary>
        /// Stored as the enum's integer in string form. Setting a ReadStatus whose integer is 1
        /// stores "1", and the getter parses "1" back to that member. A stored value that is not an
        /// integer string makes int.Parse throw.
        /// </summary>
        public ReadStatus ReadStatus
        {
            get { return (ReadStatus)int.Parse(ReadStatusProperty.GetValueFast(DataEntity).ToString()); }
            set { ReadStatusProperty.SetValueFast(DataEntity, ((int)value).ToString()); }
        }

        /// <summary>
        /// Uses the same integer-string encoding as ReadStatus.
        /// </summary>
        public ApprovalItemStatus Status
        {
            get { return (ApprovalItemStatus)int.Parse(StatusProperty.GetValueFast(DataEntity).ToString()); }
            set { StatusProperty.SetValueFast(DataEntity, ((int)value).ToString()); }
        }

        public string ActionResult
        {
            get
            {
                return (string)ActionResultProperty.GetValueFast(DataEntity);
            }
            // Before storing the code, looks it up in Actions when that list has entries. The
            // match compares Id and value after ToUpperInvariant, so "agree" and "AGREE" find the
            // same action. ResultName then takes that action's Name. When Actions is null or
            // empty, only the code is stored and ResultName is left as it was.
            set
            {
                if (Actions != null && Actions.Count > 0)
                {
                    var assign = Actions.FirstOrDefault(c => c.Id.ToUpperInvariant() == value.ToUpperInvariant());
                    ResultName = assign.Name;
                }
                ActionResultProperty.SetValueFast(DataEntity, value);
            }
        }

        /// <summary>
        /// Goes through GetValue and SetValue instead of the Fast accessors used elsewhere. The
        /// value is still read back by parsing its ToString text as an integer.
        /// </summary>
        public AssignResultApprovalType ActionResultType
        {
            get { return (AssignResultApprovalType)int.Parse(ActionResultTypeProperty.GetValue(DataEntity).ToString()); }
            set { ActionResultTypeProperty.SetValue(DataEntity, ((int)value).ToString()); }
        }

        public long ReceiverId
        {
            get { return (long)ReceiverIdProperty.GetValueFast(DataEntity); }
            set { ReceiverIdProperty.SetValueFast(DataEntity, value); }
        }
        public long? ReceiverPostId
        {
            get { return (long?)ReceiverPostIdProperty.GetValueFast(DataEntity); }
            set { ReceiverPostIdProperty.SetValueFast(DataEntity, value); }
        }

        public string Disposition
        {
            get { return (string)DispositionProperty.GetValueFast(DataEntity); }
            set { DispositionProperty.SetValueFast(DataEntity, value); }
        }

        /// <summary>
        /// Its setter is also called by the ActionResult setter, so assigning ActionResult can
        /// overwrite a name set here.
        /// </summary>
        public LocaleValue ResultName
        {
            get { return (LocaleValue)ResultNameProperty.GetValueFast(DataEntity); }
            set { ResultNameProperty.SetValueFast(DataEntity, value); }
        }

        public bool Automatic
        {
            get { return (bool)AutomaticProperty.GetValueFast(DataEntity); }
            set { AutomaticProperty.SetValueFast(DataEntity, value); }
        }

        public long OpinionId
        {
            get { return (long)OpinionIdProperty.GetValueFast(DataEntity); }
            set { OpinionIdProperty.SetValueFast(DataEntity, value); }
        }

        public short ClientType
        {
            get { return (short)ClientTypeProperty.GetValueFast(DataEntity); }
            set { ClientTypeProperty.SetValueFast(DataEntity, value); }
        }

        /// <summary>
        /// Not registered on ApprovalItemType, so it is not part of the DynamicObject. The
        /// ActionResult setter looks codes up in it to resolve result names.
        /// </summary>
        public AssignResultCollection Actions { get; set; }
        
        /// <summary>
        /// A plain property held on the wrapper only and not part of the DynamicObject.
        /// </summary>
        public AssignResult AssignResult { get; set; }
        /// <summary>
        /// The last registered column, read and written through DeviceIdProperty.
        /// </summary>
        public string DeviceId
        {
            get { return (string)DeviceIdProperty.GetValueFast(DataEntity); }
            set { DeviceIdProperty.SetValueFast(DataEntity, value); }
        }
        /// <summary>
        /// 接收者对应的审批对象ID
        /// </summary>
        public string AssignId { get; set; }
        /// <summary>
        /// Held on the wrapper only. It is kept separate from the DataEntity that the column-backed
        /// properties use.
        /// </summary>
        public DynamicObject ObjData { get; set; }

    }
}
