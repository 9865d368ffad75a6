/*
 * Wraps one approval-assignment record behind typed C# properties. The record is held as a
 * DynamicObject of the ApprovalAssignType schema, which the static constructor builds and maps to
 * T_WF_APPROVALASSIGN. Each property reads or writes its value through a static DynamicProperty
 * descriptor on base.DataEntity. The wrapper therefore keeps almost no data of its own, and any
 * wrapper over the same object sees the same stored values. Three members add per-wrapper caches:
 * ApprovalAction and Rule parse serialized strings on first read and write them back only through
 * their setters, and ApprovalItems wraps the child collection once. Two implicit operators convert
 * between the wrapper and the raw DynamicObject.
 */
using System;
using System.Xml;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Workflow.Enums;

namespace Kingdee.BOS.Workflow.Assignment
{
    /// <summary>
    /// Typed view over a DynamicObject built from ApprovalAssignType. The column aliases the
    /// DynamicObject actually uses come from the registrations in the static constructor. The
    /// SimpleProperty attributes on the CLR properties repeat those aliases, and several properties
    /// (Assign, ResultName, HasAddsign, RejectReturnAct, ApprovalAction, DealTime, CalendarId,
    /// DealDateHours, CostHours, Rule, ApprovalItems) carry none.
    /// </summary>
    [Serializable]
    [DataEntityType()]
    public class ApprovalAssign : DynamicObjectView
    {
        /// <summary>
        /// Schema shared by every instance. It is created once in the static constructor, and the
        /// parameterless constructor uses it to create a fresh DynamicObject.
        /// </summary>
        public static readonly DynamicObjectType ApprovalAssignType;

        /// <summary>
        /// Each ...Property field from here down is a descriptor registered on ApprovalAssignType.
        /// The matching CLR property hands base.DataEntity to it, so the value lives in the
        /// DynamicObject and not in the wrapper. This one is the record's primary key.
        /// </summary>
        public static readonly DynamicProperty ApprovalAssignIdProperty;

        /// <summary>
        /// Holds the string id of the related assignment. Its registration carries a
        /// ReferenceAttribute that names the Assign property as the object this id points to.
        /// </summary>
        public static readonly DynamicProperty AssignIdProperty;

        /// <summary>
        /// Complex slot typed by Assign.AssignItemType. It reuses the FAssignId alias and is
        /// registered with DbIgnoreAttribute, while AssignIdProperty holds the id string itself.
        /// </summary>
        public static readonly DynamicProperty AssignProperty;

        public static readonly DynamicProperty ObjectTypeIdProperty;

        public static readonly DynamicProperty KeyValueProperty;

        public static readonly DynamicProperty VariableNameProperty;

        public static readonly DynamicProperty ResultProperty;

        /// <summary>
        /// Holds the vote rules as serialized text in an XML-typed column. Rule parses this text
        /// and rewrites it.
        /// </summary>
        public static readonly DynamicProperty PolicyXMLProperty;

        /// <summary>
        /// Holds the approval actions as a string. ApprovalActionStr exposes the raw text, and
        /// ApprovalAction parses it and rewrites it.
        /// </summary>
        public static readonly DynamicProperty ApprovalActionProperty;

        public static readonly DynamicProperty ResultNameProperty;

        public static readonly DynamicProperty OperationNumberProperty;

        public static readonly DynamicProperty OperationNameProperty;

        public static readonly DynamicProperty DispositionProperty;

        public static readonly DynamicProperty DefaultResultProperty;

        /// <summary>
        /// This and the other boolean descriptors are registered with DbType.StringFixedLength and
        /// Size 1. Each flag therefore maps to a one-character column, while its CLR property
        /// exposes a bool.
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
        /// Registered with typeof(int), although the CLR property exposes FlowTimeoutStrategy.
        /// </summary>
        public static readonly DynamicProperty TimeoutStrategyProperty;

        public static readonly DynamicProperty AutoApprovalProperty;

        public static readonly DynamicProperty TimeOutDealWithProperty;

        /// <summary>
        /// HasAddsignProperty and RejectReturnActProperty are the two descriptors accessed through
        /// GetValueFast and SetValueFast instead of GetValue and SetValue.
        /// </summary>
        public static readonly DynamicProperty HasAddsignProperty;

        public static readonly DynamicProperty RejectReturnActProperty;

        /// <summary>
        /// Child collection whose elements use ApprovalItem.ApprovalItemType. It is only reached
        /// through the ApprovalItems property, which wraps it.
        /// </summary>
        public static readonly DynamicProperty ApprovalItemsProperty;

        /// <summary>
        /// DealTimeProperty, CalendarIdProperty, DealDateHoursProperty and CostHoursProperty are
        /// registered with upper-case aliases (FDEALTIME, FCALENDARID, FDEALDATEHOURS, FCOSTHOURS).
        /// </summary>
        public static readonly DynamicProperty DealTimeProperty;

