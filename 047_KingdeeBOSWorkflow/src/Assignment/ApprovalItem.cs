/*
 * Presents one stored approval record of an assignment as a typed object over a DynamicObject
 * mapped to table T_WF_APPROVALITEM. The static constructor builds the DynamicObjectType once and
 * registers each persisted property with its column alias. The instance accessors read and write
 * the wrapped DataEntity through those shared static DynamicProperty handles. ReadStatus and
 * Status are kept as strings holding the enum's integer value and are parsed back on read. The
 * ActionResult setter uses Actions, so Actions must be filled before ActionResult is set if
 * ResultName is to follow it; Actions, AssignResult, AssignId and ObjData live only on the
 * wrapper.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Linq;

namespace Kingdee.BOS.Workflow.Assignment
{
    /// <summary>
    /// 审批项。一个任务分配项的处理环节。
    /// </summary>
    public class ApprovalItem : DynamicObjectView
    {
        #region ==元数据==

        /// <summary>
        /// Shared entity type for all approval items; the parameterless constructor creates its
        /// empty DynamicObject from this type, and each property handle below belongs to it.
        /// </summary>
        public static readonly DynamicObjectType ApprovalItemType;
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
        public static readonly DynamicProperty MobileEsignatureProperty;
        public static readonly DynamicProperty ResultNameProperty;
        public static readonly DynamicProperty AutomaticProperty;
        public static readonly DynamicProperty OpinionIdProperty;
        public static readonly DynamicProperty ClientTypeProperty;
        public static readonly DynamicProperty DeviceIdProperty;
        public static readonly DynamicProperty RejectReturnProperty;

        /// <summary>
        /// Runs once before the first use of ApprovalItem, so the type and its property handles
        /// exist before any instance accessor runs; the type must be created first because every
        /// registration is made on it.
        /// </summary>
        static ApprovalItem()
        {
            string importName = "ApprovalItem";
            DataEntityTypeFlag flag = DataEntityTypeFlag.None;
            // The DataEntityTypeAttribute alias ties the type to its database table, just as each
            // property's Alias ties it to a column.
            ApprovalItemType = new DynamicObjectType(importName, null, null, flag, new MetadataAttributeBase[]
            {
                new DataEntityTypeAttribute()
                {
                    Alias = "T_WF_APPROVALITEM"
                }
            });

            // The record key is a string, marked as primary key both by the constructor argument
            // and by the PrimaryKey setter.
            ApprovalItemIdProperty = ApprovalItemType.RegisterSimpleProperty("ApprovalItemId", typeof(string), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute(primaryKey:true)
                {
                    Alias = "FApprovalItemId",
                    PrimaryKey = true
                }
            });

            ApprovalAssignIdProperty = ApprovalItemType.RegisterSimpleProperty("ApprovalAssignId", typeof(string), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FApprovalAssignId"
                }
            });

            OpenTimeProperty = ApprovalItemType.RegisterSimpleProperty("OpenTime", typeof(DateTime), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FOpenTime"
                }
            });

            CompletedTimeProperty = ApprovalItemType.RegisterSimpleProperty("CompletedTime", typeof(DateTime), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FCompletedTime"
                }
            });

            // Registered as string even though the accessor exposes an enum; the accessor converts
            // the enum's integer value to and from text.
            ReadStatusProperty = ApprovalItemType.RegisterSimpleProperty("ReadStatus", typeof(string), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FReadStatus"
                }
            });

            StatusProperty = ApprovalItemType.RegisterSimpleProperty("Status", typeof(string), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FStatus"
                }
            });

            ActionResultProperty = ApprovalItemType.RegisterSimpleProperty("ActionResult", typeof(string), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FActionResult"
                }
            });

            // Registered as int, while its accessor uses GetValue and SetValue instead of the fast
            // variants and parses the stored value's ToString form.
            ActionResultTypeProperty = ApprovalItemType.RegisterSimpleProperty("ActionResultType", typeof(int), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FActionResultType"
                }
            });

            ReceiverIdProperty = ApprovalItemType.RegisterSimpleProperty("ReceiverId", typeof(long), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FReceiverId"
                }
            });
            // Nullable so an item whose receiver has no post can keep null instead of zero.
            ReceiverPostIdProperty = ApprovalItemType.RegisterSimpleProperty("ReceiverPostId", typeof(long?), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FReceiverPostId"
                }
            });
            DispositionProperty = ApprovalItemType.RegisterSimpleProperty("Disposition", typeof(string), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FDisposition"
                }
            });
            MobileEsignatureProperty = ApprovalItemType.RegisterSimpleProperty("MobileEsignature", typeof(byte[]), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FMobileEsignature"
                }
            });
            // Registered as a locale property, so the accessor exposes it as a LocaleValue rather
            // than a plain string.
            ResultNameProperty = ApprovalItemType.RegisterLocaleProperty("ResultName", typeof(string), new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FResultName"
                }
            },typeof(string));

            // A bool held in a one-character fixed-length column instead of a numeric column;
            // RejectReturn is mapped the same way.
            AutomaticProperty = ApprovalItemType.RegisterSimpleProperty("Automatic", typeof(bool), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FAutomatic",
                    DbType = System.Data.DbType.StringFixedLength,
                    Size=1
                }
            });

            OpinionIdProperty = ApprovalItemType.RegisterSimpleProperty("OpinionId", typeof(long), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FOpinionId"
                }
            });

            ClientTypeProperty = ApprovalItemType.RegisterSimpleProperty("ClientType", typeof(short), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FClientType"
                }
            });
            DeviceIdProperty = ApprovalItemType.RegisterSimpleProperty("DeviceId", typeof(string), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FDeviceId"
                }
            });

            RejectReturnProperty = ApprovalItemType.RegisterSimpleProperty("RejectReturn", typeof(bool), null, false, new MetadataAttributeBase[]
            {
                new SimplePropertyAttribute()
                {
                    Alias = "FRejectReturn",
                    DbType = System.Data.DbType.StringFixedLength,
                    Size=1
                }
            });
        }

        #endregion
        /// <summary>
        /// Wraps the given object as it is; nothing here checks that its type is ApprovalItemType.
        /// </summary>
        public ApprovalItem(DynamicObject obj) : base(obj)
        {
        }

        /// <summary>
        /// Creates a fresh, unsaved record of ApprovalItemType to wrap.
        /// </summary>
        public ApprovalItem() : this(new DynamicObject(ApprovalItemType))
        {

        }

        /// <summary>
        /// Lets a DynamicObject be assigned straight to an ApprovalItem; each conversion builds a
        /// new wrapper around the object it is given.
        /// </summary>
        public static implicit operator ApprovalItem(DynamicObject obj)
        {
            return new ApprovalItem(obj);
        }

        /// <summary>
        /// 任务项Id
        /// </summary>
        public string ApprovalItemId
        {
            get
            {
                // The cast is to string, so a stored null simply comes back as null.
                return (string)ApprovalItemIdProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                ApprovalItemIdProperty.SetValueFast(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 关联的审批单Id
        /// </summary>
        public string ApprovalAssignId
        {
            get
            {
                return (string)ApprovalAssignIdProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                ApprovalAssignIdProperty.SetValueFast(base.DataEntity, value);
            }
        }
        /// <summary>
        /// 打开时间
        /// </summary>
        public DateTime OpenTime
        {
            get
            {
                // Unboxing to DateTime throws if the stored value is null or of another type.
                return (DateTime)OpenTimeProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                OpenTimeProperty.SetValueFast(base.DataEntity, value);
            }
        }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime CompletedTime
        {
            get
            {
                return (DateTime)CompletedTimeProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                CompletedTimeProperty.SetValueFast(base.DataEntity, value);
            }
        }
        /// <summary>
        /// 阅读状态
        /// </summary>
        public ReadStatus ReadStatus
        {
            get
            {
                // Reads the stored text and parses it as an int, e.g. "2" gives (ReadStatus)2; a
                // null stored value throws NullReferenceException and non-numeric text throws
                // FormatException.
                return (ReadStatus)int.Parse(ReadStatusProperty.GetValueFast(base.DataEntity).ToString());
            }
            set
            {
                // Stores the enum's integer value as text, e.g. a member with value 1 is written
                // as "1".
                ReadStatusProperty.SetValueFast(base.DataEntity, ((int)value).ToString());
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public ApprovalItemStatus Status
        {
            get
            {
                // Same string round trip as ReadStatus; the cast accepts any parsed integer, even
                // one that matches no member.
                return (ApprovalItemStatus)int.Parse(StatusProperty.GetValueFast(base.DataEntity).ToString());
            }
            set
            {
                StatusProperty.SetValueFast(base.DataEntity, ((int)value).ToString());
            }
        }
        /// <summary>
        /// 处理结果
        /// </summary>
        public string ActionResult
        {
            get
            {
                return (string)ActionResultProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                // Only when allowed actions are loaded does the setter try to keep ResultName in
                // step with the chosen result.
                if(this.Actions!=null&&this.Actions.Count>0)
                {
                    // Ids are compared case-insensitively, so "agree" matches an action with Id
                    // "Agree"; a null value throws here when Actions is not empty.
                    var action = this.Actions.FirstOrDefault(c => c.Id.ToUpperInvariant() == value.ToUpperInvariant());
                    // If nothing matches, ResultName keeps its earlier value while ActionResult is
                    // still overwritten below.
                    if (action != null)
                        this.ResultName = action.Name;
                }
                ActionResultProperty.SetValueFast(base.DataEntity, value);
            }
        }
        /// <summary>
        /// 处理类型
        /// </summary>
        public AssignResultApprovalType ActionResultType
        {
            get
            {
                // Parses the ToString form, so it reads an int or a numeric string alike, e.g. 3
                // or "3" both give (AssignResultApprovalType)3.
                return (AssignResultApprovalType)int.Parse(ActionResultTypeProperty.GetValue(base.DataEntity).ToString());
            }
            set
            {
                // The enum is written as its integer text, although the property was registered as
                // int.
                ActionResultTypeProperty.SetValue(base.DataEntity, ((int)value).ToString());
            }
        }

        /// <summary>
        /// 审批人
        /// </summary>
        public long ReceiverId
        {
            get
            {
                // Unboxing to long throws when the stored value is null.
                return (long)ReceiverIdProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                ReceiverIdProperty.SetValueFast(base.DataEntity, value);
            }
        }
        public long? ReceiverPostId
        {
            get
            {
                // The nullable cast lets a missing post come back as null without throwing.
                return (long?)ReceiverPostIdProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                ReceiverPostIdProperty.SetValueFast(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 处理意见
        /// </summary>
        public string Disposition
        {
            get
            {
                return (string)DispositionProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                DispositionProperty.SetValueFast(base.DataEntity, value);
            }
        }
        /// <summary>
        /// 移动端审批电子签名
        /// </summary>
        public byte[] MobileEsignature
        {
            get
            {
                // Returns the stored byte array reference itself; nothing here copies it.
                return (byte[])MobileEsignatureProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                MobileEsignatureProperty.SetValueFast(base.DataEntity, value);
            }
        }
        /// <summary>
        /// 处理结果显示名
        /// </summary>
        public LocaleValue ResultName
        {
            get
            {
                // A plain cast, so a stored null returns null and a value of another type throws
                // InvalidCastException.
                return (LocaleValue)ResultNameProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                ResultNameProperty.SetValueFast(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 自动审批
        /// </summary>
        public bool Automatic
        {
            get
            {
                // Unboxing to bool throws if the stored value is null.
                return (bool)AutomaticProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                AutomaticProperty.SetValueFast(base.DataEntity, value);
            }
        }
        /// <summary>
        /// 关联的历史处理意见
        /// </summary>
        public long OpinionId
        {
            get
            {
                // Unboxing to long throws when the stored value is null.
                return (long)OpinionIdProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                OpinionIdProperty.SetValueFast(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 客户端类型
        /// </summary>
        public short ClientType
        {
            get
            {
                // The stored value must already be a boxed short; a boxed int would fail this
                // unboxing.
                return (short)ClientTypeProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                ClientTypeProperty.SetValueFast(base.DataEntity, value);
            }
        }

        #region 内存数据
        /// <summary>
        /// 允许的处理结果
        /// </summary>
        public AssignResultCollection Actions { get; set; }
        /// <summary>
        /// 处理结果
        /// </summary>
        public AssignResult AssignResult { get; set; }

        /// <summary>
        /// 设备唯一标识
        /// </summary>
        public string DeviceId
        {
            get
            {
                // Device identifier is persisted in FDeviceId, unlike the other members of this
                // in-memory region.
                return (string)DeviceIdProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                DeviceIdProperty.SetValueFast(base.DataEntity, value);
            }
        }

        /// <summary>
        /// 被退回处理过
        /// </summary>
        public bool RejectReturn
        {
            get
            {
                // Persisted in FRejectReturn despite sitting in the in-memory region; unboxing
                // throws on a null stored value.
                return (bool)RejectReturnProperty.GetValueFast(base.DataEntity);
            }
            set
            {
                RejectReturnProperty.SetValueFast(base.DataEntity, value);
            }
        }
        /// <summary>
        /// 审批单Id
        /// </summary>
        public string AssignId { get; set; }

        /// <summary>
        /// A plain auto-property with no registered DynamicProperty, so it is not part of the
        /// mapped record and is separate from the wrapped DataEntity.
        /// </summary>
        public DynamicObject ObjData { get; set; }

        #endregion
    }
}