        public static readonly DynamicProperty CalendarIdProperty;

        public static readonly DynamicProperty DealDateHoursProperty;

        public static readonly DynamicProperty CostHoursProperty;

        public static readonly DynamicProperty ApprovalWithGUIProperty;

        public static readonly DynamicProperty RepeatNoticeMinuteProperty;

        public static readonly DynamicProperty RepeatNoticeTimesProperty;

        public static readonly DynamicProperty RepeatNoticeMaxProperty;

        public static readonly DynamicProperty MsgNoticeTimeProperty;

        public static readonly DynamicProperty IsMustMobileApprovalProperty;

        public static readonly DynamicProperty IsRejectStartNodeProperty;

        public static readonly DynamicProperty IsNowSendProperty;

        //发送超时错误次数
        public static readonly DynamicProperty TimeoutFailureCountProperty;

        /// <summary>
        /// Per-wrapper cache of the parsed approval actions. It stays null until the getter finds
        /// non-blank stored text or the setter is called.
        /// </summary>
        private AssignResultCollection _approvalAction = null;

        /// <summary>
        /// Per-wrapper cache of the parsed vote rules, filled the same way from PolicyXML.
        /// </summary>
        private VoteRuleCollection _voteRule = null;

        /// <summary>
        /// Plain public field, not registered on ApprovalAssignType. It is never part of the
        /// DynamicObject, so a new wrapper over the same object, such as one made by the implicit
        /// conversion, starts with the enum's default value.
        /// </summary>
        public EnumApprovalLevel ApprovalLevel;

        /// <summary>
        /// Created on the first read of ApprovalItems and reused after that. Its lifetime is tied
        /// to this wrapper instance.
        /// </summary>
        private DynamicObjectViewCollection<ApprovalItem> _approvalItems;

        /// <summary>
        /// Primary key of the record. Its registration is the only one with PrimaryKey=true. The
        /// (string) cast returns null when the slot holds nothing.
        /// </summary>
        [SimpleProperty(true, Alias="FApprovalAssignId")]
        public string ApprovalAssignId
        {
            get
            {
                return ((string)(ApprovalAssignIdProperty.GetValue(base.DataEntity)));
            }
            set
            {
                ApprovalAssignIdProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Writing this stores only the id string. It does not change the object that the Assign
        /// property reads from its own complex slot.
        /// </summary>
        [SimpleProperty(Alias="FAssignId")]
        public string AssignId
        {
            get
            {
                return ((string)(AssignIdProperty.GetValue(base.DataEntity)));
            }
            set
            {
                AssignIdProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Read-only. Each access builds a new Assign wrapper around the complex slot's current
        /// DynamicObject, so two reads give two wrapper instances. When the slot holds no
        /// DynamicObject, the `as` cast yields null and that null is passed to the Assign
        /// constructor.
        /// </summary>
        public Assign Assign
        {
            get
            {
                return new Assign(AssignProperty.GetValue(base.DataEntity) as DynamicObject);
            }
        }

        [SimpleProperty(Alias="FObjectTypeId")]
        public string ObjectTypeId
        {
            get
            {
                return ((string)(ObjectTypeIdProperty.GetValue(base.DataEntity)));
            }
            set
            {
                ObjectTypeIdProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FKeyValue")]
        public string KeyValue
        {
            get
            {
                return ((string)(KeyValueProperty.GetValue(base.DataEntity)));
            }
            set
            {
                KeyValueProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FVariableName")]
        public string VariableName
        {
            get
            {
                return ((string)(VariableNameProperty.GetValue(base.DataEntity)));
            }
            set
            {
                VariableNameProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FResult")]
        public string Result
        {
            get
            {
                return ((string)(ResultProperty.GetValue(base.DataEntity)));
            }
            set
            {
                ResultProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FDefaultResult")]
        public string DefaultResult
        {
            get
            {
                return ((string)(DefaultResultProperty.GetValue(base.DataEntity)));
            }
            set
            {
                DefaultResultProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Raw text behind Rule. Writing it here does not reset _voteRule, so after Rule has been
        /// read once, later reads of Rule on this wrapper still return the cached collection
        /// instead of parsing the new text.
        /// </summary>
        [SimpleProperty(Alias="FPolicyXML", DbType=System.Data.DbType.Xml)]
        public string PolicyXML
        {
            get
            {
                return ((string)(PolicyXMLProperty.GetValue(base.DataEntity)));
            }
            set
            {
                PolicyXMLProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Raw text behind ApprovalAction. Writing it does not clear _approvalAction, so a
        /// collection already cached on this wrapper is what ApprovalAction keeps returning.
        /// </summary>
        [SimpleProperty(Alias="FApprovalAction")]
        public string ApprovalActionStr
        {
            get
            {
                return ((string)(ApprovalActionProperty.GetValue(base.DataEntity)));
            }
            set
            {
                ApprovalActionProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Localized value registered through LocaleHelper with alias FResultName. The getter's
        /// cast throws InvalidCastException if the slot holds anything other than a LocaleValue or
        /// null.
        /// </summary>
        public LocaleValue ResultName
        {
            get
            {
                return ((LocaleValue)(ResultNameProperty.GetValue(base.DataEntity)));
            }
            set
            {
                ResultNameProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FOperationNumber")]
        public string OperationNumber
        {
            get
            {
                return ((string)(OperationNumberProperty.GetValue(base.DataEntity)));
            }
            set
            {
                OperationNumberProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FOperationName")]
        public LocaleValue OperationName
        {
            get
            {
                return ((LocaleValue)(OperationNameProperty.GetValue(base.DataEntity)));
            }
            set
            {
                OperationNameProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FDisposition")]
        public string Disposition
        {
            get
            {
                return ((string)(DispositionProperty.GetValue(base.DataEntity)));
            }
            set
            {
                DispositionProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否允许转交
        [SimpleProperty(Alias="FIsAllowForward", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool IsAllowForward
        {
            get
            {
                // The (bool) cast unboxes the stored object, so the slot must hold a boxed bool. A
                // null there makes the cast throw NullReferenceException. The same holds for every
                // int, long, decimal, DateTime and enum getter in this class.
                return ((bool)(IsAllowForwardProperty.GetValue(base.DataEntity)));
            }
            set
            {
                IsAllowForwardProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否允许加签
        [SimpleProperty(Alias="FIsAllowAddsign", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool IsAllowAddsign
        {
            get
            {
                return ((bool)(IsAllowAddsignProperty.GetValue(base.DataEntity)));
            }
            set
            {
                IsAllowAddsignProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否允许传阅
        [SimpleProperty(Alias="FIsAllowPassRound", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool IsAllowPassRound
        {
            get
            {
                return ((bool)(IsAllowPassRoundProperty.GetValue(base.DataEntity)));
            }
            set
            {
                IsAllowPassRoundProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否允许批量处理
        [SimpleProperty(Alias="FIsAllowBatchDeal", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool IsAllowBatchDeal
        {
            get
            {
                return ((bool)(IsAllowBatchDealProperty.GetValue(base.DataEntity)));
            }
            set
            {
                IsAllowBatchDealProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否可以指定下一环节
        [SimpleProperty(Alias="FCanSpecifyNext", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool CanSpecifyNext
        {
            get
            {
                return ((bool)(CanSpecifyNextProperty.GetValue(base.DataEntity)));
            }
            set
            {
                CanSpecifyNextProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否可以添加参与人员
        [SimpleProperty(Alias="FCanAddParticipant", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool CanAddParticipant
        {
            get
            {
                return ((bool)(CanAddParticipantProperty.GetValue(base.DataEntity)));
            }
            set
            {
                CanAddParticipantProperty.SetValue(base.DataEntity, value);
            }
        }

        //消息通知方式
        [SimpleProperty(Alias="FNoticeType")]
        public int NoticeType
        {
            get
            {
                return ((int)(NoticeTypeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                NoticeTypeProperty.SetValue(base.DataEntity, value);
            }
        }

        //邮件通知时间
        [SimpleProperty(Alias="FSendMailTime")]
        public int SendMailTime
        {
            get
            {
                return ((int)(SendMailTimeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                SendMailTimeProperty.SetValue(base.DataEntity, value);
            }
        }

        //邮件通知时间描述
        [SimpleProperty(Alias="FSendMailMinute")]
        public int SendMailMinute
        {
            get
            {
                return ((int)(SendMailMinuteProperty.GetValue(base.DataEntity)));
            }
            set
            {
                SendMailMinuteProperty.SetValue(base.DataEntity, value);
            }
        }

        //短信通知时间
        [SimpleProperty(Alias="FSendSMSTime")]
        public int SendSMSTime
        {
            get
            {
                return ((int)(SendSMSTimeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                SendSMSTimeProperty.SetValue(base.DataEntity, value);
            }
        }

        //短信通知时间描述
        [SimpleProperty(Alias="FSendSMSMinute")]
        public int SendSMSMinute
        {
            get
            {
                return ((int)(SendSMSMinuteProperty.GetValue(base.DataEntity)));
            }
            set
            {
                SendSMSMinuteProperty.SetValue(base.DataEntity, value);
            }
        }

        //讯通通知时间
        [SimpleProperty(Alias="FSendXunTongTime")]
        public int SendXunTongTime
        {
            get
            {
                return ((int)(SendXunTongTimeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                SendXunTongTimeProperty.SetValue(base.DataEntity, value);
            }
        }

        //讯通通知时间描述
        [SimpleProperty(Alias="FSendXunTongMinute")]
        public int SendXunTongMinute
        {
            get
            {
                return ((int)(SendXunTongMinuteProperty.GetValue(base.DataEntity)));
            }
            set
            {
                SendXunTongMinuteProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否允锁定审核
        [SimpleProperty(Alias="FIsAllowLock", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool IsAllowLock
        {
            get
            {
                return ((bool)(IsAllowLockProperty.GetValue(base.DataEntity)));
            }
            set
            {
                IsAllowLockProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否已经被锁定审核
        [SimpleProperty(Alias="FIsLocked", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool IsLocked
        {
            get
            {
                return ((bool)(IsLockedProperty.GetValue(base.DataEntity)));
            }
            set
            {
                IsLockedProperty.SetValue(base.DataEntity, value);
            }
        }

        //锁定审核的用户内码
        [SimpleProperty(Alias="FLockedUserId")]
        public long LockedUserId
        {
            get
            {
                // Unboxing to long needs a boxed long exactly. A boxed int in the slot would throw
                // InvalidCastException even though the value would fit.
                return ((long)(LockedUserIdProperty.GetValue(base.DataEntity)));
            }
            set
            {
                LockedUserIdProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否启用超时处理
        [SimpleProperty(Alias="FTimeoutDeal", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool CanTimeoutDeal
        {
            get
            {
                return ((bool)(CanTimeoutDealProperty.GetValue(base.DataEntity)));
            }
            set
            {
                CanTimeoutDealProperty.SetValue(base.DataEntity, value);
            }
        }

        //超时小时
        [SimpleProperty(Alias="FTimeoutHours")]
        public int TimeoutHours
        {
            get
            {
                return ((int)(TimeoutHoursProperty.GetValue(base.DataEntity)));
            }
            set
            {
                TimeoutHoursProperty.SetValue(base.DataEntity, value);
            }
        }

        //超时分钟
        [SimpleProperty(Alias="FTimeoutMinute")]
        public int TimeoutMinute
        {
            get
            {
                return ((int)(TimeoutMinuteProperty.GetValue(base.DataEntity)));
            }
            set
            {
                TimeoutMinuteProperty.SetValue(base.DataEntity, value);
            }
        }

        //超时处理策略
        [SimpleProperty(Alias="FTimeoutStrategy")]
        public FlowTimeoutStrategy TimeoutStrategy
        {
            get
            {
                // C# allows unboxing a boxed int straight to an enum whose underlying type is int,
                // which is how the int registration and this cast fit together. For example, a
                // stored 2 comes back as (FlowTimeoutStrategy)2. The setter passes the enum value
                // to SetValue.
                return ((FlowTimeoutStrategy)(TimeoutStrategyProperty.GetValue(base.DataEntity)));
            }
            set
            {
                TimeoutStrategyProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FAutoApproval")]
        public string AutoApproval
        {
            get
            {
                return ((string)(AutoApprovalProperty.GetValue(base.DataEntity)));
            }
            set
            {
                AutoApprovalProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FTimeOutDealWith")]
        public long TimeOutDealWith
        {
            get
            {
                return ((long)(TimeOutDealWithProperty.GetValue(base.DataEntity)));
            }
            set
            {
                TimeOutDealWithProperty.SetValue(base.DataEntity, value);
            }
        }

        //是否已处理加签
        public bool HasAddsign
        {
            get
            {
                // Uses the fast accessor pair, as RejectReturnAct does. The CLR property has no
                // SimpleProperty attribute, but its registration gives the alias FHasAddsign and a
                // one-character column.
                return ((bool)(HasAddsignProperty.GetValueFast(base.DataEntity)));
            }
            set
            {
                HasAddsignProperty.SetValueFast(base.DataEntity, value);
            }
        }

        public int RejectReturnAct
        {
            get
            {
                return ((int)(RejectReturnActProperty.GetValueFast(base.DataEntity)));
            }
            set
            {
                RejectReturnActProperty.SetValueFast(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Parsed view of the ApprovalAction string, parsed through AssignResultForSer. It is
        /// cached per wrapper and written back only by the setter.
        /// </summary>
        public AssignResultCollection ApprovalAction
        {
            get
            {
                // Parsing happens only on the first read that finds usable text. A null, empty or
                // whitespace string leaves the cache null, so this getter returns null and the
                // next read checks the stored string again.
                if (_approvalAction == null)
                {
                    string res = ApprovalActionProperty.GetValue(base.DataEntity) as string;
                    if (!string.IsNullOrWhiteSpace(res))
                    {
                        // Worked case: the first read of a non-blank string parses it and caches
                        // the result. Later reads return that same collection object, so edits
                        // made to it are seen by this wrapper but are not written into the string
                        // slot until the collection is assigned back through the setter.
                        _approvalAction = AssignResultForSer.GetCollection(res);
                    }
                }
                return _approvalAction;
            }
            set
            {
                // Assigning null only drops the cache. The stored string is left as it was, so the
                // next read parses that old text again.
                if (value != null)
                {
                    // Serializes the collection into the string slot before caching it, so the
                    // DynamicObject and the cache hold the same content.
                    ApprovalActionProperty.SetValue(base.DataEntity, AssignResultForSer.GetCollenctionStr(value));
                }
                _approvalAction = value;
            }
        }

        //处理时间
        public DateTime DealTime
        {
            // This property and CalendarId, DealDateHours and CostHours have no SimpleProperty
            // attribute on the CLR property. Their column aliases exist only in the registrations.
            get
            {
                return ((System.DateTime)(DealTimeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                DealTimeProperty.SetValue(base.DataEntity, value);
            }
        }

        //工作时间内ID（0：表示使用工作时间00：00至23：59:59）
        public long CalendarId
        {
            get
            {
                return ((long)(CalendarIdProperty.GetValue(base.DataEntity)));
            }
            set
            {
                CalendarIdProperty.SetValue(base.DataEntity, value);
            }
        }

        //处理天数
        public decimal DealDateHours
        {
            get
            {
                // Unboxing to decimal needs a boxed decimal. A boxed double or int in the slot
                // would throw InvalidCastException.
                return ((decimal)(DealDateHoursProperty.GetValue(base.DataEntity)));
            }
            set
            {
                DealDateHoursProperty.SetValue(base.DataEntity, value);
            }
        }

        //耗费资源小时
        public decimal CostHours
        {
            get
            {
                return ((decimal)(CostHoursProperty.GetValue(base.DataEntity)));
            }
            set
            {
                CostHoursProperty.SetValue(base.DataEntity, value);
            }
        }
        /// <summary>
        /// Same lazy scheme as ApprovalAction, applied to PolicyXML through VoteRuleForSer. Blank
        /// text gives null and nothing is cached. The first non-blank read is parsed and cached,
        /// and later reads return that cached collection.
        /// </summary>
        public VoteRuleCollection Rule
        {
            get
            {
                if (_voteRule == null)
                {
                    string res = PolicyXMLProperty.GetValue(base.DataEntity) as string;
                    if (!string.IsNullOrWhiteSpace(res))
                    {
                        _voteRule = VoteRuleForSer.GetCollection(res);
                    }
                }
                return _voteRule;
            }
            set
            {
                // Assigning null only clears _voteRule, while PolicyXML keeps its text. A non-null
                // collection is serialized into PolicyXML first, so the stored text reflects what
                // was assigned.
                if (value != null)
                {
                    PolicyXMLProperty.SetValue(base.DataEntity, VoteRuleForSer.GetCollenctionStr(value));
                }
                _voteRule = value;
            }
        }

        //待办详情
        [SimpleProperty(Alias="FApprovalWithGUI", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool ApprovalWithGUI
        {
            get
            {
                return ((bool)(ApprovalWithGUIProperty.GetValue(base.DataEntity)));
            }
            set
            {
                ApprovalWithGUIProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FRepeatNoticeMinute")]
        public int RepeatNoticeMinute
        {
            get
            {
                return ((int)(RepeatNoticeMinuteProperty.GetValue(base.DataEntity)));
            }
            set
            {
                RepeatNoticeMinuteProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FRepeatNoticeTimes")]
        public int RepeatNoticeTimes
        {
            get
            {
                return ((int)(RepeatNoticeTimesProperty.GetValue(base.DataEntity)));
            }
            set
            {
                RepeatNoticeTimesProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FRepeatNoticeMax")]
        public int RepeatNoticeMax
        {
            get
            {
                return ((int)(RepeatNoticeMaxProperty.GetValue(base.DataEntity)));
            }
            set
            {
                RepeatNoticeMaxProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FMsgNoticeTime")]
        public DateTime MsgNoticeTime
        {
            get
            {
                return ((System.DateTime)(MsgNoticeTimeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                MsgNoticeTimeProperty.SetValue(base.DataEntity, value);
            }
        }

        [SimpleProperty(Alias="FIsMustMobileApproval", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool IsMustMobileApproval
        {
            get
            {
                return ((bool)(IsMustMobileApprovalProperty.GetValue(base.DataEntity)));
            }
            set
            {
                IsMustMobileApprovalProperty.SetValue(base.DataEntity, value);
            }
        }

        //退回发起人标识
        [SimpleProperty(Alias="FIsRejectStartNode", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool IsRejectStartNode
        {
            get
            {
                return ((bool)(IsRejectStartNodeProperty.GetValue(base.DataEntity)));
            }
            set
            {
                IsRejectStartNodeProperty.SetValue(base.DataEntity, value);
            }
        }

        //发送标识
        [SimpleProperty(Alias="FIsNowSend", DbType=System.Data.DbType.StringFixedLength, Size=1)]
        public bool IsNowSend
        {
            get
            {
                return ((bool)(IsNowSendProperty.GetValue(base.DataEntity)));
            }
            set
            {
                IsNowSendProperty.SetValue(base.DataEntity, value);
            }
        }

        //发送超时错误次数
        [SimpleProperty(Alias="FTimeoutFailureCount")]
        public int TimeoutFailureCount
        {
            get
            {
                return ((int)(TimeoutFailureCountProperty.GetValue(base.DataEntity)));
            }
            set
            {
                TimeoutFailureCountProperty.SetValue(base.DataEntity, value);
            }
        }

        /// <summary>
        /// Read-only. The first access wraps the DynamicObjectCollection held in the ApprovalItems
        /// slot, and every later access on this wrapper returns that same wrapper object.
        /// </summary>
        public DynamicObjectViewCollection<ApprovalItem> ApprovalItems
        {
            get
            {
                if (_approvalItems == null)
                {
                    // The cast to DynamicObjectCollection throws InvalidCastException if the slot
                    // holds another type. A null slot is passed through to the wrapper
                    // constructor.
                    _approvalItems = new DynamicObjectViewCollection<ApprovalItem>(((DynamicObjectCollection)(ApprovalItemsProperty.GetValue(base.DataEntity))));
                }
                return _approvalItems;
            }
        }

        /// <summary>
        /// Wraps an existing DynamicObject, and every property reads and writes that object. The
        /// three caches start empty, and ApprovalLevel starts at its default.
        /// </summary>
        public ApprovalAssign(DynamicObject obj) : 
                base(obj)
        {
        }

        /// <summary>
        /// Creates a blank record of ApprovalAssignType. C# runs the static constructor before the
        /// first instance is made, so the schema is set by this point.
        /// </summary>
        public ApprovalAssign() : 
                this(new DynamicObject(ApprovalAssignType))
        {
        }

        /// <summary>
        /// Builds the schema once for the type. It creates ApprovalAssignType, then registers each
        /// descriptor with its CLR name, type and column alias. Until this runs, every ...Property
        /// field is null. AssignProperty and ApprovalItemsProperty read Assign.AssignItemType and
        /// ApprovalItem.ApprovalItemType, which triggers those classes' static initialization.
        /// </summary>
        static ApprovalAssign()
        {
            ApprovalAssignType = new DynamicObjectType("ApprovalAssign", null, null, 0, new DataEntityTypeAttribute {Alias = "T_WF_APPROVALASSIGN"});
            ApprovalAssignIdProperty = ApprovalAssignType.RegisterSimpleProperty("ApprovalAssignId", typeof(string), null, false, new SimplePropertyAttribute(true) {Alias="FApprovalAssignId", PrimaryKey=true});
            // The ReferenceAttribute names "Assign" as ReferenceObjectProperty, which pairs this
            // id with the complex property registered on the next line.
            AssignIdProperty = ApprovalAssignType.RegisterSimpleProperty("AssignId", typeof(string), null, false, new SimplePropertyAttribute {Alias="FAssignId"}, new ReferenceAttribute("Assign") {ReferenceObjectProperty="Assign"});
            AssignProperty = ApprovalAssignType.RegisterComplexProperty("Assign", Assign.AssignItemType, false, new DbIgnoreAttribute(), new SimplePropertyAttribute {Alias="FAssignId"});
            ObjectTypeIdProperty = ApprovalAssignType.RegisterSimpleProperty("ObjectTypeId", typeof(string), null, false, new SimplePropertyAttribute {Alias="FObjectTypeId"});
            KeyValueProperty = ApprovalAssignType.RegisterSimpleProperty("KeyValue", typeof(string), null, false, new SimplePropertyAttribute {Alias="FKeyValue"});
            VariableNameProperty = ApprovalAssignType.RegisterSimpleProperty("VariableName", typeof(string), null, false, new SimplePropertyAttribute {Alias="FVariableName"});
            ResultProperty = ApprovalAssignType.RegisterSimpleProperty("Result", typeof(string), null, false, new SimplePropertyAttribute {Alias="FResult"});
            PolicyXMLProperty = ApprovalAssignType.RegisterSimpleProperty("PolicyXML", typeof(string), null, false, new SimplePropertyAttribute {Alias="FPolicyXML", DbType=System.Data.DbType.Xml});
            ApprovalActionProperty = ApprovalAssignType.RegisterSimpleProperty("ApprovalAction", typeof(string), null, false, new SimplePropertyAttribute {Alias="FApprovalAction"});
            // ResultName and OperationName are the two properties registered through
            // LocaleHelper.RegisterLocaleProperty instead of RegisterSimpleProperty. That is why
            // their getters cast to LocaleValue rather than string.
            ResultNameProperty = LocaleHelper.RegisterLocaleProperty(ApprovalAssignType, "ResultName", typeof(string), new object[] {new SimplePropertyAttribute {Alias="FResultName"}}, typeof(string));
            OperationNumberProperty = ApprovalAssignType.RegisterSimpleProperty("OperationNumber", typeof(string), null, false, new SimplePropertyAttribute {Alias="FOperationNumber"});
            OperationNameProperty = LocaleHelper.RegisterLocaleProperty(ApprovalAssignType, "OperationName", typeof(string), new object[] {new SimplePropertyAttribute {Alias="FOperationName"}}, typeof(string));
            DispositionProperty = ApprovalAssignType.RegisterSimpleProperty("Disposition", typeof(string), null, false, new SimplePropertyAttribute {Alias="FDisposition"});
            DefaultResultProperty = ApprovalAssignType.RegisterSimpleProperty("DefaultResult", typeof(string), null, false, new SimplePropertyAttribute {Alias="FDefaultResult"});
            // Every bool registration uses StringFixedLength with Size 1, so each flag is stored
            // in a single-character column.
            IsAllowForwardProperty = ApprovalAssignType.RegisterSimpleProperty("IsAllowForward", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FIsAllowForward", DbType=System.Data.DbType.StringFixedLength, Size=1});
            IsAllowAddsignProperty = ApprovalAssignType.RegisterSimpleProperty("IsAllowAddsign", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FIsAllowAddsign", DbType=System.Data.DbType.StringFixedLength, Size=1});
            IsAllowPassRoundProperty = ApprovalAssignType.RegisterSimpleProperty("IsAllowPassRound", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FIsAllowPassRound", DbType=System.Data.DbType.StringFixedLength, Size=1});
            IsAllowBatchDealProperty = ApprovalAssignType.RegisterSimpleProperty("IsAllowBatchDeal", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FIsAllowBatchDeal", DbType=System.Data.DbType.StringFixedLength, Size=1});
            CanSpecifyNextProperty = ApprovalAssignType.RegisterSimpleProperty("CanSpecifyNext", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FCanSpecifyNext", DbType=System.Data.DbType.StringFixedLength, Size=1});
            CanAddParticipantProperty = ApprovalAssignType.RegisterSimpleProperty("CanAddParticipant", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FCanAddParticipant", DbType=System.Data.DbType.StringFixedLength, Size=1});
            NoticeTypeProperty = ApprovalAssignType.RegisterSimpleProperty("NoticeType", typeof(int), null, false, new SimplePropertyAttribute {Alias="FNoticeType"});
            SendMailTimeProperty = ApprovalAssignType.RegisterSimpleProperty("SendMailTime", typeof(int), null, false, new SimplePropertyAttribute {Alias="FSendMailTime"});
            SendMailMinuteProperty = ApprovalAssignType.RegisterSimpleProperty("SendMailMinute", typeof(int), null, false, new SimplePropertyAttribute {Alias="FSendMailMinute"});
            SendSMSTimeProperty = ApprovalAssignType.RegisterSimpleProperty("SendSMSTime", typeof(int), null, false, new SimplePropertyAttribute {Alias="FSendSMSTime"});
            SendSMSMinuteProperty = ApprovalAssignType.RegisterSimpleProperty("SendSMSMinute", typeof(int), null, false, new SimplePropertyAttribute {Alias="FSendSMSMinute"});
            SendXunTongTimeProperty = ApprovalAssignType.RegisterSimpleProperty("SendXunTongTime", typeof(int), null, false, new SimplePropertyAttribute {Alias="FSendXunTongTime"});
            SendXunTongMinuteProperty = ApprovalAssignType.RegisterSimpleProperty("SendXunTongMinute", typeof(int), null, false, new SimplePropertyAttribute {Alias="FSendXunTongMinute"});
            IsAllowLockProperty = ApprovalAssignType.RegisterSimpleProperty("IsAllowLock", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FIsAllowLock", DbType=System.Data.DbType.StringFixedLength, Size=1});
            IsLockedProperty = ApprovalAssignType.RegisterSimpleProperty("IsLocked", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FIsLocked", DbType=System.Data.DbType.StringFixedLength, Size=1});
            LockedUserIdProperty = ApprovalAssignType.RegisterSimpleProperty("LockedUserId", typeof(long), null, false, new SimplePropertyAttribute {Alias="FLockedUserId"});
            // The CLR name is CanTimeoutDeal, but the alias is FTimeoutDeal. Searches by column
            // name must use FTimeoutDeal.
            CanTimeoutDealProperty = ApprovalAssignType.RegisterSimpleProperty("CanTimeoutDeal", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FTimeoutDeal", DbType=System.Data.DbType.StringFixedLength, Size=1});
            TimeoutHoursProperty = ApprovalAssignType.RegisterSimpleProperty("TimeoutHours", typeof(int), null, false, new SimplePropertyAttribute {Alias="FTimeoutHours"});
            TimeoutMinuteProperty = ApprovalAssignType.RegisterSimpleProperty("TimeoutMinute", typeof(int), null, false, new SimplePropertyAttribute {Alias="FTimeoutMinute"});
            // Registered as int, matching the unboxing in the TimeoutStrategy getter.
            TimeoutStrategyProperty = ApprovalAssignType.RegisterSimpleProperty("TimeoutStrategy", typeof(int), null, false, new SimplePropertyAttribute {Alias="FTimeoutStrategy"});
            AutoApprovalProperty = ApprovalAssignType.RegisterSimpleProperty("AutoApproval", typeof(string), null, false, new SimplePropertyAttribute {Alias="FAutoApproval"});
            TimeOutDealWithProperty = ApprovalAssignType.RegisterSimpleProperty("TimeOutDealWith", typeof(long), null, false, new SimplePropertyAttribute {Alias="FTimeOutDealWith"});
            HasAddsignProperty = ApprovalAssignType.RegisterSimpleProperty("HasAddsign", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FHasAddsign", DbType=System.Data.DbType.StringFixedLength, Size=1});
            RejectReturnActProperty = ApprovalAssignType.RegisterSimpleProperty("RejectReturnAct", typeof(int), null, false, new SimplePropertyAttribute {Alias="FRejectReturnAct"});
            // The only collection registration here. It passes no SimplePropertyAttribute and an
            // empty attribute array.
            ApprovalItemsProperty = ApprovalAssignType.RegisterCollectionProperty("ApprovalItems", ApprovalItem.ApprovalItemType, null, new object[0]);
            DealTimeProperty = ApprovalAssignType.RegisterSimpleProperty("DealTime", typeof(DateTime), null, false, new SimplePropertyAttribute {Alias="FDEALTIME"});
            CalendarIdProperty = ApprovalAssignType.RegisterSimpleProperty("CalendarId", typeof(long), null, false, new SimplePropertyAttribute {Alias="FCALENDARID"});
            DealDateHoursProperty = ApprovalAssignType.RegisterSimpleProperty("DealDateHours", typeof(decimal), null, false, new SimplePropertyAttribute {Alias="FDEALDATEHOURS"});
            CostHoursProperty = ApprovalAssignType.RegisterSimpleProperty("CostHours", typeof(decimal), null, false, new SimplePropertyAttribute {Alias="FCOSTHOURS"});
            ApprovalWithGUIProperty = ApprovalAssignType.RegisterSimpleProperty("ApprovalWithGUI", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FApprovalWithGUI", DbType=System.Data.DbType.StringFixedLength, Size=1});
            RepeatNoticeMinuteProperty = ApprovalAssignType.RegisterSimpleProperty("RepeatNoticeMinute", typeof(int), null, false, new SimplePropertyAttribute {Alias="FRepeatNoticeMinute"});
            RepeatNoticeTimesProperty = ApprovalAssignType.RegisterSimpleProperty("RepeatNoticeTimes", typeof(int), null, false, new SimplePropertyAttribute {Alias="FRepeatNoticeTimes"});
            RepeatNoticeMaxProperty = ApprovalAssignType.RegisterSimpleProperty("RepeatNoticeMax", typeof(int), null, false, new SimplePropertyAttribute {Alias="FRepeatNoticeMax"});
            MsgNoticeTimeProperty = ApprovalAssignType.RegisterSimpleProperty("MsgNoticeTime", typeof(DateTime), null, false, new SimplePropertyAttribute {Alias="FMsgNoticeTime"});
            IsMustMobileApprovalProperty = ApprovalAssignType.RegisterSimpleProperty("IsMustMobileApproval", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FIsMustMobileApproval", DbType=System.Data.DbType.StringFixedLength, Size=1});
            IsRejectStartNodeProperty = ApprovalAssignType.RegisterSimpleProperty("IsRejectStartNode", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FIsRejectStartNode", DbType=System.Data.DbType.StringFixedLength, Size=1});
            IsNowSendProperty = ApprovalAssignType.RegisterSimpleProperty("IsNowSend", typeof(bool), null, false, new SimplePropertyAttribute {Alias="FIsNowSend", DbType=System.Data.DbType.StringFixedLength, Size=1});
            // A new persisted field needs both a static descriptor field above and a registration
            // line here. Without the registration, the field stays null and its accessor throws
            // NullReferenceException.
            TimeoutFailureCountProperty = ApprovalAssignType.RegisterSimpleProperty("TimeoutFailureCount", typeof(int), null, false, new SimplePropertyAttribute {Alias="FTimeoutFailureCount"});
        }

        /// <summary>
        /// Every conversion creates a new wrapper, so the caches and ApprovalLevel are not carried
        /// over between conversions of the same DynamicObject. A null obj is still passed to the
        /// constructor rather than returning null.
        /// </summary>
        public static implicit operator ApprovalAssign(DynamicObject obj)
        {
            return new ApprovalAssign(obj);
        }

        /// <summary>
        /// A null wrapper converts to null. Otherwise the wrapped DataEntity is returned, so edits
        /// to cached ApprovalAction or Rule collections are in it only if they were assigned back
        /// through the setters.
        /// </summary>
        public static implicit operator DynamicObject(ApprovalAssign view)
        {
            return view == null ? null : view.DataEntity;
        }
    }
}
